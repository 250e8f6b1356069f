/*
 * Registers a builder for each Resources path the game loads, and each builder returns one
 * unparented GameObject tree with the child names, components and field links that the game's
 * scripts look up. The builders share a few small helpers: `node` and `sprite` from `Game` create
 * a child at a slash path. `bone` makes a SmoothMoves animation root, `button` and `parts` make
 * NGUI widgets, and `click` wires a `UIButton` to a callback. `infoItems` is not registered here;
 * `InGameScene.build` calls it to fill the scene manager's `infoItemList`.
 */
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;
using static Game;

// The prefabs the game loads from Resources, built as the code looks them up and handed in for
// their paths (Resources.hand). Art is blank; bone animations are the SmoothMoves stand-in.
public static class Prefabs
{
	/// <summary>
	/// Each call passes a method or lambda that builds the prefab, not a built object.
	/// </summary>
	public static void hand()
	{
		Resources.hand( "UI/Framework UI", frameworkUI );
		Resources.hand( "UI/Info UI", infoUI );
		Resources.hand( "SystemUI/Alert", alert );
		Resources.hand( "SystemUI/KidChecker", kidChecker );
		Resources.hand( "SystemUI/Loading", loading );
		Resources.hand( "UI/AlertSNSShare", snsShare );
		Resources.hand( "Prefabs/UI/EventAlert", eventAlert );
		// The splash cover is a `UISprite` root with one empty child named "2_Splash_Center".
		Resources.hand( "Prefabs/Splash_Scene2_InGame", () =>
		{
			GameObject cover = node( null, "Splash_Scene2_InGame", typeof( UISprite ) );
			node( cover, "2_Splash_Center" );
			return cover;
		} );
		Resources.hand( "Font/kr_bm", () => node( null, "kr_bm", typeof( UIFont ) ) );
		Resources.hand( "Font/jp_boku", () => node( null, "jp_boku", typeof( UIFont ) ) );
		Resources.hand( "CharactorPool/CharactorBase", charactor );
		Resources.hand( "CharactorPool/Facial", facial );
		Resources.hand( "Animal/Bird", () =>
		{
			// The bird gets a 150 by 100 tap box centred on its pivot (`cy` 0).
			GameObject bird = bone( "Bird", typeof( Bird ) );
			InGameScene.box( bird, 150, 100, 0 );
			return bird;
		} );
		Resources.hand( "Animal/Pet", () =>
		{
			GameObject pet = bone( "Pet" );
			// `node` builds each object along the path and returns the last one, so this one call
			// makes Root, Pet, Body and Strap.
			node( pet, "Root/Pet/Body/Strap" );
			return pet;
		} );
		Resources.hand( "Props/Effect", () => bone( "Effect" ) );
		Resources.hand( "Props/Butterfly", () => bone( "Butterfly" ) );
		Resources.hand( "Object/Balloons", () =>
		{
			GameObject balloons = node( null, "Balloons" );
			for ( int i = 1; i <= 3; i++ )
				sprite( balloons, "Balloon " + i );
			return balloons;
		} );
		Resources.hand( "Object/Home_Part", () =>
		{
			GameObject part = node( null, "Home_Part" );
			GameObject home = InGameScene.home();
			// Passing `false` to `SetParent` keeps the home's local values. It is then raised
			// 2000, the distance the ring's buildings stand from the ring's centre, so it is
			// placed the way `World`'s buildings are.
			home.transform.SetParent( part.transform, false );
			home.transform.localPosition = new Vector3( 0, 2000 );
			return part;
		} );
		// Each lambda captures `name`. A `foreach` variable is fresh for each pass in C#, so each
		// path builds its own effect name and not the last one.
		foreach ( string name in new[] { "Feather", "FeatherMore" } )
			Resources.hand( "Effect/" + name, () => node( null, name, typeof( ParticleSystem ) ) );
		// These effects share one builder, `effect`, which gives `BalloonPop` two more components.
		foreach ( string name in new[] { "Firework", "StarBurst", "StarTouchBurst", "StarTouchBurstLarge", "Hit", "FallingLeaves", "BalloonPop" } )
			Resources.hand( "Effect/" + name, () => effect( name ) );
	}

	// The Info screen's items (SceneBase.infoItemList): about, the buy item (index 1, where
	// showInfoForBuy scrolls), the sharing event, other apps (where showInfoForMoreApp scrolls).
	public static List<GameObject> infoItems()
	{
		return new List<GameObject> {
			asset( "info_about", () => item( "info_about", typeof( InfoContentItem ) ) ),
			asset( "info_buy", () =>
			{
				GameObject go = item( "info_buy", typeof( InfoBuyItem ) );
				InfoBuyItem buy = go.GetComponent<InfoBuyItem>();
				// This is the same product id that `eventAlert` uses as `productIdDefault`.
				buy.productId = "village002";
				buy.purchaseButtonLabel = "info_item_buy_this";
				node( go, "Label_Content", typeof( UILabel ) );
				// The buy button fires "info_purchase", and its two labels sit directly under it.
				parts( button( go, "BuyButton", "info_purchase" ), "buyLabel", "currencyLabel" );
				return go;
			} ),
			asset( "info_event", () =>
			{
				GameObject go = item( "info_event", typeof( InfoEventItemBase ) );
				button( go, "Twitter", "info_twitter" );
				button( go, "Facebook", "info_facebook" );
				return go;
			} ),
			asset( "info_other_app", () =>
			{
				GameObject go = item( "info_other_app", typeof( InfoOtherItem ) );
				InfoOtherItem other = go.GetComponent<InfoOtherItem>();
				other.linkAndroid.Add( "https://play.google.com/store/apps/details?id=com.example.other" );
				other.linkAmazon.Add( "http://www.amazon.com/gp/mas/dl/android?p=com.example.other" );
				// The button named "App0" sends "0" as the param of its "info_other_app" event.
				button( go, "App0", "info_other_app", "0" );
				return go;
			} ),
		};
	}

	// Children with a UILabel each (a name, or a path whose last name is the label).
	static GameObject parts( GameObject go, params string[] paths )
	{
		// Returns `go` so that a call can be wrapped, as in `click( parts( ... ), callback )`.
		foreach ( string path in paths )
			node( go, path, typeof( UILabel ) );
		return go;
	}

	// An NGUI button that fires a ButtonEventHandler event (with its param).
	static GameObject button( GameObject parent, string path, string buttonEvent, string param = "" )
	{
		// The event name and param are set on the `ButtonEventHandler` itself, not through
		// `click`.
		GameObject go = node( parent, path, typeof( UISprite ), typeof( UIButton ), typeof( ButtonEventHandler ) );
		go.GetComponent<ButtonEventHandler>().buttonEvent = buttonEvent;
		go.GetComponent<ButtonEventHandler>().param = param;
		return go;
	}

	public static void click( GameObject button, EventDelegate.Callback callback )
	{
		// `onClick` is a list, so a second `click` on the same button adds a callback rather than
		// replacing the first.
		button.GetComponent<UIButton>().onClick.Add( new EventDelegate( callback ) );
	}

	static GameObject item( string name, Type type )
	{
		// The item root carries both the `UISprite` and the given script type, and its Label child
		// sits 20 below it.
		GameObject go = node( null, name, typeof( UISprite ), type );
		node( go, "Label", typeof( UILabel ) ).transform.localPosition = new Vector3( 0, -20 );
		return go;
	}

	// A SmoothMoves bone animation as the character, pet and effect prefabs carry it.
	static GameObject bone( string name, params Type[] more )
	{
		// The extra types in `more` are added after the three bone components, in the order given.
		GameObject go = node( null, name, typeof( SkinnedMeshRenderer ), typeof( BoneAnimation ), typeof( Animation ) );
		foreach ( Type type in more )
			add( go, type );
		return go;
	}

	static void atlases( GameObject go, params string[] names )
	{
		// This replaces `textureAtlases` with one new `TextureAtlas` per name, each set only by
		// its name.
		go.GetComponent<BoneAnimation>().textureAtlases = Array.ConvertAll( names, n => new TextureAtlas() { name = n } );
	}

	static GameObject effect( string name )
	{
		GameObject go = node( null, name, typeof( ParticleSystem ), typeof( EffectBase ) );
		go.GetComponent<EffectBase>().onEnableStart = true;
		if ( name == "BalloonPop" )
		{
			add( go, typeof( SpriteRenderer ) );
			add( go, typeof( Animator ) );
		}
		return go;
	}

	static GameObject charactor()
	{
		GameObject go = bone( "CharactorBase", typeof( BoxCollider ), typeof( CharactorBase ) );
		atlases( go, "Charactor", "Cloth", "Props" );
		BoxCollider box = go.GetComponent<BoxCollider>();
		// With the centre at y 123 and a height of 259.8, the box runs from about −6.9 to 252.9.
		// That puts its bottom just under the pivot, and it is shifted 7.9 to the left.
		box.center = new Vector3( -7.9f, 123f );
		box.size = new Vector3( 164.9f, 259.8f, 1f );
		box.enabled = false; // on for the player (CharactorPool.getCharactor) and riders (NPCWorld)
		// These paths create the bone hierarchy down to the head, the left hand's item slot and
		// the first props slot.
		node( go, "Root/MainBody/Charactor/Body/Head" );
		node( go, "Root/MainBody/Charactor/Body/Arm L/Hand L/Item L" );
		node( go, "Root/MainBody/Props/Props 0" );
		return go;
	}

	static GameObject facial()
	{
		GameObject go = bone( "Facial" );
		atlases( go, "Facial" );
		// This yields paths such as "Root/Head/Eye Left Container", one for each of the five
		// parts.
		foreach ( string part in new[] { "Eyebrow", "Eye Left", "Eye Right", "Nose", "Mouse" } )
			node( go, "Root/Head/" + part + " Container" );
		node( go, "Root/Props Container" );
		node( go, "Root/Glasses Container" );
		return go;
	}

	static GameObject frameworkUI()
	{
		GameObject go = node( null, "Framework UI" );
		node( go, "Container" );
		UISprite cover = node( go, "Cover", typeof( UISprite ) ).GetComponent<UISprite>();
		// The cover is made inactive before `UIManager` is added and handed this reference.
		cover.gameObject.SetActive( false );
		add<UIManager>( go ).cover = cover;
		return go;
	}

	// InfoManager with its pivots: the top bar (InfoTop: buy, restore, the link grid) on the left,
	// the close button in the centre, the scrolled items (InfoContentContainer) on the right.
	static GameObject infoUI()
	{
		GameObject go = node( null, "Info UI" );
		GameObject top = node( go, "1_Left/Container/Top" );
		parts( button( top, "Buy_This_App", "info_purchase" ), "buyLabel", "currencyLabel" );
		GameObject restore = node( top, "Restore", typeof( UISprite ), typeof( UIButton ) );
		foreach ( string name in new[] { "rate", "privacy", "twitter", "facebook", "mail" } )
			button( top, "Grid/" + name, "info_" + name );
		// `Find( "Grid" )` returns the object that the five button paths above created. Without
		// those calls it would return null.
		add<UIGrid>( top.transform.Find( "Grid" ).gameObject );
		add<InfoTop>( top );
		GameObject close = node( go, "2_Center/Container/Close", typeof( UISprite ), typeof( UIButton ) );
		node( go, "1_Left", typeof( UIAnchor ) );
		node( go, "3_Right", typeof( UIAnchor ) );
		Camera camera = node( go, "3_Right/Container/Scroll Camera", typeof( Camera ) ).GetComponent<Camera>();
		// Depth 2 draws the scroll camera after the scene's UI camera, which has depth 1.
		camera.depth = 2;
		// `InfoContentContainer` receives the scroll camera's GameObject, not the `Camera`
		// component.
		add<InfoContentContainer>( node( go, "3_Right/Container/Scroll View/Content" ) ).camera = camera.gameObject;
		node( go, "3_Right/Container/Scroll View", typeof( UIPanel ), typeof( UIScrollView ) );
		// `InfoManager` is added after its children exist, and then restore and close are wired to
		// its methods.
		InfoManager manager = add<InfoManager>( go );
		click( restore, manager.restore );
		click( close, manager.hide );
		return go;
	}

	// An alert: content label and background, Yes/No buttons with their labels, the close button.
	static GameObject alert()
	{
		GameObject go = node( null, "Alert" );
		node( go, "Container" );
		Alert alert = add<Alert>( go );
		alert.background = node( go, "Background", typeof( UISprite ) ).GetComponent<UISprite>();
		alert.labelContent = node( go, "Content", typeof( UILabel ) ).GetComponent<UILabel>();
		alert.buttonCont = node( go, "Buttons" );
		// Yes runs `yesHandler`, while No and CloseButton (below) both run `closeHandler`.
		click( parts( node( alert.buttonCont, "YesButton", typeof( UISprite ), typeof( UIButton ) ), "Label" ), alert.yesHandler );
		click( parts( node( alert.buttonCont, "NoButton", typeof( UISprite ), typeof( UIButton ) ), "Label" ), alert.closeHandler );
		alert.closeButton = node( go, "CloseButton", typeof( UISprite ), typeof( BoxCollider ), typeof( UIButton ) );
		click( alert.closeButton, alert.closeHandler );
		return go;
	}

	// The parental gate: display, question, close button and the keys 1 to 9.
	static GameObject kidChecker()
	{
		GameObject go = node( null, "KidChecker" );
		// These give a display label nested under "Display" and a question label directly under
		// the root.
		parts( go, "Display/Label", "QuestionLabel" );
		for ( int i = 1; i <= 9; i++ )
			parts( node( go, "Keys/Key" + i, typeof( UISprite ), typeof( UIButton ), typeof( KeyButton ) ), "Label" );
		GameObject close = node( go, "CloseButton", typeof( UISprite ), typeof( BoxCollider ), typeof( UIButton ) );
		// `KidChecker` is added and its `close` is wired to the close button in one expression.
		click( close, add<KidChecker>( go ).close );
		return go;
	}

	static GameObject loading()
	{
		GameObject go = node( null, "Loading" );
		LoadingHandler handler = add<LoadingHandler>( node( go, "Handler" ) );
		for ( int i = 1; i <= 3; i++ )
			handler.renderList.Add( sprite( handler.gameObject, "dot" + i ).GetComponent<SpriteRenderer>() );
		add<Loading>( go ).handlerList.Add( handler );
		return go;
	}

	static GameObject snsShare()
	{
		GameObject go = node( null, "AlertSNSShare" );
		AlertShareExpender share = add<AlertShareExpender>( go );
		share.input = node( go, "Input", typeof( UIInput ) ).GetComponent<UIInput>();
		share.label = node( go, "Label", typeof( UILabel ), typeof( ControlLocale ) ).GetComponent<ControlLocale>();
		// Only the Image object's `Transform` is kept, as the parent that the shared picture is
		// put under.
		share.imageContainer = node( go, "Image" ).transform;
		return go;
	}

	// The launch offer's alert part: title, content and price labels, the dog that shows it.
	static GameObject eventAlert()
	{
		GameObject go = node( null, "EventAlert" );
		EventAlertContainerBase offer = add<EventAlertContainerBase>( go );
		offer.titleLabel = node( go, "Title", typeof( UILabel ), typeof( ControlLocale ) ).GetComponent<ControlLocale>();
		offer.contentLabel = node( go, "Content", typeof( UILabel ), typeof( ControlLocale ) ).GetComponent<ControlLocale>();
		offer.valueLabel = node( go, "Value", typeof( UILabel ) ).GetComponent<UILabel>();
		offer.boneBody = node( go, "Body", typeof( SkinnedMeshRenderer ), typeof( BoneAnimation ) ).GetComponent<BoneAnimation>();
		// Facial sits under Body at "Body/Facial", so both bone animations belong to the same
		// figure.
		offer.boneFacial = node( go, "Body/Facial", typeof( SkinnedMeshRenderer ), typeof( BoneAnimation ) ).GetComponent<BoneAnimation>();
		offer.productIdDefault = "village002";
		// The event product id differs from the default one, which matches `info_buy`'s
		// `productId`.
		offer.productIdEvent = "village001";
		return go;
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using SmoothMoves;
using UnityEngine;
using Xunit;

// Issue 6: sharing to Facebook and Twitter from the Info screen, the end-of-day photo, support mail.
public class ShareTests : TestBase
{
	/// <summary>
	/// The text of the Info share. Facebook's alert adds the link in a colour tag below it; Twitter
	/// gets the link apart, as tweet.url.
	/// </summary>
	const string shareText = "Belleza Village\nLet's travel 'Belleza village' together!Interact with cute character and enjoy their daily life!Belleza Village is for kid older than 3 years old.";

	[Fact]
	public void FacebookShareFromInfoPostsTheEditedTextAndUnlocksTheRabbit()
	{
		Game.boot();
		Game.openInfo();
		Assert.Equal( "bear", Single<CharactorPool>.of.charactorType );
		Game.press( "facebook" );
		Game.run( 1f );
		// After a second the share alert is the one on screen, showing the Info share image rather
		// than a photo.
		AlertShareExpender share = (AlertShareExpender)shown().expender;
		Assert.Equal( "ShareImageNormal(Clone)", share.imageContainer.GetChild( 0 ).name );
		Assert.Equal( shareText + "\n[c][0077c0]http://studio.example/village[-][/c]", share.label.GetComponent<UILabel>().text );
		share.input.value = "Our village!";
		answer( "YesButton" );

		FB.Post post = Assert.Single( FB.posts );
		Assert.Equal( "me/photos", post.query );
		Assert.Equal( "Our village!", post.message );
		Assert.NotEmpty( post.image );
		Assert.Equal( "Share successful!", answer( "CloseButton" ) );
		// A second alert follows the first success and names the rabbit. The rabbit becomes the
		// character only at the next startMain.
		Assert.StartsWith( "Thank you for sharing our app!'Rabbit' character is added.", answer( "CloseButton" ) );
		Assert.Null( shown() );
		Assert.Equal( 1, EncryptedPlayerPrefs.GetInt( "store_shared_sns", 0 ) );

		Game.scene.startMain();
		Assert.Equal( "rabbit", Single<CharactorPool>.of.charactorType );
	}

	// No, no network, a failed sign-in: no post, no reward. After the failed sign-in and after a
	// cancelled post, the next share posts once and answers once.
	[Fact]
	public void FacebookCancelsAndFailuresEndWithoutRewardAndTheNextSharePostsOnce()
	{
		Game.boot();
		Game.openInfo();
		Game.press( "facebook" );
		Game.run( 1f );
		answer( "NoButton" );
		Assert.Null( shown() );

		AndroidPlugin.network = false;
		Game.press( "facebook" );
		Game.run( 1f );
		Assert.Equal( "please connect network service.", answer( "CloseButton" ) );
		AndroidPlugin.network = true;

		FB.failNext = true;
		Game.press( "facebook" );
		Game.run( 1f );
		answer( "YesButton" );
		Assert.Equal( "Oops! Share failed. Please try again.", answer( "CloseButton" ) );
		Assert.Empty( FB.posts );
		Assert.False( Scene2_InGameManager.isSNSset );
		Assert.Equal( 0, EncryptedPlayerPrefs.GetInt( "store_shared_sns", 0 ) );

		Game.press( "facebook" );
		Game.run( 1f );
		answer( "YesButton" );
		Assert.Single( FB.posts );
		answer( "CloseButton" );
		// Success, then the reward alert; both are closed so the next share starts with no alert
		// on screen.
		answer( "CloseButton" );

		FB.cancelNext = true;
		Game.press( "facebook" );
		Game.run( 1f );
		answer( "YesButton" );
		// A cancelled post ends with no alert at all.
		Assert.Null( shown() );
		Game.press( "facebook" );
		Game.run( 1f );
		answer( "YesButton" );
		Assert.Equal( 2, FB.posts.Count );
		Assert.Equal( "Share successful!", answer( "CloseButton" ) );
		// The reward alert came only with the first success; no alert follows this one.
		Assert.Null( shown() );
	}

	[Fact]
	public void TwitterShareFromInfoSignsInWritesThePngAndTweets()
	{
		Game.boot();
		Game.openInfo();
		Game.press( "twitter" );
		Game.run( 1f );

		AndroidPlugin.Tweet tweet = Assert.Single( AndroidPlugin.tweets );
		Assert.Equal( shareText, tweet.message );
		Assert.Equal( "http://studio.example/village", tweet.url );
		Assert.NotEmpty( tweet.image );
		// The tweeted image is the bytes of the PNG written to Native.imagePath.
		Assert.Equal( File.ReadAllBytes( Native.imagePath ), tweet.image );
		Assert.Equal( "Share successful!", answer( "CloseButton" ) );
		answer( "CloseButton" );
		Assert.Equal( 1, EncryptedPlayerPrefs.GetInt( "store_shared_sns", 0 ) );
	}

	// Share data that asks for the parental gate: a wrong answer cancels before the sign-in.
	[Fact]
	public void TwitterAsksTheGateWhenTheDataSaysSo()
	{
		Game.boot();
		Game.openInfo();
		List<Result> results = new List<Result>();
		SNSShareData data = new SNSShareData() { imageByte = new byte[] { 1, 2, 3 }, message = "m", url = "u", needKidCheck = true, resultCallback = results.Add };
		SNSProxy.current.shareTwitter( data );
		Game.run( 1f );
		Game.gate( false );
		// A wrong gate answer reports CANCEL through the data's callback and never signs in.
		Assert.Equal( new[] { Result.CANCEL }, results );
		Assert.False( AndroidPlugin.twitterLoggedIn );

		SNSProxy.current.shareTwitter( data );
		Game.run( 1f );
		Game.gate( true );
		Assert.Equal( new[] { Result.CANCEL, Result.SUCCESS }, results );
		Assert.Equal( new byte[] { 1, 2, 3 }, Assert.Single( AndroidPlugin.tweets ).image );
	}

	// No Twitter app, a failed sign-in, a cancelled or failed tweet: no reward; then one tweet, one answer.
	[Fact]
	public void TwitterFailuresEndWithoutRewardAndTheNextShareTweetsOnce()
	{
		Game.boot();
		Game.openInfo();
		AndroidPlugin.twitterInstalled = false;
		Game.press( "twitter" );
		Game.run( 1f );
		Assert.StartsWith( "Can't find twitter app", answer( "CloseButton" ) );
		AndroidPlugin.twitterInstalled = true;

		AndroidPlugin.twitterFailNext = true;
		Game.press( "twitter" );
		Game.run( 1f );
		Assert.Equal( "Oops! Share failed. Please try again.", answer( "CloseButton" ) );
		Assert.False( Scene2_InGameManager.isSNSset );

		Game.press( "twitter" );
		Game.run( 1f );
		Assert.Single( AndroidPlugin.tweets );
		answer( "CloseButton" );
		answer( "CloseButton" );

		AndroidPlugin.twitterCancelNext = true;
		Game.press( "twitter" );
		Game.run( 1f );
		// A cancelled tweet shows no alert; the failure after it still tweets nothing.
		Assert.Null( shown() );
		AndroidPlugin.twitterFailNext = true;
		Game.press( "twitter" );
		Game.run( 1f );
		Assert.Equal( "Oops! Share failed. Please try again.", answer( "CloseButton" ) );
		Assert.Single( AndroidPlugin.tweets );
	}

	// The day ends at home: the photo flashes in, shares behind the gate, and its close hands the
	// day back to the scene (the home is tappable again, with its star).
	[Fact]
	public void EndOfDayPhotoSharesBehindTheGateAndHandsBack()
	{
		CaptureHandler capture = endOfDay();
		Transform cont = capture.transform.Find( "photo_cont" );
		// Shown, the photo sits at (683, -330); closed, at (684, 3000).
		Assert.Equal( new Vector3( 683, -330 ), capture.transform.localPosition );
		Assert.Equal( 1f, capture.transform.localScale.x );
		Assert.Equal( "Cover", cont.Find( "ScreenShot" ).GetComponent<SpriteRenderer>().sortingLayerName );
		Assert.True( GameObject.Find( "camera1" ).GetComponent<AudioSource>().isPlaying );
		BoxCollider home = GameObject.Find( "World" ).transform.Find( "Home_Part/Home" ).GetComponent<BoxCollider>();
		// The home can't be tapped while the photo is up.
		Assert.False( home.enabled );

		Game.press( cont.Find( "Facebook" ).gameObject );
		Game.run( 1f );
		// The photo hides behind the gate and the alerts and comes back when the last alert
		// closes.
		Assert.False( cont.gameObject.activeSelf );
		Game.gate( true );
		AlertShareExpender share = (AlertShareExpender)shown().expender;
		Assert.Equal( "ScreenShot(Clone)", share.imageContainer.GetChild( 0 ).name );
		answer( "YesButton" );
		Assert.StartsWith( "Belleza Village\nI shop here today!", Assert.Single( FB.posts ).message );
		Assert.EndsWith( "\nhttp://studio.example/village", FB.posts[ 0 ].message );
		Assert.Equal( "Share successful!", answer( "CloseButton" ) );
		answer( "CloseButton" );
		Assert.True( cont.gameObject.activeSelf );

		Game.press( cont.Find( "Twitter" ).gameObject );
		Game.run( 2f );
		Assert.Single( AndroidPlugin.tweets );
		answer( "CloseButton" );

		Game.press( cont.Find( "Close" ).gameObject );
		Game.run( 1f );
		Assert.Equal( new Vector3( 684, 3000 ), capture.transform.localPosition );
		Assert.True( home.enabled );
		Assert.Equal( "Star", home.GetComponentInChildren<BoneAnimation>().clip );
	}

	// During the day the share button takes a photo; closed, the day goes on (the day's end is not counted).
	[Fact]
	public void APhotoDuringTheDayClosesAndTheDayGoesOn()
	{
		Day.play();
		Game.press( GameUI.current.shareButton.gameObject );
		Game.run( 2f );
		Transform capture = GameObject.Find( "Capture" ).transform;
		Assert.Equal( new Vector3( 683, -330 ), capture.localPosition );

		Game.press( capture.Find( "photo_cont/Close" ).gameObject );
		Game.run( 1f );
		Assert.Equal( new Vector3( 684, 3000 ), capture.localPosition );
		// A photo taken mid-day counts no play.
		Assert.Equal( 0, AppDataManager.data.playCount );
		Assert.DoesNotContain( UnityEngine.Object.FindObjectsOfType( typeof( BoneAnimation ) ), b => ((BoneAnimation)b).clip == "Star" );
		Day.walkTo( "Clothshop" );
		Assert.True( Day.enter.activeSelf );
	}

	[Fact]
	public void AWrongGateAnswerOnThePhotoSaysSoAndBringsThePhotoBack()
	{
		CaptureHandler capture = endOfDay();
		Transform cont = capture.transform.Find( "photo_cont" );
		Game.press( cont.Find( "Twitter" ).gameObject );
		Game.run( 1f );
		Game.gate( false );
		Assert.False( cont.gameObject.activeSelf );
		Assert.Equal( "Oops! Wrong answer.", answer( "CloseButton" ) );
		Assert.True( cont.gameObject.activeSelf );
		Assert.Empty( AndroidPlugin.tweets );
	}

	// A day played to its end: the last shop of the day, the walk home, the photo up.
	static CaptureHandler endOfDay()
	{
		Day.play();
		bool photo = false;
		// Added before the last shop, so the Show event can't come before the listener.
		TEvent<ScreenShotEvent>.add( ScreenShotEvent.Show, () => photo = true );
		Day.enterLastShop();
		// until gives false if the photo hasn't shown within 90, and the assert fails then.
		Assert.True( Day.until( () => photo, 90f ) );
		Game.run( 2f );
		return GameObject.Find( "Capture" ).GetComponent<CaptureHandler>();
	}

	// The alert on screen (others wait behind it at scale 0), or null.
	static Alert shown()
	{
		foreach ( Alert a in UnityEngine.Object.FindObjectsOfType( typeof( Alert ) ) )
			if ( a.transform.localScale.x > 0.5f )
				return a;
		return null;
	}

	// Presses a button of the alert on screen and lets what follows run; returns the alert's text.
	static string answer( string button )
	{
		Alert alert = shown();
		Assert.NotNull( alert );
		// Read before the press, which may close the alert.
		string text = alert.labelContent.text;
		// The close button is the alert's own field; the others are found by name under
		// buttonCont.
		Game.press( button == "CloseButton" ? alert.closeButton : alert.buttonCont.transform.Find( button ).gameObject );
		Game.run( 2f );
		return text;
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// Tests of the screens for parents: they read what the game and the plug-in stand-in print
// (Debug.Log: the plug-in's calls, Application.OpenURL) and the alert that shows.
public abstract class ParentsTestBase : TestBase
{
	/// <summary>
	/// The console is restored in Dispose. Otherwise later tests would keep writing into this
	/// test's log.
	/// </summary>
	readonly TextWriter _console = Console.Out;
	protected readonly StringWriter log = new StringWriter();

	protected ParentsTestBase()
	{
		// The console is redirected before any boot, so the boot's lines land in the log too.
		Console.SetOut( log );
	}

	public override void Dispose()
	{
		Console.SetOut( _console );
		base.Dispose();
	}

	// The text of the alert on the screen (the one showing, or the first queued), or null.
	protected static string alertShown()
	{
		// Find returns the first match, so with several alerts queued this gives one of them.
		GameObject go = GameObject.Find( "Alert" );
		return go != null ? go.GetComponent<Alert>().labelContent.text : null;
	}

	protected static string label( string path )
	{
		return GameObject.Find( path ).GetComponent<UILabel>().text;
	}

	// The next start of the app on this device: the same PlayerPrefs and store account.
	protected void restart()
	{
		// The PlayerPrefs under dataPath are kept, and the static state is cleared.
		Engine.reset( dataPath );
		Statics.reset();
		Game.boot();
	}
}

public class PurchaseTests : ParentsTestBase
{
	[Fact]
	public void BuyEndsUnpaidWithTheFailAlertAndUnlocksNothing()
	{
		Game.boot();
		Game.openInfo();

		Game.press( "Buy_This_App" );
		// Loading and the cover show before the store answers. 1.5 s then covers the answer.
		Assert.NotNull( GameObject.Find( "Loading" ) );
		Assert.True( UIManager.of.cover.gameObject.activeSelf );
		Game.run( 1.5f );

		Assert.Contains( "[Android] purchase village002: no payment", log.ToString() );
		Assert.Null( GameObject.Find( "Loading" ) );
		Assert.Equal( "Oops! purchase failed. Please check network connection.", alertShown() );
		Assert.False( Scene2_InGameManager.isPurchased );
		Assert.Empty( SingleObject<IAPProxy>.of.boughtItemList );
	}

	[Fact]
	public void ACancelledPurchaseClosesTheLoadingWithoutAlert()
	{
		Game.boot();
		Game.openInfo();
		AndroidPlugin.purchaseCancelNext = true;

		Game.press( "Buy_This_App" );
		Game.run( 1.5f );

		Assert.Contains( "[Android] purchase village002: cancelled", log.ToString() );
		Assert.Null( GameObject.Find( "Loading" ) );
		Assert.Null( alertShown() );
		Assert.False( UIManager.of.cover.gameObject.activeSelf );
		Assert.False( Scene2_InGameManager.isPurchased );
	}

	[Fact]
	public void TheSilentRestoreAfterTheStoreStartsUnlocksWhatTheAccountBought()
	{
		AndroidPlugin.markBought( "village002" );
		int changed = 0;
		TEvent<BellezaNativeEvent, string>.add( BellezaNativeEvent.IAP_CHANGED, id => changed++ );

		Game.boot();
		// The restore answers only once frames run, so right after the boot nothing is unlocked.
		Assert.False( Scene2_InGameManager.isPurchased );
		Game.run( 1f );

		Assert.True( Scene2_InGameManager.isPurchased );
		Assert.Equal( 1, changed );
		// The store's product ids are stored as a JSON array.
		Assert.Equal( "[\"village002\"]", EncryptedPlayerPrefs.GetString( "store_iap" ) );
		Game.openInfo();
		Assert.Null( GameObject.Find( "info_buy" ) );
		Assert.Null( GameObject.Find( "Buy_This_App" ) );
	}

	// The store is the authority: what it no longer reports is locked again, and the Restore
	// button then says there is nothing to restore.
	[Fact]
	public void WhenTheStoreAnswersNothingRestoreLocksAgainAndSaysSo()
	{
		AndroidPlugin.markBought( "village002" );
		Game.boot();
		Game.run( 1f );
		Assert.True( Scene2_InGameManager.isPurchased );
		// The store forgets the purchase, and the next start's silent restore relocks the product.
		AndroidPlugin.reset();
		EncryptedPlayerPrefs.SetInt( "store_rated", 1 ); // no rate prompt at the next start

		restart();
		Game.run( 1f );
		Assert.False( Scene2_InGameManager.isPurchased );
		// An empty answer is stored as an empty array.
		Assert.Equal( "[]", EncryptedPlayerPrefs.GetString( "store_iap" ) );

		Game.openInfo();
		Game.press( "Restore" );
		Assert.NotNull( GameObject.Find( "Loading" ) );
		Game.run( 1.5f );
		Assert.Null( GameObject.Find( "Loading" ) );
		Assert.Equal( "No restore data remained", alertShown() );
		Assert.False( Scene2_InGameManager.isPurchased );
	}

	[Fact]
	public void TheInfoScreenShowsTheStoresPrice()
	{
		AndroidPlugin.prices[ "village002" ] = "$2.99";
		Game.boot();
		Game.openInfo();

		Assert.Equal( "$2.99", label( "Buy_This_App/currencyLabel" ) );
		Assert.Equal( "Buy this app", label( "Buy_This_App/buyLabel" ) );
		Assert.Equal( "$2.99", label( "info_buy/BuyButton/currencyLabel" ) );
	}

	// After a failed price query the proxy forgets its listeners: the next answer is handled once.
	[Theory]
	[InlineData( false )]
	[InlineData( true )]
	public void AfterAFailedPriceQueryTheNextAnswerCompletesOnce( bool amazon )
	{
		// Both store kinds have to drop their listeners the same way.
		AndroidPlugin.amazon = amazon;
		AndroidPlugin.prices[ "village002" ] = "$2.99";
		AndroidPlugin.productsFailNext = true;
		int completed = 0;
		TEvent<BellezaNativeEvent>.add( BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, () => completed++ );
		Game.boot();
		Game.openInfo();
		// The failed query leaves the price blank.
		Assert.Equal( "", label( "Buy_This_App/currencyLabel" ) );
		Game.press( "2_Center/Container/Close" );
		Game.run( 1f );

		// Reopening the screen queries again. Listeners kept from the failed query would make
		// completed 2.
		Game.press( "For Parents" );
		Game.run( 1f );

		Assert.Equal( "$2.99", label( "Buy_This_App/currencyLabel" ) );
		Assert.Equal( 1, completed );
	}

	// Its Buy now asks the parental gate: a wrong answer brings the offer back, a right one buys
	// the offer's product (the purchase ends unpaid).
	[Fact]
	public void TheLaunchOfferComesAtTheSecondStartWithinThreeDaysAndBuyNowAsksTheGate()
	{
		AndroidPlugin.prices[ "village001" ] = "$0.99";
		AndroidPlugin.prices[ "village002" ] = "$2.99";
		Game.boot();
		Game.run( 5f );
		Assert.Null( alertShown() );
		// The first start stores its install date as DateTime.ToString.
		Assert.Equal( AppDataManager.data.installDate.ToString(), EncryptedPlayerPrefs.GetString( "store_install_day" ) );

		restart();
		Game.run( 5f );

		Assert.Equal( 2, AppDataManager.data.loginCount );
		// The offer shows at the second start, within three days of the install.
		Assert.Equal( "Limited time only!  This pop up won't show up after close it.Don't miss the chance!", alertShown() );
		Assert.Equal( "3day left!", label( "EventAlert/Title" ) );
		Assert.Equal( "[s]$2.99[/s] ➜ $0.99", label( "EventAlert/Value" ) );
		Assert.Equal( "Buy now", label( "Alert/Buttons/YesButton/Label" ) );

		Game.press( "Alert/Buttons/YesButton" );
		Game.run( 1f );
		// A wrong answer brings the offer back, so its title shows again.
		Game.gate( false );
		Assert.Equal( "3day left!", label( "EventAlert/Title" ) );
		Game.press( "Alert/Buttons/YesButton" );
		Game.run( 1f );
		Game.gate( true );
		Assert.Contains( "[Android] purchase village001: no payment", log.ToString() );
		Assert.Equal( "Oops! purchase failed. Please check network connection.", alertShown() );
	}

	// Past the third day the offer is gone: the rate prompt comes in its place, and Yes rates.
	[Fact]
	public void AfterThreeDaysTheRatePromptComesInsteadOfTheOffer()
	{
		Game.boot();
		Game.run( 1f );
		// An install day 3.5 days back puts the next start past the third day.
		EncryptedPlayerPrefs.SetString( "store_install_day", DateTime.Now.AddDays( -3.5 ).ToString() );

		restart();
		Game.run( 5f );

		Assert.Equal( "Your valuable review will lead us to make a better app.Please rate us.", alertShown() );
		Game.press( "Alert/Buttons/YesButton" );
		Game.run( 0.5f );
		Assert.Contains( "[Android] rate: the store page opens", log.ToString() );
		Assert.Equal( 1, EncryptedPlayerPrefs.GetInt( "store_rated" ) );
	}

	// A restore the store fails says so and unlocks nothing, though the account has bought.
	[Fact]
	public void WhenTheStoreFailsARestoreItSaysSoAndUnlocksNothing()
	{
		Game.boot();
		Game.openInfo();
		AndroidPlugin.markBought( "village002" );
		// The account has bought, but the next restore fails.
		AndroidPlugin.restoreFailNext = true;

		Game.press( "Restore" );
		Game.run( 1.5f );
		Assert.Null( GameObject.Find( "Loading" ) );
		Assert.Equal( "Oops! Restore failed.Please check network connection.", alertShown() );
		Assert.False( Scene2_InGameManager.isPurchased );
		Assert.Empty( SingleObject<IAPProxy>.of.boughtItemList );
	}
}

/*
 * Checks the parents' Info screen through the console log that ParentsTestBase captures: each link
 * button leaves a printed line, rating also sets the store_rated preference, and closing puts the
 * Main UI back in place; More apps scrolls the list to its other-apps item.
 */
using UnityEngine;
using Xunit;

public class InfoTests : ParentsTestBase
{
	[Fact]
	public void TheInfoScreenOffersBuyRateLinksAndMail()
	{
		Game.boot();
		Game.openInfo();

		Assert.True( InfoManager.isShow );
		Assert.NotNull( GameObject.Find( "info_buy" ) );
		Assert.NotNull( GameObject.Find( "Buy_This_App" ) );
		Game.press( "rate" );
		Game.press( "privacy" );
		Game.press( "App0" );
		Game.press( "mail" );
		Assert.Contains( "[Android] rate: the store page opens", log.ToString() );
		Assert.Equal( 1, EncryptedPlayerPrefs.GetInt( "store_rated" ) );
		Assert.Contains( "[Application] OpenURL http://studio.example/privacy", log.ToString() );
		Assert.Contains( "[Application] OpenURL https://play.google.com/store/apps/details?id=com.example.other", log.ToString() );
		Assert.Contains( "[Android] sendEmail to: support@studio.example subject: Send from [Android] Belleza Village body: To. Support Team.", log.ToString() );

		Game.press( "2_Center/Container/Close" );
		// One second of frames lets the close finish before the screen and the Main UI are
		// checked.
		Game.run( 1f );
		Assert.False( InfoManager.isShow );
		Assert.Equal( 0f, GameObject.Find( "Main UI" ).transform.localPosition.y );
	}

	// More apps opens the list at the other apps (a locked shop opens it at the buy item: DayTests).
	[Fact]
	public void MoreAppsOpensTheInfoScreenAtTheOtherAppsItem()
	{
		Game.boot();
		Game.run( 1f );
		UIPanel panel = GameObject.Find( "Scroll View" ).GetComponent<UIPanel>();

		Game.press( "MoreApp" );
		Game.run( 1f );
		// The scroll panel's clip offset is the item's indexY negated, the same rule DayTests
		// checks for the buy item.
		Assert.Equal( -GameObject.Find( "info_other_app" ).GetComponent<InfoContentItem>().indexY, panel.clipOffset.y );
	}
}

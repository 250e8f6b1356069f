using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Issue 6: sharing to Facebook and Twitter from the Info screen, support mail.
public class ShareTests : TestBase
{
	const string shareText = "Belleza Village\nLet's travel 'Belleza village' together!Interact with cute character and enjoy their daily life!Belleza Village is for kid older than 3 years old.";

	[Fact]
	public void FacebookShareFromInfoPostsTheEditedTextAndUnlocksTheRabbit()
	{
		openInfo();
		Assert.Equal( "bear", Single<CharactorPool>.of.charactorType );
		Game.press( "facebook" );
		Game.run( 1f );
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
		openInfo();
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
		answer( "CloseButton" );

		FB.cancelNext = true;
		Game.press( "facebook" );
		Game.run( 1f );
		answer( "YesButton" );
		Assert.Null( shown() );
		Game.press( "facebook" );
		Game.run( 1f );
		answer( "YesButton" );
		Assert.Equal( 2, FB.posts.Count );
		Assert.Equal( "Share successful!", answer( "CloseButton" ) );
		Assert.Null( shown() );
	}

	[Fact]
	public void TwitterShareFromInfoSignsInWritesThePngAndTweets()
	{
		openInfo();
		Game.press( "twitter" );
		Game.run( 1f );

		AndroidPlugin.Tweet tweet = Assert.Single( AndroidPlugin.tweets );
		Assert.Equal( shareText, tweet.message );
		Assert.Equal( "http://studio.example/village", tweet.url );
		Assert.NotEmpty( tweet.image );
		Assert.Equal( File.ReadAllBytes( Native.imagePath ), tweet.image );
		Assert.Equal( "Share successful!", answer( "CloseButton" ) );
		answer( "CloseButton" );
		Assert.Equal( 1, EncryptedPlayerPrefs.GetInt( "store_shared_sns", 0 ) );
	}

	// Share data that asks for the parental gate: a wrong answer cancels before the sign-in.
	[Fact]
	public void TwitterAsksTheGateWhenTheDataSaysSo()
	{
		openInfo();
		List<Result> results = new List<Result>();
		SNSShareData data = new SNSShareData() { imageByte = new byte[] { 1, 2, 3 }, message = "m", url = "u", needKidCheck = true, resultCallback = results.Add };
		SNSProxy.current.shareTwitter( data );
		Game.run( 1f );
		gate( false );
		Assert.Equal( new[] { Result.CANCEL }, results );
		Assert.False( AndroidPlugin.twitterLoggedIn );

		SNSProxy.current.shareTwitter( data );
		Game.run( 1f );
		gate( true );
		Assert.Equal( new[] { Result.CANCEL, Result.SUCCESS }, results );
		Assert.Equal( new byte[] { 1, 2, 3 }, Assert.Single( AndroidPlugin.tweets ).image );
	}

	// No Twitter app, a failed sign-in, a cancelled or failed tweet: no reward; then one tweet, one answer.
	[Fact]
	public void TwitterFailuresEndWithoutRewardAndTheNextShareTweetsOnce()
	{
		openInfo();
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
		Assert.Null( shown() );
		AndroidPlugin.twitterFailNext = true;
		Game.press( "twitter" );
		Game.run( 1f );
		Assert.Equal( "Oops! Share failed. Please try again.", answer( "CloseButton" ) );
		Assert.Single( AndroidPlugin.tweets );
	}

	[Fact]
	public void SupportMailFromInfoGoesToThePlugin()
	{
		openInfo();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut( log );
		try
		{
			Game.press( "mail" );
		}
		finally
		{
			Console.SetOut( console );
		}
		Assert.Contains( "[Android] sendEmail to: support@studio.example subject: Send from [Android] Belleza Village body: To. Support Team.", log.ToString() );
	}

	// The title, then the Info screen (For Parents).
	static void openInfo()
	{
		Game.boot();
		Game.run( 6f );
		Game.press( "For Parents" );
		Game.run( 1f );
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
		string text = alert.labelContent.text;
		Game.press( button == "CloseButton" ? alert.closeButton : alert.buttonCont.transform.Find( button ).gameObject );
		Game.run( 2f );
		return text;
	}

	// Answers the parental gate on screen with the right key or a wrong one.
	static void gate( bool right )
	{
		KidChecker checker = (KidChecker)UnityEngine.Object.FindObjectOfType( typeof( KidChecker ) );
		string[] question = checker.transform.Find( "QuestionLabel" ).GetComponent<UILabel>().text.Split( ' ' );
		string result = ( int.Parse( question[ 0 ] ) - int.Parse( question[ 2 ] ) ).ToString();
		foreach ( KeyButton key in checker.GetComponentsInChildren<KeyButton>() )
		{
			if ( ( key.GetComponentInChildren<UILabel>().text == result ) == right )
			{
				Game.press( key.gameObject );
				break;
			}
		}
		Game.run( 2f );
	}
}

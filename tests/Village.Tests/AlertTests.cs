/*
 * Drives the alert popup and the parental gate with simulated presses and frames. It checks the
 * text they show and the answers their callbacks receive. Alerts opened together are expected to
 * show one by one, and the cover goes once the last one closes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AlertTests : ParentsTestBase
{
	static void press( Alert alert, string button )
	{
		Game.press( alert.buttonCont.transform.Find( button ).gameObject );
	}

	[Fact]
	public void AlertsOpenOneAtATimeAndEachButtonAnswersItsCallback()
	{
		Game.boot();
		Game.run( 1f );
		List<string> answers = new List<string>();

		// Opened together, the alerts queue. After 0.6 s only the first has grown to full scale,
		// and the second still waits at scale 0.
		Alert rate = Alert.show( "label_rate", AlertType.YesNo, r => answers.Add( "rate " + r ) );
		Alert quit = Alert.show( "label_quit", AlertType.YesNo, r => answers.Add( "quit " + r ) );
		Alert ok = Alert.show( "label_share_complete", AlertType.OK, r => answers.Add( "ok " + r ) );
		Game.run( 0.6f );
		Assert.Equal( "Your valuable review will lead us to make a better app.Please rate us.", rate.labelContent.text );
		Assert.Equal( "Yes", rate.buttonCont.transform.Find( "YesButton/Label" ).GetComponent<UILabel>().text );
		Assert.Equal( 1f, rate.transform.localScale.x );
		Assert.Equal( 0f, quit.transform.localScale.x );

		press( rate, "YesButton" );
		Game.run( 1f );
		Assert.False( rate.gameObject.activeSelf );
		Assert.Equal( 1f, quit.transform.localScale.x );
		Assert.Equal( "Do you want to quit?", quit.labelContent.text );
		press( quit, "NoButton" );
		Game.run( 1f );
		Assert.False( ok.buttonCont.activeSelf );
		Assert.Equal( "Share successful!", ok.labelContent.text );
		// The OK alert has its buttons hidden, so it is closed with its close button. The final
		// list shows that closing answers the callback with No.
		Game.press( ok.closeButton );
		Game.run( 1f );

		Assert.Equal( new[] { "rate Yes", "quit No", "ok No" }, answers );
		Assert.False( UIManager.of.cover.gameObject.activeSelf );
	}

	// The gate asks a - b = ?: the key with the answer passes, another key or closing does not.
	[Fact]
	public void TheParentalGatePassesOnlyTheRightAnswer()
	{
		Game.boot();
		Game.run( 1f );
		List<bool> answers = new List<bool>();

		foreach ( string choice in new[] { "right", "wrong", "close" } )
		{
			UIManager.of.showKidCheck( passed => answers.Add( passed ) );
			Game.run( 0.6f );
			GameObject gate = GameObject.Find( "KidChecker" );
			// The question is five space-separated words, a - b = ?. Words 3 and 4 are therefore
			// always = and ?, whatever the numbers are.
			string[] question = gate.transform.Find( "QuestionLabel" ).GetComponent<UILabel>().text.Split( ' ' );
			Assert.Equal( "= ?", question[ 3 ] + " " + question[ 4 ] );
			if ( choice == "close" )
			{
				Game.press( gate.transform.Find( "CloseButton" ).gameObject );
				Game.run( 1f );
			}
			else
				Game.gate( choice == "right" );
			// Every way out leaves no active KidChecker, so the next round of the loop opens a
			// fresh gate.
			Assert.Null( GameObject.Find( "KidChecker" ) );
		}

		Assert.Equal( new[] { true, false, false }, answers );
	}
}

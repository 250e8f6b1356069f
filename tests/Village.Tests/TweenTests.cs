using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class TweenTests : TestBase
{
	static void frames( int count )
	{
		for ( int i = 0; i < count; i++ )
			Engine.frame();
	}

	/// <summary>
	/// Each entry reads "name frame", so the ordered list checks both who completed and on which
	/// frame.
	/// </summary>
	static IStateListener log( List<string> heard, string name )
	{
		return new StateListener( () => heard.Add( name + " " + Engine.frameCount ) );
	}

	static float angle( GameObject go )
	{
		// Euler z comes back in 0..360; DeltaAngle maps it to -180..180 so a small backward tilt
		// reads negative instead of near 360.
		return Mathf.DeltaAngle( 0, go.transform.localEulerAngles.z );
	}

	[Fact]
	public void TweensMoveAlongTheirEasingAndWrappersKeepOrderAndTiming()
	{
		GameObject a = new GameObject( "a" );
		GameObject b = new GameObject( "b" );
		List<string> heard = new List<string>();

		// Quad.easeIn at half time gives 0.5² = 0.25 of the way, so 25 of 100 after 15 frames; it
		// completes on frame 30 even though 35 frames run.
		IAni move = XTween.to( a, new Dictionary<TD, float> { { TD.x, 100 } }, 1f, Quad.easeIn );
		move.onComplete = log( heard, "move" );
		move.play();
		frames( 15 );
		Assert.Equal( 25, a.transform.localPosition.x, 0.01 );
		frames( 20 );
		Assert.Equal( 100, a.transform.localPosition.x );
		Assert.False( move.isPlaying );

		// a: x then y, half a second each; b: waits half a second, then x; c: x back from 10 to 0.
		IAni ax = XTween.to( a, new Dictionary<TD, float> { { TD.x, 0 } }, 0.5f );
		IAni ay = XTween.to( a, new Dictionary<TD, float> { { TD.y, 10 } }, 0.5f );
		IAni bx = XTween.to( b, new Dictionary<TD, float> { { TD.x, 10 } }, 0.5f );
		ax.onComplete = log( heard, "ax" );
		bx.onComplete = log( heard, "bx" );
		IAni c = XTween.reverse( XTween.tween( b, DisplayObjectParameter.create( new Dictionary<TD, float> { { TD.y, 10 } } ), DisplayObjectParameter.create( new Dictionary<TD, float> { { TD.y, 0 } } ), 1f ), true );
		// Started at frame 35: ax ends at 35+15 = 50, ay at 65, bx after 0.5 s delay plus 0.5 s at
		// 65, c after 1 s at 65, so the parallel group completes at 65 with its longest child.
		IAni all = XTween.parallelTweens( new List<IAni> { XTween.serialTweens( new List<IAni> { ax, ay } ), XTween.delay( bx, 0.5f ), c } );
		all.onComplete = log( heard, "all" );
		all.play();
		// The reversed tween applies its start (the forward end, y 10) as soon as it is played.
		Assert.Equal( 10, b.transform.localPosition.y );
		frames( 15 );
		// ax starts from a's current x of 100, so after its half second a is back at 0 while ay
		// has not begun.
		Assert.Equal( new Vector3( 0, 0, 0 ), a.transform.localPosition );
		Assert.Equal( 0, b.transform.localPosition.x );
		Assert.Equal( 5, b.transform.localPosition.y, 0.01 );
		frames( 15 );
		Assert.Equal( new Vector3( 0, 10, 0 ), a.transform.localPosition );
		Assert.Equal( new Vector3( 10, 0, 0 ), b.transform.localPosition );
		frames( 5 );
		Assert.Equal( new[] { "move 30", "ax 50", "bx 65", "all 65" }, heard );

		// A tween of no time sets its end values at once and completes once.
		IAni set = XTween.to( a, new Dictionary<TD, float> { { TD.x, 7 } }, 0f );
		set.onComplete = log( heard, "set" );
		set.play();
		// Played at frame 70 (35+30+5), its log entry carries 70, not a frame from the two run
		// after.
		frames( 2 );
		Assert.Equal( 7, a.transform.localPosition.x );
		Assert.Equal( new[] { "move 30", "ax 50", "bx 65", "all 65", "set 70" }, heard );
	}

	[Fact]
	public void EasingsRunFromTheStartToTheEndAndCrossHalfwayInTheMiddle()
	{
		IEasing[] ins = { Linear.linear, Sine.easeIn, Quad.easeIn, Cubic.easeIn, Quart.easeIn, Quint.easeIn, Expo.easeIn, Circ.easeIn, Back.easeIn, Elastic.easeIn, Bounce.easeIn, Back.easeInWith( 3 ), Elastic.easeInWith( 3, 0.2f ) };
		IEasing[] outs = { Sine.easeOut, Quad.easeOut, Cubic.easeOut, Quart.easeOut, Quint.easeOut, Expo.easeOut, Circ.easeOut, Back.easeOut, Elastic.easeOut, Bounce.easeOut, Back.easeOutWith( 3 ), Elastic.easeOutWith( 1.7f, 0 ) };
		IEasing[] halves = { Sine.easeInOut, Quint.easeOutIn, Expo.easeInOut, Circ.easeOutIn, Back.easeInOutWith( 2 ), Elastic.easeOutInWith( 2, 0.3f ), Bounce.easeInOut };
		foreach ( IEasing easing in ins.Concat( outs ).Concat( halves ) )
		{
			// The arguments are time, start, change and duration: at time 0 every curve gives 3,
			// at time 2 it gives 3+4 = 7, and the symmetric halves give 5 at time 1.
			Assert.Equal( 3, easing.calculate( 0, 3, 4, 2 ), 0.0001 );
			Assert.Equal( 7, easing.calculate( 2, 3, 4, 2 ), 0.0001 );
		}
		foreach ( IEasing easing in halves )
			Assert.Equal( 5, easing.calculate( 1, 3, 4, 2 ), 0.0001 );
		// The in and out curves lie on opposite sides of the straight line at the midpoint, and
		// Back.easeOut overshoots past the end.
		Assert.True( Quad.easeIn.calculate( 1, 0, 1, 2 ) < 0.5f && Quad.easeOut.calculate( 1, 0, 1, 2 ) > 0.5f );
		Assert.True( Back.easeOut.calculate( 1.5f, 0, 1, 2 ) > 1 );
	}

	[Fact]
	public void RelativeValuesAddToTheStart()
	{
		GameObject go = new GameObject( "go" );
		go.transform.localPosition = new Vector3( 5, 0, 0 );
		// With the relative flag 10 is added to the start of 5, so the end is 15 and the halfway
		// value is 10.
		XTween.to( go, new Dictionary<TD, float> { { TD.x, 10 } }, 1f, null, true ).play();
		frames( 15 );
		Assert.Equal( 10, go.transform.localPosition.x, 0.01 );
		frames( 15 );
		Assert.Equal( 15, go.transform.localPosition.x );

		// The Rainbow is relative in the data: scale y by -0.1 from the current 1, then from 0.9 by 0.1.
		Application.loadedLevelName = "Scene2_InGame";
		AniReader.of.update();
		GameObject rainbow = new GameObject( "Rainbow" );
		rainbow.AddComponent<TweenController>().play( "rainbow_idle" );
		frames( 45 );
		Assert.Equal( 0.9f, rainbow.transform.localScale.y, 0.0001 );
		frames( 30 );
		Assert.Equal( 1f, rainbow.transform.localScale.y, 0.0001 );
	}

	[Fact]
	public void ReverseRunsTheStepsBackwardsAndRepeatRunsItsCount()
	{
		GameObject go = new GameObject( "go" );
		List<string> heard = new List<string>();
		IAni x = XTween.to( go, new Dictionary<TD, float> { { TD.x, 10 } }, 0.5f );
		IAni y = XTween.to( go, new Dictionary<TD, float> { { TD.y, 10 } }, 0.5f );
		// The reversed sequence starts at the end state (10,10) and undoes y first, then x, each
		// in 15 frames.
		IAni back = XTween.serialTweens( new List<IAni> { x, y } ).reverse( true );
		back.onComplete = log( heard, "back" );
		back.play();
		Assert.Equal( new Vector3( 10, 10, 0 ), go.transform.localPosition );
		frames( 15 );
		Assert.Equal( new Vector3( 10, 0, 0 ), go.transform.localPosition );
		frames( 15 );
		Assert.Equal( new Vector3( 0, 0, 0 ), go.transform.localPosition );

		IAni turn = XTween.to( go, new Dictionary<TD, float> { { TD.rotationZ, 360 } }, 0.5f );
		turn.onComplete = log( heard, "turn" );
		// Three half-second turns from frame 30 complete at 45, 60 and 75; after 18 frames the
		// second turn is 3/15 done, 0.2 × 360 = 72 degrees.
		IAni turns = turn.repeat( 3 );
		turns.onComplete = log( heard, "turns" );
		turns.play();
		frames( 18 );
		Assert.Equal( 72, go.transform.localEulerAngles.z, 0.01 );
		frames( 27 );
		Assert.Equal( new[] { "back 30", "turn 45", "turn 60", "turn 75", "turns 75" }, heard );
		Assert.False( turns.isPlaying );
	}

	[Fact]
	public void PlayStopPauseGotoAndCloneActOnTheirTween()
	{
		GameObject go = new GameObject( "go" );
		GameObject other = new GameObject( "other" );
		IAni ani = XTween.to( go, new Dictionary<TD, float> { { TD.x, 30 } }, 1f );
		ani.play();
		frames( 10 );
		// After 10 of 30 frames x is 10; stop holds it there and togglePause later resumes from
		// that point.
		ani.stop();
		frames( 10 );
		Assert.Equal( 10, go.transform.localPosition.x, 0.01 );
		ani.togglePause();
		frames( 10 );
		Assert.Equal( 20, go.transform.localPosition.x, 0.01 );
		ani.togglePause();
		// Seeking to 0.5 s sets x to 15 of 30 and holds it while frames run.
		ani.gotoAndStop( 0.5f );
		frames( 5 );
		Assert.Equal( 15, go.transform.localPosition.x, 0.01 );

		// Played from the start again, it goes from where the object is now.
		go.transform.localPosition = new Vector3( 60, 0, 0 );
		// The tween takes its start from the object's current x of 60, so halfway to 30 is 45.
		ani.gotoAndPlay( 0 );
		frames( 15 );
		Assert.Equal( 45, go.transform.localPosition.x, 0.01 );

		// A clone keeps the listeners and moves the object its findDic names.
		int completed = 0;
		ani.onComplete = new StateListener( () => completed++ );
		IAni copy = ani.clone();
		copy.findDic = new Dictionary<string, GameObject> { { "go", other } };
		copy.play();
		// The original finishes its remaining 15 frames and the copy its 30; both fire the shared
		// listener, so it counts 2.
		frames( 30 );
		Assert.Equal( 30, go.transform.localPosition.x );
		Assert.Equal( 30, other.transform.localPosition.x );
		Assert.Equal( 2, completed );
	}

	[Fact]
	public void ConditionPlaysTheStateOfEveryTargetWithAControllerFromItsDefaultToItsEnd()
	{
		// The data's times read the same where a comma is the decimal point.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );
		Application.loadedLevelName = "Scene2_InGame";
		GameObject start = Game.node( null, "Start_container" );
		Game.node( null, "Title_container" );
		Game.node( null, "For Parents" );
		GameObject moreApp = new GameObject( "MoreApp" );
		moreApp.transform.localPosition = new Vector3( 5, 5, 0 );
		Game.boot( false );
		int finished = 0;

		// conditionPlay sets the default state at once, before any frame runs.
		AniManager.of.conditionPlay( "main_start", null, true, () => finished++ );
		Assert.Equal( new Vector3( 683, -883, 0 ), start.transform.localPosition );
		Game.run( 1f );
		Assert.Equal( 0, finished );
		Game.run( 3f );

		Assert.Equal( 1, finished );
		Assert.Equal( -466, start.transform.localPosition.y, 0.01 );
		Assert.Equal( 1, start.transform.localScale.y, 0.01 );
		// MoreApp keeps the position set on it here.
		Assert.Equal( new Vector3( 5, 5, 0 ), moreApp.transform.localPosition );

		// Stopped, the playing condition goes no further and doesn't finish.
		AniManager.of.conditionPlay( "main_start", null, true, () => finished++ );
		Game.run( 1f );
		// Stopped one second in, the y read here must not change over the next three seconds.
		AniManager.of.conditionStop( "main_start", 0 );
		float y = start.transform.localPosition.y;
		Game.run( 3f );
		Assert.Equal( 1, finished );
		Assert.Equal( y, start.transform.localPosition.y );
		CultureInfo.CurrentCulture = culture;
	}

	[Fact]
	public void BrandIntroJumpsTheLettersInTurnSwingsTheFlaskAndCompletes()
	{
		GameObject bi = new GameObject( "BI" );
		Transform letters = new GameObject( "letters" ).transform;
		letters.parent = bi.transform;
		Dictionary<string, GameObject> letter = new Dictionary<string, GameObject>();
		// The letters sit under BI/letters in this order; the test expects each later one lower
		// than the one before after the intro starts.
		foreach ( string name in new[] { "T", "flask", "K", "I" } )
		{
			letter[ name ] = new GameObject( name );
			letter[ name ].transform.parent = letters;
		}
		AudioSource audio = bi.AddComponent<AudioSource>();
		bi.AddComponent<BI>();
		int completed = 0;
		Listener complete = () => completed++;
		TEvent<BellezaEvent>.add( BellezaEvent.BI_COMPLETE, complete );

		TEvent<BellezaEvent>.execute( BellezaEvent.SCENE_LOAD_COMPLETE );
		while ( !audio.isPlaying )
			Engine.frame();
		frames( 6 );
		float t = letter[ "T" ].transform.localPosition.y, f = letter[ "flask" ].transform.localPosition.y;
		float k = letter[ "K" ].transform.localPosition.y, i = letter[ "I" ].transform.localPosition.y;
		Assert.True( t == 120 && t > f && f > k && k > i && i == 0, t + " " + f + " " + k + " " + i );
		Assert.True( angle( letter[ "flask" ] ) > 0 );

		// Completion must fall between 2.3 and 2.4 seconds after those six frames.
		Engine.run( 2.3f );
		Assert.Equal( 0, completed );
		Engine.run( 0.1f );
		TEvent<BellezaEvent>.remove( BellezaEvent.BI_COMPLETE, complete );
		Assert.Equal( 1, completed );
		foreach ( GameObject go in letter.Values )
			Assert.Equal( 0, go.transform.localPosition.y );
		Assert.Equal( 0, angle( letter[ "flask" ] ), 0.0001 );
	}
}

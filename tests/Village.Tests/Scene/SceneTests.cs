/*
 * Boots the game and checks the title screen's state: which UI shows, the game state, the title
 * music, the info UI and the default character. It then runs 12 seconds and checks that the ring
 * and the mountains turned, the day changed, the bird flies and the start button settled.
 */
using SmoothMoves;
using UnityEngine;
using Xunit;

// The fixture's proof: the game boots through its own code into the in-game scene, and the title runs.
public class SceneTests : TestBase
{
	[Fact]
	public void BootReachesStartedAndTheTitleScreenRuns()
	{
		Game.boot();

		Transform ui = Game.scene.anchorUI.transform;
		Assert.True( ui.Find( "Main UI" ).gameObject.activeSelf );
		Assert.False( ui.Find( "Game UI" ).gameObject.activeSelf );
		Assert.Equal( GameState.Main, Scene2_InGameManager.currentGameState );
		Assert.True( GameObject.Find( "village_title_bgm" ).GetComponent<AudioSource>().isPlaying );
		Assert.NotNull( UIManager.of.info );
		Assert.Equal( "bear", Single<CharactorPool>.of.charactorType );

		Transform world = GameObject.Find( "World" ).transform;
		Transform mountains = GameObject.Find( "World Background" ).transform;
		int day = Scene2_InGameManager.dayState;
		// Twelve seconds turn the ring by 30 to 40 degrees but the mountains only by 24 to 32, so
		// the background turns more slowly.
		Game.run( 12f );

		Assert.True( Scene2_InGameManager.ready );
		Assert.InRange( world.localEulerAngles.z, 30f, 40f );
		Assert.InRange( mountains.localEulerAngles.z, 24f, 32f );
		Assert.NotEqual( day, Scene2_InGameManager.dayState );
		Assert.Equal( "Fly", GameObject.Find( "Bird" ).GetComponent<BoneAnimation>().clip );
		Assert.Equal( new Vector3( 683, -466, 0 ), GameObject.Find( "Start_container" ).transform.localPosition );
	}
}

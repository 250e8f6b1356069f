/*
 * Fades a cover over the screen. show fades it in over 0.8 seconds, then calls its handler; hide
 * fades it out and deactivates it. HOME_PRESSED puts Home and share away and sends
 * START_MAIN_PREINIT. It then fades in, runs startMain behind the cover, and fades out 0.3 seconds
 * later.
 */
using UnityEngine;

// The "Anchor UI" container: the fade cover, the Home button and the way back to the title.
public class ContainerUI : MonoBehaviour
{
	public static ContainerUI current;

	public GameObject cover;
	public HomeButton home;

	IAni _tween;

	private UISprite _coverSprite;

	public virtual void Initialize()
	{
		current = this;
		TEvent<BellezaUIEvent>.add (BellezaUIEvent.HOME_PRESSED, startMainPreinit);
		startFirst ();
	}

	public virtual void Destroy()
	{
		TEvent<BellezaUIEvent>.remove (BellezaUIEvent.HOME_PRESSED, startMainPreinit);
	}

	void Awake()
	{
		Initialize ();
	}

	void OnDestroy()
	{
		Destroy ();
	}

	void startFirst()
	{
		// show and hideEnd read this cached sprite, so it must be set before either runs.
		_coverSprite = cover.GetComponent<UISprite>();
		cover.SetActive (false);
	}

	public void show(Listener showEndHandler)
	{
		_coverSprite.alpha = 0f;
		cover.SetActive (true);
		TweenAlpha.Begin (cover, 0.8f, 1f);

		Alarm.start (showEndHandler, 0.8f);
	}

	public void hide(Listener hideEndHandler)
	{
		// When the cover is already inactive, nothing happens and hideEndHandler is not called.
		if (cover.activeSelf) {
			TweenAlpha.Begin (cover, 0.8f, 0f);
			Alarm<Listener>.start ( hideEnd, hideEndHandler, 0.8f);
		}
	}

	void hideEnd(Listener hideEndHandler)
	{
		_coverSprite.alpha = 0f;
		cover.SetActive (false);

		if (hideEndHandler != null) {
			hideEndHandler ();
		}
	}

	public void startMainPreinit()
	{
		var uiGame = GetComponentInChildren<GameUI>();

		ContainerUI.current.home.deactive();
		uiGame.shareButton.hide(0);

		TEvent<GameEvent>.execute (GameEvent.START_MAIN_PREINIT);
		show (startMainInit);
	}

	public void startMainInit()
	{
		(SceneBase.self as Scene2_InGameManager).startMain ();

		System.GC.Collect ();

		Alarm<Listener>.start (hide, null, 0.3f);
	}
}

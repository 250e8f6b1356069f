using UnityEngine;
using System.Collections.Generic;

// The title screen's UI ("Anchor UI/Main UI"): the start, For Parents and More apps buttons.
// It slides away while the Info screen is open; show() brings it back.
public class MainUI : MonoBehaviour
{
	public UIButton startButton;
	public UIButton infoButton;
	public UIButton moreAppButton;

	Scene2_InGameManager _scene;

	IAni _tweenShow;
	IAni _tweenHide;

	public virtual void Initialize()
	{
		_scene = (Scene2_InGameManager)SceneBase.self;

		startButton.onClick.Add(new EventDelegate(_scene.startGameButtonHandler));
		infoButton.onClick.Add(new EventDelegate(infoPressed));
		moreAppButton.onClick.Add(new EventDelegate(moreAppPressed));

		DisplayObjectParameter shown = DisplayObjectParameter.create(new Dictionary<TD, float>{{TD.y, 0}});
		DisplayObjectParameter hidden = DisplayObjectParameter.create(new Dictionary<TD, float>{{TD.y, 800}});

		_tweenShow = XTween.tween(gameObject, shown, hidden, 0.4f, Quint.easeOut);
		_tweenHide = XTween.tween(gameObject, hidden, shown, 0.4f, Quint.easeOut);
	}

	public virtual void Destroy()
	{
	}

	void Awake()
	{
		Initialize();
	}

	void OnDestroy()
	{
		Destroy();
	}

	void infoPressed()
	{
		hide();
		_scene.showInfoButtonHandler();
	}

	void moreAppPressed()
	{
		hide();
		_scene.showInfoForMoreApp();
	}

	void hide()
	{
		_tweenShow.stop();
		_tweenHide.play();
	}

	public void show()
	{
		_tweenHide.stop();
		_tweenShow.play();
	}

	// Stops this UI's tweens and puts it in place before main_end plays.
	public void initializeTween()
	{
		_tweenShow.stop();
		_tweenHide.stop();
		transform.localPosition = new Vector3(transform.localPosition.x, 0);
	}
}

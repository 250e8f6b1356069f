/*
 * Shows the enter button when a FRONT_OF_STORE event brings a store type. It hides the button on
 * LEAVE_STORE or when the UI is disabled. On a press it sends ENTER_STORE with the remembered
 * type.
 */
using UnityEngine;

// The in-game UI ("Anchor UI/Game UI"): the share button, and the enter button shown in front of an open store.
public class GameUI : MonoBehaviour
{
	public static GameUI current;

	public TopButton shareButton;
	public UIButton enterButton;

	StoreType _storeType;

	public virtual void Initialize()
	{
		current = this;

		enterButton.onClick.Add(new EventDelegate(enterStore));
		// The button stays hidden until a store is in front.
		leaveStore();

		TEvent<UIEvent, StoreType>.add(UIEvent.FRONT_OF_STORE, frontOfStore);
		TEvent<UIEvent>.add(UIEvent.LEAVE_STORE, leaveStore);
	}

	public virtual void Destroy()
	{
		TEvent<UIEvent, StoreType>.remove(UIEvent.FRONT_OF_STORE, frontOfStore);
		TEvent<UIEvent>.remove(UIEvent.LEAVE_STORE, leaveStore);
	}

	void Awake()
	{
		Initialize();
	}

	void OnDisable()
	{
		leaveStore();
	}

	void OnDestroy()
	{
		Destroy();
	}

	void frontOfStore(StoreType storeType)
	{
		_storeType = storeType;
		enterButton.gameObject.SetActive(true);
	}

	void leaveStore()
	{
		enterButton.gameObject.SetActive(false);
	}

	void enterStore()
	{
		// Hiding first deactivates the button, so a second press has nothing to click until the
		// next FRONT_OF_STORE.
		leaveStore();
		TEvent<UIEvent, StoreType>.execute(UIEvent.ENTER_STORE, _storeType);
	}
}

/*
 * A numeric key that shows its value and, on click, passes that value to callBack.
 */
using UnityEngine;

public class KeyButton : MonoBehaviour {
	private int _value;
	private UILabel _label;
	public Listener<int> callBack;

	public KeyButton(){
	}
	
	public virtual void Initialize(){
		var button = GetComponent<UIButton>();
		button.onClick.Add(new EventDelegate(buttonPressHandler));
		_label = GetComponentInChildren<UILabel>();
	}
	
	public virtual void Destroy(){
	}

//system
	private void Awake(){
		Initialize();
	}
	
	private void OnEnable(){
	}
	
	private void OnDisable(){
	}
	
	private void OnDestroy(){
		Destroy();
	}

//delegate
	private void buttonPressHandler(){
		// callBack must be set before the first click; KidChecker assigns it to every key in its
		// Initialize.
		callBack(_value);
	}

//-public method
	public void setValue(int value){
		_value = value;
		_label.text = value.ToString();
	}
}

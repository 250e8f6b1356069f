/*
 * Optional add-on inside an Alert that overrides its layout. When enabled, it schedules setSize
 * through Alarm after 0.1 seconds. setSize then finds the parent Alert and copies over each size
 * or position field that is not zero.
 */
using UnityEngine;

public class AlertExpender : MonoBehaviour {

	private Alert _alert;

	public Vector2 backgroundSize = Vector2.zero;
	public Vector3 contentLabelPosition = Vector3.zero;
	public Vector3 closeButtonPosition = Vector3.zero;
	public Vector3 buttonContainerPosition = Vector3.zero;

	public virtual void Initialize(){

	}
	public virtual void Destroy()
	{
	}
	
	public virtual void Enable(){
		Alarm.start (new Listener (setSize), .1f, true);
	}
	
	public virtual void Disable()
	{
		_alert = null;
	}
	
	void Awake(){
		Initialize();
	}
	
	void OnEnable(){
		Enable ();
	}
	
	void OnDisable(){
		Disable();
	}
	
	void OnDestroy(){
		Disable();
	}

	/// <summary>
	/// A field left at zero means the Alert keeps its default, so a position of exactly (0,0,0)
	/// can't be applied. An Alert parent must exist whenever any field is non-zero.
	/// </summary>
	private void setSize(){
		_alert = GetComponentInParent<Alert> ();
		if(backgroundSize != Vector2.zero) _alert.backgroundSize = backgroundSize;
		if(contentLabelPosition != Vector3.zero) _alert.contentLabelPosition = contentLabelPosition;
		if(buttonContainerPosition != Vector3.zero) _alert.buttonContainerPosition = buttonContainerPosition;
		if(closeButtonPosition != Vector3.zero) _alert.closeButtonPosition = closeButtonPosition;
	}
}

/*
 * Base for panels built from pivots named 1_Left, 2_Center and 3_Right, each with a child named
 * Container. Awake runs Initialize, which finds the three containers and gives the left and right
 * anchors the scene UI camera. Subclasses create _tweenShow and _tweenHide; show and hide replay
 * them from the start, or do nothing while they are null.
 */
using UnityEngine;

public class UIContainerBase : MonoBehaviour {
	protected IAni _tweenShow,_tweenHide;
	protected Transform _contLeft;
	protected Transform _contCenter;
	protected Transform _contRight;

	public UIContainerBase(){
	}
	
	public virtual void Initialize(){
		// All three pivots must exist; a missing pivot returns null and the next FindChild call
		// throws.
		Transform leftPivot = transform.FindChild("1_Left");
		_contLeft = leftPivot.FindChild("Container");
		setAnchorCamera(leftPivot);

		Transform centerPivot = transform.FindChild("2_Center");
		_contCenter = centerPivot.FindChild("Container");

		Transform rightPivot = transform.FindChild("3_Right");
		_contRight = rightPivot.FindChild("Container");
		setAnchorCamera(rightPivot);
	}
	
	public virtual void Destroy(){
	}

	public virtual void Enable(){
	}

	public virtual void Disable(){
	}
	
//system
	private void Awake(){
		Initialize();
	}
	
	private void OnEnable(){
		Enable();
	}
	
	private void OnDisable(){
		Disable();
	}
	
	private void OnDestroy(){
		Destroy();
	}
	
	void setAnchorCamera(Transform trans){
		if(trans != null){
			UIAnchor anc = trans.GetComponent<UIAnchor>();
			if(anc != null){
				anc.uiCamera = SceneBase.self.cameraUI;
			}
		}
	}
//function


	public virtual void show(){
		if(_tweenShow != null){
			_tweenShow.gotoAndPlay(0);
		}
	}
	
	public virtual void hide(){
		if(_tweenHide != null){
			_tweenHide.gotoAndPlay(0);
		}
	}
}

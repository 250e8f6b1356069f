using UnityEngine;

/*----------------------------------------------------
* TweenController
* On an object named like a target of the tween data: plays, poses and hands out its states.
*---------------------------------------------------*/
public class TweenController : MonoBehaviour
{
	private string _targetName;
	private IAni _tween;

	// The tween of a state of the object named targetName; null without controller or state.
	public static IAni getTargetTween(string targetName, string state)
	{
		GameObject go = GameObject.Find(targetName);
		TweenController controller = go != null ? go.GetComponent<TweenController>() : null;
		return controller != null ? controller.getTween(state) : null;
	}

	void Awake()
	{
		refreshTarget();
	}

	// Takes the target named like the object now.
	public void refreshTarget()
	{
		_targetName = gameObject.name;
	}

	public bool hasState(string state)
	{
		TweenTarget target = AniReader.of.getTweenTarget(_targetName);
		return target != null && target.hasState(state);
	}

	public IAni getTween(string state)
	{
		return hasState(state) ? AniReader.of.getTweenTarget(_targetName).getTween(state, gameObject) : null;
	}

	public IAni play(string state, Listener onComplete = null, float speed = 1f)
	{
		stop();
		_tween = getTween(state);
		if(_tween == null) return null;
		if(speed != 1f) _tween = XTween.scale(_tween, 1f / speed);
		if(onComplete != null) _tween.onComplete = new StateListener(onComplete);
		_tween.play();
		return _tween;
	}

	public void stop()
	{
		if(_tween != null) _tween.stop();
	}

	public void setDefault(string state)
	{
		if(hasState(state)) TweenMakerUtil.setDisplayParamToGameObject(AniReader.of.getTweenTarget(_targetName).getDefault(state), gameObject);
	}

	// Puts the pose the state ends in.
	public void setEnd(string state)
	{
		IAni ani = getTween(state);
		if(ani != null) ani.gotoAndStop(ani.duration);
	}
}

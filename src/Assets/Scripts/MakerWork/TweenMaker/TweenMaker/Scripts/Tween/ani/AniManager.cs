/*
 * Singleton that plays tweens by named condition. initializeScene refreshes AniReader, then
 * constructCondition reads the scene's XML series resource and builds one parallel tween per state
 * into _dic. Each child tween in a state is delayed by its key time and reports completion through
 * finish. The condition* methods work on clones of those prebuilt tweens, and conditionPlay also
 * records its clone in _playDic so conditionStop can reach it. The target* methods act on one
 * GameObject, either through its TweenController or through a named target tween pointed at
 * another object. The static ready flag is false from initializeSceneParam until initializeScene
 * finishes building.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

public class AniManager{
	
	public static bool ready{
		get{
			return _ready;
		}
	}
	
	public static bool initialized{
		get{
			return _initialized;
		}
	}

	public string condition{
		get{
			return _condition;
		}
		set{
			_condition = value;
		}
	}
	
	/// <summary>
	/// Set true only at the end of initializeScene, after the condition table is built;
	/// initializeSceneParam clears it again.
	/// </summary>
	private static bool _ready;
	private static bool _initialized;
	/// <summary>
	/// Created lazily on first access to of, with no locking.
	/// </summary>
	private static AniManager _instance = null;

	private string _condition;

	/// <summary>
	/// Condition name to prebuilt parallel tween; these templates are only ever cloned, never
	/// played directly. Entries are overwritten by state name but never cleared, so names from an
	/// earlier scene stay until replaced.
	/// </summary>
	private Dictionary<string, IAni> _dic = new Dictionary<string, IAni>();
	/// <summary>
	/// Last clone started by conditionPlay for each condition; a later call for the same name
	/// replaces the entry.
	/// </summary>
	private Dictionary<string, IAni> _playDic = new Dictionary<string, IAni>();
	
	public static AniManager of{
		get{
			if(_instance == null) _instance = new AniManager();
			return _instance;
		}
	}
	
	public void initializeApplication(){
		_initialized = true;
		AppManager.of.initializeAppCheck();
	}
	
	/// <summary>
	/// The condition table is built before ready turns true and before AppManager is notified.
	/// </summary>
	public void initializeScene(){
		AniReader.of.update();
		constructCondition();
		_ready = true;
		AppManager.of.initializeSceneCheck();
	}
	
	public void initializeSceneParam(){
		_ready = false;
	}

	/// <summary>
	/// Constructs the condition.
	/// </summary>
	public void constructCondition(){

		// Loads "XML/[Series]" plus the current scene name; when no such resource exists nothing
		// is built and _dic keeps its previous contents.
		TextAsset ta = Resources.Load<TextAsset>("XML/[Series]" + SystemUtil.currentScene);

		if (ta != null) {

			XDocument doc = XDocument.Parse (ta.text);

			//状態変化に関わるtweenTargetをすべて含む
			IEnumerable<XElement> stateElements  = doc.Element("states").Elements();
			
			//状態のループ
			string conditionName;
			string targetName;
			IAni ani;
			
			// Each state element must carry a name attribute and a keys child, and each key a
			// target and time attribute, or the .Value and Elements calls throw.
			foreach(XElement stateData in stateElements){
				conditionName = stateData.Attribute("name").Value;
				
				List<IAni> tweens = new List<IAni>();
				
				//状態に関わるtweenTargetのループ
				IEnumerable<XElement> keyEle  = stateData.Element("keys").Elements();
				foreach(XElement keyData in keyEle){
					targetName = keyData.Attribute("target").Value;
					
					if(targetName != null){
						ani = TweenController.getTargetTween(targetName, conditionName);
						
						if(ani != null){
							// The listener is attached before the tween is wrapped in a delay, so
							// finish receives this target and condition when that child ends.
							ani.onComplete = new StateListener<string, string>(finish, targetName, conditionName);

							// Time is parsed with the invariant culture, so "0.5" reads as 0.5 on
							// any device locale; that key's tween then starts 0.5 after the group
							// begins.
							ani = XTween.delay(ani, float.Parse(keyData.Attribute("time").Value, System.Globalization.CultureInfo.InvariantCulture), 0);
							tweens.Add(ani);
						}
					}
				}
				
				// A state whose targets all resolve to null gets no entry, so conditionPlay and
				// the other lookups return null for it.
				if(tweens.Count > 0){
					ani = XTween.parallelTweens(tweens);
					_dic[conditionName] = ani;
				}
			}
		}
	}

	/// <summary>
	/// Targetに指定したconditionNameのデフォルト状態を適用する（再生はしない）.
	/// </summary>
	public IAni targetApply(string gameObjectName, string conditionName = "default", bool defaultSet = true, bool play = false){
		GameObject applyGameObject = GameObject.Find(gameObjectName);
		return targetApply(applyGameObject, conditionName, defaultSet, play);
	}
	
	/// <summary>
	/// Throws when gameObject is null but returns null quietly when it has no TweenController. The
	/// default state is applied before play or getTween, so the object starts from that condition's
	/// initial values.
	/// </summary>
	public IAni targetApply(GameObject gameObject, string conditionName = "default", bool defaultSet = true, bool play = false){
		IAni ani = null;
		
		if(gameObject != null){
			
			TweenController controller;
			if((controller = gameObject.GetComponent<TweenController>()) != null){
				
				if(defaultSet){
					controller.setDefault(conditionName);
				}
				
				if(play){
					
					ani = controller.play(conditionName);
					
				}else{
					ani = controller.getTween(conditionName);
				}
			}
			
		}else{
			throw new System.NullReferenceException("Target is null");
		}
		
		return ani;
	}



	/// <summary>
	/// Works on a clone so the registered target tween is left unchanged; the clone's lookup holds
	/// only the one mapping from tweenTargetName to applyGameObject. Throws when the target or
	/// state name is unknown.
	/// </summary>
	public IAni targetApplyOther(GameObject applyGameObject, string tweenTargetName, string conditionName = "default", bool defaultSet = true, bool play = false){
		
		IAni ani = TweenController.getTargetTween(tweenTargetName, conditionName);
		if(ani == null){
			throw new System.NullReferenceException("target '" + tweenTargetName + "' is Not Exist or stateName '" + conditionName + "' is Not Exist");
		}
		ani = ani.clone();

		ani.findDic = new Dictionary<string, GameObject>{{ tweenTargetName, applyGameObject }};

		if(defaultSet){
			TweenMakerUtil.setDisplayParamToGameObject(AniReader.of.getTweenTarget(tweenTargetName).getDefault(conditionName), applyGameObject);
		}
		
		if(play) ani.play();
		
		return ani;
	}


	public void targetPutDefault(string gameObjectName, string conditionName = "default"){
		GameObject applyGameObject = GameObject.Find(gameObjectName);
		
		if(applyGameObject != null){
			
			TweenController controller;
			if((controller = applyGameObject.GetComponent<TweenController>()) != null){
				controller.setDefault(conditionName);
			}
			
		}else{
			throw new System.NullReferenceException("Not Exist target '" + gameObjectName + "'");
		}
	}
	
	public void targetPutDefault(GameObject applyGameObject, string tweenTargetName, string conditionName = "default"){
		
		TweenMakerUtil.setDisplayParamToGameObject(AniReader.of.getTweenTarget(tweenTargetName).getDefault(conditionName), applyGameObject);
	}
	
	public void targetPutEnd(string tweenTargetName, string conditionName = "default"){
		GameObject applyGameObject = GameObject.Find(tweenTargetName);
		
		if(applyGameObject != null){
			
			TweenController controller;
			if((controller = applyGameObject.GetComponent<TweenController>()) != null){
				controller.setEnd(conditionName);
			}
			
		}else{
			throw new System.NullReferenceException("Not Exist target '" + tweenTargetName + "'");
		}
	}
	
	/// <summary>
	/// Requires the target tween to be an ObjectTween, and retargets that tween itself, not a
	/// clone. The default values are applied first, then the tween jumps to its duration so the
	/// object shows the final state.
	/// </summary>
	public void targetPutEnd(GameObject applyGameObject, string tweenTargetName, string conditionName = "default"){

		IAni ani = TweenController.getTargetTween(tweenTargetName, conditionName);
		if(ani == null){
			throw new System.NullReferenceException("target '" + tweenTargetName + "' is Not Exist or stateName '" + conditionName + "' is Not Exist");
		}
		
		( (ObjectTween)ani).updater.target = applyGameObject;
		TweenMakerUtil.setDisplayParamToGameObject(AniReader.of.getTweenTarget(tweenTargetName).getDefault(conditionName), applyGameObject);
		ani.gotoAndStop(ani.duration);
	}
	
	//---------------------------------------------------------
	
	public IAni conditionGetTween(string conditionName, GameObject findGameObject = null){
		IAni ani = null;
		
		if(_dic.ContainsKey(conditionName)){
			ani = _dic[conditionName].clone();
			
			if(findGameObject != null){
				Dictionary<string, GameObject> childDic = DisplayUtil.getChildDictionary(findGameObject);
				ani.findDic = childDic;
			}
		}
		
		return ani;
	}

	/// <summary>
	/// Steps run in this order: clone, attach the optional finish listener, record it in _playDic,
	/// reset every target of the state to its default, set the lookup, then start. A clone
	/// reporting isPlaying is restarted from time 0 instead of played.
	/// </summary>
	public IAni conditionPlay(string conditionName, GameObject findGameObject = null, bool defaultSet = true, Listener finish = null){
		IAni ani = null;
		
		if(_dic.ContainsKey(conditionName)){
			ani = _dic[conditionName].clone();
			if(finish != null) ani.onComplete = new StateListener(finish);
			_playDic[conditionName] = ani;
			
			if(defaultSet){
				conditionPutDefault(conditionName);
			}
			
			if(findGameObject != null){
				Dictionary<string, GameObject> childDic = DisplayUtil.getChildDictionary(findGameObject);
				ani.findDic = childDic;
			}

			if (ani.isPlaying) {

				ani.gotoAndPlay(0);

			} else {

				ani.play();
			}
		}
		
		return ani;
	}
	
	/// <summary>
	/// The clone is not stored in _playDic, so conditionStop cannot reach it; the same holds for
	/// conditionGotoAndStop.
	/// </summary>
	public IAni conditionGotoAndPlay(string conditionName, float time){
		IAni ani = null;
		
		if(_dic.ContainsKey(conditionName)){
			ani = _dic[conditionName].clone();
			ani.gotoAndPlay(time);
		}
		
		return ani;
	}

	/// <summary>
	/// Only the clone last recorded by conditionPlay is stopped; returns null when conditionPlay
	/// never ran for the name.
	/// </summary>
	public IAni conditionStop(string conditionName, float time){
		IAni ani = null;
		
		if(_playDic.ContainsKey(conditionName)){
			ani = _playDic[conditionName];
			ani.stop();
		}
		
		return ani;		
	}
	
	public IAni conditionGotoAndStop(string conditionName, float time){
		IAni ani = null;
		
		if(_dic.ContainsKey(conditionName)){
			ani = _dic[conditionName].clone();
			ani.gotoAndStop(time);
		}
		
		return ani;
	}
	
	/// <summary>
	/// Targets come from AniReader's list for the state and are located with GameObject.Find, so
	/// inactive or missing objects and objects without a TweenController are skipped.
	/// </summary>
	public void conditionPutDefault(string conditionName){
		
		List<string> targetsByState = AniReader.of.getTargetsByStateName(conditionName);
		
		foreach(string targetName in targetsByState){
			GameObject applyGameObject = GameObject.Find(targetName);
			
			if(applyGameObject != null){
				
				TweenController controller = applyGameObject.GetComponent<TweenController>();
				if(controller != null){
					controller.setDefault(conditionName);
				}
			}
		}
	}

	public void conditionPutEnd(string conditionName){
		
		List<string> targetsByState = AniReader.of.getTargetsByStateName(conditionName);
		
		foreach(string targetName in targetsByState){
			GameObject applyGameObject = GameObject.Find(targetName);
			
			if(applyGameObject != null){
				
				TweenController controller = applyGameObject.GetComponent<TweenController>();
				if(controller != null){
					controller.setEnd(conditionName);
				}
			}
		}
	}
	
	/// <summary>
	/// Forwards the completion of one target tween as BellezaAniEvent.COMPLETE on the two-string
	/// TEvent channel.
	/// </summary>
	private void finish(string tweenTargetName, string conditionName){
		TEvent<BellezaAniEvent, string, string>.execute(BellezaAniEvent.COMPLETE, tweenTargetName, conditionName);
	}
}

/*
 * Passes a push project id to the Java application's initializeGCM call, which needs
 * AndroidManager.initialize to have set the application object.
 */
using UnityEngine;

public class PushAndroid : SingleObject <PushAndroid>, IPush
{

	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void initialize(string projectID) {
		SingleObject<AndroidManager>.of.application.Call("initializeGCM", projectID);	
	}
}

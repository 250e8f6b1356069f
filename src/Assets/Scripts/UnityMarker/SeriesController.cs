/*
 * Plain data holders. PropertyData pairs a value with its type. TouchData keeps a touch's screen
 * position and delta and converts them into a hit object or a world point through a chosen camera.
 * SeriesData maps key names to floats for one condition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropertyData{
	
	public Type type;
	public object value;
}

/// <summary>
/// タッチ情報.
/// </summary>
public class TouchData{
	
	public int fingerID;
	public float x; //!< screenPos
	public float y;
	public float deltaX;
	public float deltaY;
	
	public Touch touch;
	
	/// <summary>
	/// タッチした場所の下のGameObjectを取得.
	/// </summary>
	public GameObject getTarget(int cameraIndex = 0){
		GameObject target = null;
		RaycastHit hit;
		// Throws when cameraIndex is outside Camera.allCameras.
		Camera cam = Camera.allCameras[cameraIndex];
		Ray ray = cam.ScreenPointToRay(new Vector3(x, y));
		// The factor 10 only scales the direction; with no distance argument the ray is unbounded.
		if (Physics.Raycast(ray.origin, ray.direction * 10, out hit)){
			target = hit.collider.gameObject;
		}
		return target;
	}
	
	/// <summary>
	/// タッチした場所のワールド座標を取得.
	/// </summary>
	public Vector3 getWorldPoint(int cameraIndex = 0){
		Camera cam = Camera.allCameras[cameraIndex];
		// Depth is minus the camera's z, so for a camera facing +z at z = -10 the depth is 10 and
		// the point lies on the z = 0 plane.
		return cam.ScreenToWorldPoint(new Vector3(x, y, -cam.transform.position.z));
	}
}

public class SeriesData{
public string conditionName;

public Dictionary<string, float> keyDic;
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisplayUtil{
	// "Name(Clone)" -> "Name"
	public static void setNameDefault(GameObject go){
		// Every "(Clone)" is removed, including the repeats left when a clone is cloned.
		go.name = go.name.Replace("(Clone)", string.Empty);
	}

	// under parent, at its origin, unrotated, at scale 1
	public static void setDefaultTransform(GameObject go, Transform parent){
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}

	public static GameObject getResourceWidtDefault(string path, Transform parent){
		GameObject go = Object.Instantiate(Resources.Load(path)) as GameObject;
		setNameDefault(go);
		setDefaultTransform(go, parent);
		return go;
	}

	// name -> the object and its children (the first one of a name)
	public static Dictionary<string, GameObject> getChildDictionary(GameObject go){
		Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>();
		addChildren(go.transform, dic);
		return dic;
	}

	static void addChildren(Transform trans, Dictionary<string, GameObject> dic){
		// The first name wins, in depth-first order: the object itself, then each child in order.
		if(!dic.ContainsKey(trans.name)) dic[trans.name] = trans.gameObject;
		for(int i = 0; i < trans.childCount; i++) addChildren(trans.GetChild(i), dic);
	}

	public static Color getTrueColor(int r, int g, int b, int a){
		// Channels of 0–255 become 0–1, so (255, 128, 0, 255) gives (1, 0.502, 0, 1).
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// The screen with the watermark on it, as a sprite object and PNG bytes: read once the frame with the watermark is drawn.
	public static IEnumerator captureScreenShotForShare(Listener<GameObject, byte[]> complete, GameObject watermark){
		if(watermark != null) watermark.SetActive(true);
		// The watermark must be drawn before ReadPixels, which reads the whole screen.
		yield return new WaitForEndOfFrame();
		Texture2D texture = new Texture2D(Screen.width, Screen.height);
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();
		// The watermark is hidden again once the pixels are read.
		if(watermark != null) watermark.SetActive(false);

		GameObject image = new GameObject("ScreenShot");
		SpriteRenderer renderer = image.AddComponent<SpriteRenderer>();
		renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		// The caller gets the new object and the PNG bytes.
		complete(image, texture.EncodeToPNG());
	}
}

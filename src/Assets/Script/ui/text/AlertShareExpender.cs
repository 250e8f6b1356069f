/*
 * Share dialog backed by one static SNSShareData. setShareData fills it, and Enable reparents the
 * image into imageContainer. A frame later the message and url appear in the label as a dimmed
 * hint. Disable saves the typed text back as the message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlertShareExpender : AlertExpender {
	public UIInput input;
	public ControlLocale label;
	public Transform imageContainer;

	private static SNSShareData _data = new SNSShareData();

	public static SNSShareData getShareData() {
		return _data;
	}

	public static void setShareData(GameObject image, string message, string url) {
		// Cleared first so that no field from an earlier share survives.
		_data.empty();
		_data.image = image;
		_data.message = message;
		_data.url = url;
	}

	public override void Enable() {
		base.Enable();

		input.value = string.Empty;

		// add image
		_data.image.transform.parent = imageContainer;
		_data.image.transform.localPosition = Vector3.zero;
		SpriteRenderer sr = _data.image.GetComponent<SpriteRenderer>();
		Debug.Log(sr.sprite.texture.height);
		_data.image.transform.localScale = new Vector3(0.1875f, 0.1875f);

		StartCoroutine("coroutineSetLabelAlpha");
	}

	public override void Disable() {
		base.Disable();

		_data.message = input.value;
	}

	IEnumerator coroutineSetLabelAlpha() {
		yield return null;
		label.newText(_data.message + "\n[c][0077c0]" + _data.url + "[-][/c]");
		UILabel l = label.GetComponent<UILabel>();
		Color c = l.color;
		c.a = 0.7058824f;
		l.color = c;
	}
	
	public void inputStart() {
		// Hides the hint once the input holds text, and restores it when the input is empty.
		if (input.value.Length > 0) {
			label.newText(string.Empty);
		}
		else {
			label.newText(_data.message + "\n[c][0077c0]" + _data.url + "[-][/c]");
		}
	}
}

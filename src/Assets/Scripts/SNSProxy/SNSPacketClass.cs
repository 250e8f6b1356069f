/*
 * Holds one share request (image object, its PNG bytes, text, link, kid-check flag, result
 * callback); empty destroys the image and drops the link, bytes and callback.
 */
using System;
using UnityEngine;

public class SNSShareData
{
	public GameObject image;
	public byte[] imageByte;
	public string message;
	public string url;
	public bool needKidCheck;
	public Listener<Result> resultCallback;

	public SNSShareData ()
	{

	}

	//for GC
	public void empty()
	{
		if(image != null)
		{
			GameObject.Destroy(image);
		}
		url = null;
		imageByte = null;
		resultCallback = null;
	}
}

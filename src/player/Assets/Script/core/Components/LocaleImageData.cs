/*
 * Tracks one locale image: its scene, resource path, instance and loaded flag.
 */
using UnityEngine;

public class LocaleImageData
{
	public bool loaded;
	public string sceneName;
	public string resourcePath;
	public GameObject imageGameObject;
	
	public LocaleImageData (){}
}

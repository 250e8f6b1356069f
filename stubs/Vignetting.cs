// Stand-in for the Vignetting image effect (Unity's standard assets): a plain holder of its fields.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
	public float intensity;
	public float blur;
	public float blurSpread;
}

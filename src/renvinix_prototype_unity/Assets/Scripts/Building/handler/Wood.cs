/*
 * On tap, plays the building's scale animation and starts a falling-leaves effect placed above the
 * body's Wood child; releasing the tap does nothing.
 */
using UnityEngine;

public class Wood : Building 
{
	public Wood(){}

	public override void tapBegin()
	{
		aniScale();

		GameObject leaf = ResourcePool.of.getResource( "Effect/FallingLeaves" );
		leaf.transform.parent = _body.FindChild("Wood");
		leaf.transform.localPosition = new Vector3(0,50,-10);
		leaf.transform.localEulerAngles = new Vector3(-90,0);
		leaf.transform.localScale = Vector3.one;

		leaf.GetComponent<EffectBase>().start();
	}

	public override void tapEnd()
    {}

}

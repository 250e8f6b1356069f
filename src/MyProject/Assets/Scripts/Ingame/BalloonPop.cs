/*
 * Returns its own GameObject to ResourcePool when end is called.
 */
using UnityEngine;

public class BalloonPop : MonoBehaviour
{
	public BalloonPop()
	{
	}

	void Awake()
	{
	}

	void OnDestroy()
	{
	}

	public void end ()
	{
		ResourcePool.of.returnResource (gameObject);
	}
}

using UnityEngine;

// One place on a ring of World or WorldBackground: the building made for it and its angle.
public class BuildInfo
{
	// The ring's radius, world_radius of World and WorldBackground.
	public const float radius = 2000f;
	
	public bool isDummy;
	// Index in the list the building came from (buildList, buildDummyList or backgroundList).
	public int index;
	// The building's centre on the ring, counter-clockwise from the top.
	public float degree;
	public GameObject building;
	// Scale given to a background item (Mountain).
	public Vector3 scale = Vector3.one;
	
	// Stands the building on the ring at its degree, upright to the ring.
	public void setPosition()
	{
		building.transform.localPosition = MathSupporter.getDegreePositionVec3(radius, degree);
		building.transform.localEulerAngles = new Vector3(0, 0, degree);
	}
	
	// In view: active and started (idle animation, clerk). Called on every step.
	public void show()
	{
		if (!building.activeSelf)
		{
			building.SetActive(true);
		}
		building.GetComponent<Building>().start();
	}
	
	// Out of view: ended (clerk back to the pool) and inactive. Called on every step.
	public void hide()
	{
		if (building.activeSelf)
		{
			building.GetComponent<Building>().end();
			building.SetActive(false);
		}
	}
}

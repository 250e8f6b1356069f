using UnityEngine;

// The pet's leash, on "Chains Holder" with its LineRenderer: while enabled (Pet.showStrap), the line
// runs from "Strap Hand" (in the player's hand) to "Strap Pet" (on the pet's collar).
public class UseLineRenderer : MonoBehaviour
{
	LineRenderer _line;
	GameObject _strapHand;
	GameObject _strapPet;
	
	void OnEnable()
	{
		_line = GetComponent<LineRenderer>();
		_strapHand = GameObject.Find("Strap Hand");
		_strapPet = GameObject.Find("Strap Pet");
	}
	
	void Update()
	{
		if(_strapHand != null && _strapPet != null)
		{
			_line.SetPosition(0, _strapHand.transform.position);
			_line.SetPosition(1, _strapPet.transform.position);
		}
	}
}

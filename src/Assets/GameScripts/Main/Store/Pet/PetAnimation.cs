/*
 * Enums for pet animation states and the four pet kinds.
 */
using UnityEngine;

public enum PetAnimationType
{
	Idle,
	Walk,
    Walk_Out,
	Stand_By_Start,
	Stand_By,
	Store,
	Vehicle_Stand
}

public enum PetType
{
	Poodle,
	Schnauzer,
	Duck,
	Dachshund,
}

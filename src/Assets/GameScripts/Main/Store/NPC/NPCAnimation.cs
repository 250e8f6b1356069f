/*
 * Enums for NPC animation states (Idle, Sell) and NPC kinds.
 */
using UnityEngine;

public enum NPCAnimationType
{
	Idle,
	Sell,
}

public enum NPCType
{
	Bicycle,
	Skateboard,
}

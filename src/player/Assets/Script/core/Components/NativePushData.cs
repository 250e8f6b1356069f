/*
 * Native data payload that carries a single project identifier string.
 */
using UnityEngine;

public class NativePushData : NativeBaseData
{
	public string projectId;

	public NativePushData (){}
}

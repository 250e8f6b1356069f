/*
 * Empty base type that native data payloads such as NativePushData extend.
 */
using UnityEngine;

public class NativeBaseData
{
	public NativeBaseData (){}
}

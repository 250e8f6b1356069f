/*
 * Holds an exception's type name and message as two plain strings.
 */
using UnityEngine;

public class ExceptionData
{
	public string type;
	public string message;

	public ExceptionData (){}
}

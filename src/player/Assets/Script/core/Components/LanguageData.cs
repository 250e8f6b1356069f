/*
 * Pairs a language identifier with a URL that defaults to empty.
 */
using UnityEngine;

public class LanguageData
{
	public string language;
	public string url = string.Empty;

	public LanguageData (){}
}

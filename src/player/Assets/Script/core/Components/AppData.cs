/*
 * Plain holder for application settings and usage counters. languages builds a fresh list of
 * languageDic's keys, or returns null when no dictionary is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppData
{
	public float tapThreshold = 0.2f;

	public string appName;
	public float width;
	public float height;
	public bool horizontal;
	public bool sliceBoth;
	
	public bool languageUseDebug;
	
	public string languageDebug;
	public string languageDefault;
	public Dictionary<string, LanguageData> languageDic;
	
	public List<string> languages
	{
		get
		{
			if ( languageDic != null )
			{
				List<string> strs = new List<string>();
				foreach ( string each in languageDic.Keys )
				{
					strs.Add(each);
				}
				return strs;
			}
			return null;
		}
	}
	
	public int loginCount;
	public int playCount;
	public DateTime installDate;
	public bool rated;
	
	public AppData (){}
}

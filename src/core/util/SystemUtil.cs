using UnityEngine;
using System.Globalization;

public class SystemUtil{
	public static string currentScene{
		get{ return Application.loadedLevelName; }
	}

	public static void openURL(string url){
		Application.OpenURL(url);
	}

	// "ko" or "ko_KR" -> "Korean", as the language names of the app description.
	public static string getLanguageCodeToLanguage(string code){
		if(string.IsNullOrEmpty(code)) return null;
		try{
			// Only the part before '_' or '-' names the language. An unknown code comes back
			// unchanged.
			return CultureInfo.GetCultureInfo(code.Split('_', '-')[0]).EnglishName;
		}catch(CultureNotFoundException){
			return code;
		}
	}
}

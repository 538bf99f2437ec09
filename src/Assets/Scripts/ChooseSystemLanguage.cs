using UnityEngine;

public class ChooseSystemLanguage : MonoBehaviour {

	/// <summary>
	/// Runs in Awake so Localization.language is set before Start methods of objects loaded with it
	/// read it.
	/// </summary>
	void Awake(){

		SetLanguage ();
	}

	void SetLanguage(){
		
		if(PlayerPrefs.GetInt("SetLanguageOnce", 0) == 0){ //The first time set the language according to the language of the system
								
			SystemLanguage language = Application.systemLanguage;
			
			switch(language){
				
			case SystemLanguage.Chinese:
				
				Localization.language = "简体中文";
				
				PlayerPrefs.SetInt("SetLanguageOnce",1);

				break;
				
			// Any non-Chinese system language falls back to English. Either way the flag stops
			// later launches from overriding the choice.
			default:
				
				Localization.language = "English";
				
				PlayerPrefs.SetInt("SetLanguageOnce",1);
				
				break;
			}
		}
	}
}

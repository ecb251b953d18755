/*
 * Persistent singleton that maps the device language to a two-letter code, loads
 * Resources/Language/<code> as JSON into a key-to-value dictionary, and answers lookups. The first
 * instance sets the static instance and loads its text in Awake; later copies destroy their own
 * GameObject. LocalizedText reads through instance, so lookups work only after LoadLocalizedText
 * has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour 
{
	public static LocalizationManager instance;
	public static SystemLanguage sysLang;
	private Dictionary<string, string> localizedText;
	private bool isReady = false;
	private string missingTextString = string.Empty;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			sysLang = Application.systemLanguage;
			LoadLocalizedText ();
		} else if(instance != this){
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject); 
	}
			
	public void LoadLocalizedText()
	{
		// In debug builds the public static sysLang is left as is, so a value assigned to it
		// before this call picks the file; other builds always re-read the device language.
		if (!Debug.isDebugBuild) 
		{
			sysLang = Application.systemLanguage;
		}

		string lang;
		switch (sysLang) {
		case SystemLanguage.Japanese:
			lang = "ja";
			break;
		case SystemLanguage.Korean:
			lang = "ko";
			break;
		case SystemLanguage.German:
			lang = "de";
			break;
		case SystemLanguage.Spanish:
			lang = "es";
			break;
		case SystemLanguage.French:
			lang = "fr";
			break;
		case SystemLanguage.Italian:
			lang = "it";
			break;
		case SystemLanguage.Portuguese:
			lang = "pt";
			break;
		case SystemLanguage.Russian:
			lang = "ru";
			break;
		case SystemLanguage.ChineseSimplified:
			lang = "cn";
			break;
		case SystemLanguage.ChineseTraditional:
			lang = "tw";
			break;
		// Any language not listed falls back to en.
		default:
			lang = "en";
			break;
		}

		localizedText = new Dictionary<string, string> ();
		TextAsset languageTextAsset = Resources.Load ("Language/" + lang) as TextAsset;
		if (languageTextAsset != null) {
			LocalizationData loadedData = JsonUtility.FromJson<LocalizationData> (languageTextAsset.text);
			for (int i = 0; i < loadedData.items.Length; i++) {
				// Dictionary.Add throws on a duplicate key, which stops loading the remaining
				// items and leaves isReady unset.
				localizedText.Add (loadedData.items [i].key, loadedData.items [i].value);
			}
		} else {
			Debug.LogError ("Cannot find file!");
		}
		isReady = true;
	}
		
	public string GetLocalizedValue(string key)
	{
		// Returns null for an unknown key, and LocalizedText then leaves its text unchanged.
		string result = null;
		if (localizedText.ContainsKey (key)) {
			result = localizedText [key];
		} 
		return result;
	}
		
	public bool GetIsReady()
	{
		return isReady;
	}
}

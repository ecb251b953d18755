/*
 * At Start, fills the Text or TextMeshProUGUI on the same GameObject with the localized string for
 * key, creating a LocalizationManager first if none exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LocalizedText : MonoBehaviour 
{
	public string key;
	public bool toUpperCase = false;
	public bool disableWordWrapping = false;

	void Start () 
	{
		setLocalizedText ();
	}
		
	public void setLocalizedText()
	{
		LocalizationManager locManager = LocalizationManager.instance;
		if (locManager == null) {
			// AddComponent on an active object runs Awake at once, so instance is set and the text
			// is loaded before the lookup below.
			GameObject obj = new GameObject ();
			obj.AddComponent<LocalizationManager> ();
		}
		string value = LocalizationManager.instance.GetLocalizedValue (key);
		if(value != null) {	
			if (toUpperCase) {
				value = value.ToUpper ();
			}
			if (disableWordWrapping) {
				// Non-breaking spaces stop line breaks between words.
				value = value.Replace (' ', '\u00A0');
			}
			Text text = GetComponent<Text> ();
			if (text) 
			{
				text.text = value;
			} 
			else 
			{
				TextMeshProUGUI textPro = GetComponent<TextMeshProUGUI>();
				if (textPro) {
					textPro.text = value;
				}
			}
		}
	}
}

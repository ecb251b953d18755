/*
 * In debug builds, lets a dropdown switch the game language at runtime by reloading localized
 * strings and refreshing every LocalizedText in the scene; in other builds the object destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class DebugLanguage : MonoBehaviour
{
	private void Awake()
	{
		if (!Debug.isDebugBuild)
		{
			Destroy(gameObject);
		}
		else
		{
			DropDownList dropdown = GetComponent<DropDownList>();
			dropdown.OnSelectionChanged += delegate(int value)
			{
				DropDownListItem dropDownListItem = dropdown.Items[value];
				LocalizedText[] localizedTexts = FindObjectsOfType<LocalizedText>();
				if (LocalizationManager.instance == null)
				{
					GameObject obj = new GameObject();
					obj.AddComponent<LocalizationManager>();
				}
				// The item's ID must exactly match a SystemLanguage name, such as "French", or
				// Enum.Parse throws.
				LocalizationManager.sysLang = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), dropDownListItem.ID);
				LocalizationManager.instance.LoadLocalizedText();
				foreach (LocalizedText localizedText in localizedTexts)
				{
					localizedText.setLocalizedText();
				}
			};
		}
	}
}

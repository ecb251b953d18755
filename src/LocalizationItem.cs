/*
 * One translated string, stored under the key that LocalizedText looks up.
 */
using System;

[Serializable]
public class LocalizationItem
{
	public string key;
	public string value;
}

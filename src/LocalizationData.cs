/*
 * Root of a language JSON file: an array of key/value items read with JsonUtility.
 */
using System;

[Serializable]
public class LocalizationData
{
	public LocalizationItem[] items;
}

/*
 * Persists level progress and settings as binary-serialized files under the persistent data path,
 * each with a static in-memory cache. The load methods read a file once, fall back to an empty
 * dictionary when it is missing or unreadable, and return the cached object afterwards. The save
 * methods replace the cache and overwrite the file; the setting helpers load, change and save the
 * whole settings dictionary. deleteSavedData clears both caches so the next load reads disk again.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class PlayerData {
  /// <summary>
  /// Older settings format, kept serializable so loadSettings can still read files written with it.
  /// </summary>
  [System.Serializable]
  public struct Settings {
    public bool music;
    public bool sounds;
    public float lastAddShowTimeOffset;

    public Settings(bool music = true, bool sounds = true) {
      this.music = music;
      this.sounds = sounds;
      this.lastAddShowTimeOffset = 0;
    }
  }

  public const string SETTING_SOUNDS_MUTED = "soundsMuted";
  public const string SETTING_LAST_ADD_OFFSET = "lastAddShowTimeOffset";
  public const string SETTING_APP_RATED = "appRated";

  /// <summary>
  /// Typed as object because they first hold whatever deserialization returned, before the load
  /// methods cast or replace it.
  /// </summary>
  private static object levelData;
  private static object settingsData;

  public static SerializableDictionary<sbyte, SerializableDictionary<string, object>> loadLevelData() {
    if ( levelData != null) {
      return (SerializableDictionary<sbyte, SerializableDictionary<string, object>>) levelData;
    }
    levelData = loadFile("data.dat");

    if (levelData != null) {
      // A file holding another type makes the cast throw; the data is then replaced by an empty
      // dictionary, cached but not written until saveLevelData.
      try {
        return (SerializableDictionary<sbyte, SerializableDictionary<string, object>>) levelData;
      } catch (System.InvalidCastException) {
      }
    }
    levelData = new SerializableDictionary<sbyte, SerializableDictionary<string, object>>();

    return (SerializableDictionary<sbyte, SerializableDictionary<string, object>>) levelData;
  }

  public static void saveLevelData(SerializableDictionary<sbyte, SerializableDictionary<string, object>> data) {
    levelData = data;
    saveFile(data, "data.dat");
  }

  public static SerializableDictionary<string, object> loadSettings() {
    if (settingsData != null) {
      return (SerializableDictionary<string, object>) settingsData;
    }
    settingsData = loadFile("settings.dat");

    if (settingsData != null) {
      // Converts the older struct, keeping only values that differ from the defaults: sounds false
      // becomes soundsMuted true, a positive offset is kept, and music is dropped.
      if (settingsData is Settings) {
        Settings settings = (Settings) settingsData; //backwards compatible with the old settings format
        SerializableDictionary<string, object> transformedSettings = new SerializableDictionary<string, object>();
        if (!settings.sounds) {
          transformedSettings[SETTING_SOUNDS_MUTED] = true;
        }
        if (settings.lastAddShowTimeOffset > 0) {
          transformedSettings[SETTING_LAST_ADD_OFFSET] = settings.lastAddShowTimeOffset;
        }
        settingsData = transformedSettings;
      }
      return (SerializableDictionary<string, object>) settingsData;
    }
    settingsData = new SerializableDictionary<string, object>();

    return (SerializableDictionary<string, object>) settingsData;
  }

  /// <summary>
  /// Exceptions from loading, casting or writing are logged, not thrown.
  /// </summary>
  public static void setSetting(string settingName, object value) {
    try {
      SerializableDictionary<string, object> settings = loadSettings();
      settings[settingName] = value;
      saveSettings(settings);
    } catch (System.Exception e) {
      Debug.LogError(e);
    }
  }

  /// <summary>
  /// The KeyNotFoundException branch returns defSetting without logging; any other failure, such as
  /// a stored value that isn't a bool, is logged before returning defSetting.
  /// </summary>
  public static bool getBooleanSetting(string settingName, bool defSetting = false) {
    try {
      SerializableDictionary<string, object> settings = loadSettings();
      return (bool) settings[settingName];
    } catch (KeyNotFoundException) {
      return defSetting;
    } catch (System.Exception e) {
      Debug.LogError("Setting '" + settingName + "' couldn't be loaded.\n" + e);
      return defSetting;
    }
  }

  public static void saveSettings(SerializableDictionary<string, object> settings) { 
    settingsData = settings;
    saveFile(settings, "settings.dat");
  }

  private static object loadFile(string  fileName) {
    // A missing file, a deserialized null and an unreadable file all return null, which callers
    // treat as no saved data.
    if (File.Exists(Application.persistentDataPath + '/' + fileName)) {
      BinaryFormatter bf = new BinaryFormatter();
      object data;
      using (FileStream file = File.Open(Application.persistentDataPath + '/' + fileName, FileMode.Open)) {
        try {
          data = bf.Deserialize(file);
        } catch (System.Runtime.Serialization.SerializationException) {
          return null; // read as no file, so the next save replaces it
        }
      }
      if (data != null) {
        return data;
      }
    }
    return null;
  }

  private static void saveFile(object data, string fileName) {
    BinaryFormatter bf = new BinaryFormatter();
    // File.Create truncates an existing file, so each save replaces the whole file.
    FileStream file = File.Create(Application.persistentDataPath + '/' + fileName);

    bf.Serialize(file, data);
    file.Close();
  }

  public static void deleteSavedData() {
    // Clearing the caches first makes the next load go to disk, where the deleted files yield
    // fresh empty dictionaries; File.Delete does nothing for an absent file.
    settingsData = null;
    levelData = null;
    File.Delete(Application.persistentDataPath + "/data.dat");
    File.Delete(Application.persistentDataPath + "/settings.dat");
  }
}

using UnityEngine;

public static class Settings {
    /// <summary>
    /// Sound on or off for the whole game, remembered as the soundsMuted setting.
    /// </summary>
    public static void toggleSounds(bool soundsOn) {
        AudioListener.volume = soundsOn ? 1 : 0;
        PlayerData.setSetting(PlayerData.SETTING_SOUNDS_MUTED, !soundsOn);
    }
}

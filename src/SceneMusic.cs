/*
 * Starts the scene's music through one shared DoubleAudioSource. When sounds are muted it switches
 * sounds off and plays nothing; otherwise it finds or creates the music object, picks the override
 * clip or the current section's music, and crossfades to it.
 */
using UnityEngine;

public class SceneMusic : MonoBehaviour {
  public AudioClip overrideSectionMusic;
  private AudioClip musicTrack;
  private static DoubleAudioSource doubleAudioSource;
  public float volume = 0.7f;

  void Start () {
    bool soundsMuted = PlayerData.getBooleanSetting(PlayerData.SETTING_SOUNDS_MUTED);
    if (soundsMuted) {
      Settings.toggleSounds(false);
      return;
    }

    // The static reference outlives the scene; Unity's null check also fails for a destroyed
    // object, so it is looked up or recreated then.
    if (!doubleAudioSource) {
      doubleAudioSource = FindObjectOfType<DoubleAudioSource>();
      if (!doubleAudioSource) {
        GameObject doubleAudioSourceGO = (GameObject)Instantiate(Resources.Load("Game Music"));
        doubleAudioSourceGO.name = "Game Music";
        doubleAudioSource = doubleAudioSourceGO.GetComponent<DoubleAudioSource>();
      }
    }

    if (overrideSectionMusic != null) {
      musicTrack = overrideSectionMusic;
    } else if (PlayController.episodeInfo != null && PlayController.episodeInfo.getCurrentSection() != null) {
        musicTrack = PlayController.episodeInfo.getCurrentSection().music;
    }

    if (musicTrack != null) {
      doubleAudioSource.CrossFade(musicTrack, volume, 4f, 0f);
    }
  }
}

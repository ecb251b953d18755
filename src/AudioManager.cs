using UnityEngine;

/// <summary>
/// Plays one-off sounds for objects that have no AudioSource of their own. Kept across scenes by
/// PersistentLevelObjects.
/// </summary>
public class AudioManager : MonoBehaviour {
    public static AudioManager instance;

    private AudioSource audioSource;

    void Awake() {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip, float volume, float pitch) {
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, volume);
    }
}

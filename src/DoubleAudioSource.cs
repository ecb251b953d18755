using System.Collections;
using UnityEngine;

/// <summary>
/// Cross-fades music between its two AudioSources. Lives on the "Game Music" object, which
/// MyUnitySingleton keeps across scenes.
/// </summary>
public class DoubleAudioSource : MonoBehaviour {
    private AudioSource[] sources;
    private int current;

    void Awake() {
        sources = GetComponents<AudioSource>();
    }

    public void CrossFade(AudioClip clip, float maxVolume, float fadingTime, float delay) {
        // The clip already playing goes on untouched.
        if (sources[current].clip == clip && sources[current].isPlaying) return;
        StartCoroutine(fade(clip, maxVolume, fadingTime, delay));
    }

    private IEnumerator fade(AudioClip clip, float maxVolume, float fadingTime, float delay) {
        yield return new WaitForSeconds(delay);
        AudioSource fadingOut = sources[current];
        current = 1 - current;
        AudioSource fadingIn = sources[current];
        float startVolume = fadingOut.volume;

        fadingIn.clip = clip;
        fadingIn.loop = true;
        fadingIn.volume = 0;
        fadingIn.Play();
        for (float t = 0; t < fadingTime; t += Time.deltaTime) {
            fadingIn.volume = maxVolume * t / fadingTime;
            fadingOut.volume = startVolume * (1 - t / fadingTime);
            yield return null;
        }
        fadingIn.volume = maxVolume;
        fadingOut.Stop();
    }
}

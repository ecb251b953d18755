// Stand-in for Unity's audio: nothing is heard; Play and PlayOneShot print one line with the clip's
// name and the volume it would be heard at, so a run shows what would be heard.
using System;
using System.Globalization;

namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length);

        public void Play() {
            playing = true;
            startTime = Time.unscaledTime;
            Heard(clip, volume);
        }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) => Heard(oneShot, volume * volumeScale);
        public void Stop() => playing = false;

        void Heard(AudioClip sound, float level) => Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "sound {0} volume {1:0.##}{2}", sound?.name, level * AudioListener.volume, pitch == 1 ? "" : string.Format(CultureInfo.InvariantCulture, " pitch {0:0.##}", pitch)));
    }
}

/*
 * Plays a clip from audioSamples on the first AudioSource on this object that is idle; if every
 * source is busy, the request is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuAnimationSounds : MonoBehaviour 
{
	public List<AudioClip> audioSamples;
	private AudioSource[] audioSources;

	void Start () 
	{
		audioSources = GetComponents<AudioSource> ();
	}
		
	public void playSound(int index)
	{
		for (int i = 0; i < audioSources.Length; i++) 
		{
			if (!audioSources [i].isPlaying) {
				audioSources[i].clip = audioSamples[index];
				audioSources [i].Play ();
				break;
			}
		}
	}
}

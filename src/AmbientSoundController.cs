/*
 * Plays the first two child audio sources in separate endless loops, each replaying its clip every
 * 8 to 15 seconds with a random volume and pitch.
 */
using System;
using UnityEngine;
using System.Collections;

public class AmbientSoundController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine ("HandleSounds", 0);
		StartCoroutine ("HandleSounds", 1);
	}

	IEnumerator HandleSounds(int sound)
	{
		AudioSource AS = GetComponentsInChildren<AudioSource>()[sound];
		
		// The volume set on the source becomes the ceiling for every random volume.
		float maxVolume = AS.volume;

		while(true)
		{		
			AS.volume = UnityEngine.Random.Range(0.2f,maxVolume);
			AS.pitch = UnityEngine.Random.Range(0.7f,1.3f);
			AS.Play();
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(8f,15f));
		}
	}
}

/*
 * After secs seconds, 5 by default, turns off new emission on each ParticleEmitter in this object
 * and its children.
 */
using UnityEngine;
using System.Collections;

public class EmissionController : MonoBehaviour {
	
	public float secs = 5.0f;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine (StopEmission());
	}
	
	
	IEnumerator StopEmission()
	{
		
		yield return new WaitForSeconds (secs);
		
		foreach (ParticleEmitter pe in GetComponentsInChildren<ParticleEmitter>()) {
				pe.emit = false;
		}
	}
}

/*
 * Destroys its own game object once secs seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAt : MonoBehaviour {

	public float secs;

	// Use this for initialization
	void Start () {
		StartCoroutine (DestroyAfterTime ());
	}

	IEnumerator DestroyAfterTime()
	{
		yield return new WaitForSeconds (secs);
		Destroy (this.gameObject);
	}
}

/*
 * Spawns a DecoPiece copy every 1 to 3 seconds at a random point with x from 0 to 5 and y from −9
 * to 0.
 */
using UnityEngine;
using System.Collections;

public class DecoPieceSpawnerController : MonoBehaviour {

	public GameObject DecoPiece;

	// Use this for initialization
	void Start () {
		StartCoroutine (Spawner ());
	}

	IEnumerator Spawner()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(1f,3f));
			Instantiate(DecoPiece,new Vector3(Random.Range(0f,5f),Random.Range(-9f,0f)),Quaternion.identity);
		}
	}


}

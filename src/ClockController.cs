/*
 * Shows the board's remaining time as m:ss text that drifts and pulses in transparency while play
 * runs. Two coroutines pick new random targets, speeds and alphas every few seconds until the
 * clock reaches 0, and Update eases toward them. In the last 10 seconds it turns red with a sound,
 * and at 0 it calls the board's TimeOut.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class ClockController : MonoBehaviour {

	BoardController bc;
	Text text;
	float alpha = 1f;

	//position animation

	float vel;
	Vector3 target; 

	// Use this for initialization
	void Awake () {
		bc = FindObjectOfType<BoardController> ();
		text = GetComponent<Text> ();
		// A clock of 75 shows "1:15".
		text.text = Mathf.Floor (bc.clock / 60).ToString () + ":" + (Mathf.Floor (bc.clock) % 60).ToString ("00");
	
		StartCoroutine (ChangeTarget ());
		StartCoroutine (ChangeAlpha ());
	}
	
	// Update is called once per frame
	void Update () {
		text.text = Mathf.Floor (bc.clock / 60).ToString () + ":" + (Mathf.Floor (bc.clock) % 60).ToString ("00");

		if (BoardController.state != BoardController.BoardState.OnHold) {

			if(!SpecialPieces.HourGlassActive)
				transform.localPosition = Vector3.Lerp (transform.localPosition, target, Time.deltaTime * vel);
			text.color = Color.Lerp (text.color, new Color (text.color.r, text.color.g, text.color.b, alpha), Time.deltaTime);

			// Setting red drops green to 0 and the alpha lerp keeps it there, so the warning sound
			// plays only once.
			if (bc.clock <= 10) {
				if(text.color.g > 0){
					GetComponent<AudioSource>().Play();
					text.color = new Color(1,0,0,1);
					}
			}
			
			// TimeOut sets OnHold, so the outer check keeps this from firing again.
			if (bc.clock == 0) {
				bc.TimeOut();
				
			}
		}


	}

	IEnumerator ChangeTarget(){

		while (bc.clock>0) {
			target = new Vector3(UnityEngine.Random.Range(-220,220),UnityEngine.Random.Range(-550,550),0f);
			vel = UnityEngine.Random.Range(0.1f,0.5f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(3f,6f));
		}
	}

	IEnumerator ChangeAlpha(){
		
		while (bc.clock>0) {
			alpha = UnityEngine.Random.Range(0.2f,0.5f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(3f,5f));
		}
	}

	/// <summary>
	/// Screen y counts from the bottom; the clock is sent to the half opposite the tap, at speed 1.
	/// </summary>
	public void Tap(){

		if (Input.mousePosition.y > Screen.height / 2) {
			if (transform.localPosition.y > 0) {
				target = new Vector3(UnityEngine.Random.Range(-220,220),-550,0);
				vel = 1;
			}
		}

		if (Input.mousePosition.y < Screen.height / 2) {
			if (transform.localPosition.y < 0) {
				target = new Vector3(UnityEngine.Random.Range(-220,220),550,0);
				vel = 1;
			}
		}

	}
}

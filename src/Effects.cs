/*
 * Static coroutines that shrink a button briefly when pressed, and fade an audio source in or out
 * by 0.02 every 0.01 s.
 */
using UnityEngine;
using System.Collections;

public class Effects{

	/// <summary>
	/// Shared across calls: FadeIn clears it, which ends a running FadeOut loop, and FadeOut sets
	/// it, which ends a running FadeIn.
	/// </summary>
	static bool fadingOut = false;
	
	public static IEnumerator ButtonClickEffect(GameObject go)
	{
		go.transform.localScale = new Vector3 ( 0.9f , 0.9f , 0.9f );
		yield return new WaitForSeconds (0.1f); 
		go.transform.localScale = new Vector3 ( 1f , 1f , 1f );
	}

	public static IEnumerator FadeOut(AudioSource AS)
   	{

		fadingOut = true;

		while(AS.volume > 0.1f  && fadingOut == true)
		{
			AS.volume -= 0.02f;
			yield return new WaitForSeconds(0.01f);
		}
    }

	public static IEnumerator FadeIn(AudioSource AS)
	{
		fadingOut = false;
		
		while(AS.volume < 1 && fadingOut == false)
		{
			AS.volume += 0.02f;
			yield return new WaitForSeconds(0.01f);
		}
	}

}

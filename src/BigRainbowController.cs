/*
 * Fades the object's material alpha up to 1 and back down while shrinking its scale toward zero,
 * then destroys the object once alpha reaches 0 or below.
 */
using UnityEngine;

public class BigRainbowController : MonoBehaviour {

	float alpha;
	float dalpha;

	// Use this for initialization
	void Awake () {
		alpha = 0.01f;
		dalpha = 1f;

		changeAlpha (alpha);
	}
	
	// Update is called once per frame
	void Update () {

		if (alpha > 0) {

			alpha += dalpha * Time.deltaTime;

			// Reversing at 1 makes alpha fall at the same rate; starting from 0.01, each direction
			// takes about one second.
			if (alpha >= 1)
				dalpha = - dalpha;

			changeAlpha (Mathf.Clamp(alpha,0.0f,1.0f));
		} else
			Object.Destroy(this.gameObject);

		transform.localScale = Vector3.Lerp (transform.localScale, Vector3.zero, 0.01f);
	}

	void changeAlpha(float alpha)
	{
		Color c = renderer.material.color;
		c.a = alpha;
		renderer.material.color = c;
	}
}

/*
 * Pulses a Button image's alpha between minAlpha and maxAlpha at speed units per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwinkleButton : MonoBehaviour {
	public float minAlpha;
	public float maxAlpha = 1;
	public float speed = 0.1f;
	public bool blink = true;

	Button btn;
	float alpha;

	void Awake()
	{
		btn = GetComponent<Button>();
		alpha = btn.image.color.a;
	}
	void Start(){
		// Sets the first direction so alpha heads back into range; at full opacity it fades down
		// first.
		if(alpha >= maxAlpha)
		{
			speed = -Mathf.Abs(speed);
		}
		if(alpha <= minAlpha)
		{
			speed = Mathf.Abs(speed);
		}
	}

	void Update () {
		alpha += speed * Time.deltaTime;

		// Clamps and reverses at each bound.
		if (alpha >= maxAlpha) {
			speed = -speed;
			alpha = maxAlpha;
		}
		if (alpha <= minAlpha) {
			speed = -speed;
			alpha = minAlpha;
		}
		// With blink false, alpha keeps cycling but the image is not updated.
		if(blink)
			changeAlpha();
	}

	void changeAlpha()
	{
		Color col = new Color (btn.image.color.r, btn.image.color.g, btn.image.color.b, alpha);
		btn.image.color = col;
	}
}

/*
 * Animates one decorative menu piece. It picks a random back sprite from spr and a random atlas
 * picture from a key range tied to that choice, then starts turned 180 degrees about y and fully
 * transparent while drifting at a small random speed. Two coroutines run side by side: one turns
 * it back toward 0 degrees, and one fades it in, then out, then destroys the object. changeAlpha
 * keeps the picture hidden while the piece is turned more than 90 degrees.
 */
using UnityEngine;
using System.Collections;

public class MenuDecoPieceController : MonoBehaviour
{
    public GameObject piece;

    public Sprite[] spr = new Sprite[4];

    Quaternion rot;

    float alpha = 0;

    float dx, dy;

    void Awake()
    {
        // The integer overload of Random.Range excludes its maximum, so this yields 0 to 3; case 0
        // then picks atlas keys "1" to "10".
        int sprInd = Random.Range(0, 4);
        GetComponentsInChildren<SpriteRenderer>()[0].sprite = spr[sprInd];

        switch (sprInd)
        {
            case 0:
                GetComponentsInChildren<SpriteRenderer>()[1].sprite = Globals.Atlas[Random.Range(1, 11).ToString()];
                break;
            case 1:
                GetComponentsInChildren<SpriteRenderer>()[1].sprite = Globals.Atlas[Random.Range(11, 42).ToString()];
                break;
            case 2:
                GetComponentsInChildren<SpriteRenderer>()[1].sprite = Globals.Atlas[Random.Range(42, 58).ToString()];
                break;
            case 3:
                GetComponentsInChildren<SpriteRenderer>()[1].sprite = Globals.Atlas[Random.Range(58, 77).ToString()];
                break;
        }

        rot.eulerAngles = new Vector3(0, 180, 0);
        transform.localRotation = rot;
        alpha = 0;
        changeAlpha(alpha);

        // Drift is at most 0.1 units per second on each axis.
        dx = Random.Range(-0.1f, 0.1f);
        dy = Random.Range(-0.1f, 0.1f);
    }

    void Start()
    {
        StartCoroutine(SequenceRotation());
        StartCoroutine(SequenceAlpha());
    }

    void Update()
    {
        Vector3 p = transform.localPosition;
        p.x += dx * Time.deltaTime;
        p.y += dy * Time.deltaTime;
        transform.localPosition = p;
    }

    IEnumerator SequenceRotation()
    {
        while (rot.eulerAngles.y > 0)
        {
            // Each step moves 1% of the remaining angle, e.g. from 180 to 178.2 on the first step.
            rot.eulerAngles = Vector3.Lerp(rot.eulerAngles, Vector3.zero, 0.01f);
            transform.rotation = rot;
            yield return new WaitForSeconds(0.01f);
        }
    }

    IEnumerator SequenceAlpha()
    {
        while (alpha < 1)
        {
            // Fade-in takes roughly 3.3 seconds at 0.3 per second and fade-out about 2 seconds at
            // 0.5 per second.
            alpha += 0.3f * Time.deltaTime;
            changeAlpha(alpha);
            yield return new WaitForSeconds(0.01f);
        }

        while (alpha > 0)
        {
            alpha -= 0.5f * Time.deltaTime;
            changeAlpha(alpha);
            yield return new WaitForSeconds(0.01f);
        }
        Destroy(gameObject);
    }

    void changeAlpha(float alpha)
    {
        Color col = renderer.material.color;
        col.a = alpha;
        renderer.material.color = col;

        // Past 90 degrees the piece faces away, so only the picture is given alpha 0 while the
        // back keeps the fade value.
        if (rot.eulerAngles.y > 90)
        {
            col.a = 0.0f;            
        }
        piece.renderer.material.color = col;
    }
}

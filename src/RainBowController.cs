/*
 * Tints its material with col and glides 1% of the remaining distance per step until it is within
 * 0.1 of dest. It then lowers alpha by 0.01 per step, about 100 steps from full opacity, and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class RainBowController : MonoBehaviour
{
    public Color col;

    public Vector3 dest;

    void Start()
    {
        renderer.material.color = col;
        StartCoroutine(RainBowSequence());
    }

    IEnumerator RainBowSequence()
    {
        
        while (Vector3.Distance(transform.position, dest) > 0.1f)
        {
            transform.position = Vector3.Lerp(transform.position, dest, 0.01f);
            yield return new WaitForSeconds(0.01f);
        }

        while (renderer.material.color.a > 0)
        {
            col.a -= 0.01f;
            renderer.material.color = col;
            yield return new WaitForSeconds(0.01f);
        }

        Destroy(gameObject);
    }
}

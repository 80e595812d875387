/*
 * Glides its object 1% of the remaining distance per step until it is within 0.01 of dest, waits a
 * second and then removes only this component, leaving the object in place.
 * SpecialPieces.WitchCount rises in Start and falls at the end, so it counts the movers still
 * running.
 */
using UnityEngine;
using System.Collections;

public class MoveToTarget : MonoBehaviour
{
    public Vector3 dest;
    void Start()
    {
        SpecialPieces.WitchCount++;
        StartCoroutine(MoveSequence());
    }

    IEnumerator MoveSequence()
    {
        while (Vector3.Distance(transform.position, dest) > 0.01f)
        {
            transform.position = Vector3.Lerp(transform.position, dest, 0.01f);
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(1);
        SpecialPieces.WitchCount--;
        Destroy(gameObject.GetComponent<MoveToTarget>());
    }
}

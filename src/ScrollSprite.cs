/*
 * Scrolls the material's texture vertically by time times speed, e.g. speed 0.1 moves it one
 * texture height after 10 seconds.
 */
using UnityEngine;

public class ScrollSprite : MonoBehaviour
{
    public float speed;    

    void Update()
    {
        float offset = Time.time * speed;
        renderer.material.mainTextureOffset = new Vector2(0, offset);
    }
}

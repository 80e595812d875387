/*
 * Shows a piece's picture by loading the atlas sprite whose key is the picture type's numeric
 * value. Six types also tint a sibling renderer: three get grey and three get yellow.
 */
using UnityEngine;

public class PictureController : MonoBehaviour
{
    SpriteRenderer spriteRnd;

    SpriteRenderer spriteRndParent;

    void Awake()
    {
        spriteRnd = GetComponent<SpriteRenderer>();

        // Takes the second SpriteRenderer found under the parent, in hierarchy order, as the one
        // to tint.
        spriteRndParent = (gameObject.transform.parent).gameObject.GetComponentsInChildren<SpriteRenderer>()[1];
    }

    public void ChangeSprite(GameSettings.PictureType pt)
    {
        // E.g. a type whose value is 12 loads atlas key "12".
        spriteRnd.sprite = Globals.Atlas[((int)pt).ToString()];

        if ((pt == GameSettings.PictureType.SeaSwirl) ||
            (pt == GameSettings.PictureType.Scorpion) ||
            (pt == GameSettings.PictureType.BlackHole))
        {
            spriteRndParent.material.color = new Color(0.7f, 0.7f, 0.7f);
        }

        // Types not listed in either check leave the tint color as it is.
        if ((pt == GameSettings.PictureType.Siren) ||
            (pt == GameSettings.PictureType.HourGlass) ||
            (pt == GameSettings.PictureType.Hubble))
        {
            spriteRndParent.material.color = new Color(1f, 1f, 0f);
        }
    }
}

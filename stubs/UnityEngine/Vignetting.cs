// Stand-in for the Standard Assets camera image effect: it holds its settings and blurs nothing.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
    public float blur;
    public float blurSpread;
    public float chromaticAberration;
}

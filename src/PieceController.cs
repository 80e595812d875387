/*
 * Controls one board tile. A click always notifies the clock; if the tile is hidden and the board
 * is Playing, it flips, plays its sound, spawns the tap effect and is stored in the static
 * BoardController.p1, or in p2 when p1 is already set. The second pick starts
 * BoardController.CheckPieces. Flip and Hide fire animator triggers and keep state in step, and
 * posX and posY turn world position into grid cells 1.2 units apart.
 */
using UnityEngine;

public class PieceController : MonoBehaviour
{    
    public GameSettings.PictureType type;

    public GameObject TapPrefab;
    public GameObject MatchedPrefab;

    public AudioClip sndMatched;

    public enum PieceState
    {
        Hidden,
        Flipped
    }

    public PieceState state = PieceState.Hidden;

    private ClockController clockCtr;

    private Animator anim;

    #region Unity Methods
    void Awake()
    {
        clockCtr = FindObjectOfType<ClockController>();
        anim = GetComponent<Animator>();
    }
    #endregion

    public void AssignPicture(GameSettings.PictureType pt)
    {
        type = pt;
        GetComponentInChildren<PictureController>().ChangeSprite(pt);
    }

    #region Actions on piece
    void OnMouseDown()
    {
        // Tap runs on every click, even on flipped pieces or while the board is not Playing.
        clockCtr.Tap();

        if (state == PieceState.Hidden && BoardController.state == BoardController.BoardState.Playing)
        {
            GetComponent<AudioSource>().Play();
            Flip();
            Instantiate(TapPrefab, transform.position, Quaternion.identity);

            // An empty p1 means this is the first pick of a pair.
            if (BoardController.p1 == null)
            {
                BoardController.p1 = gameObject;
            }
            else
            {
                BoardController.p2 = gameObject;
                StartCoroutine(BoardController.CheckPieces());
            }
        }
    }

    public void Flip()
    {
        anim.SetTrigger("Flip");
        state = PieceState.Flipped;
    }
    public void Hide()
    {
        anim.SetTrigger("Hide");
        state = PieceState.Hidden;
    } 
    #endregion

    public void Matched()
    {
        AudioSource.PlayClipAtPoint(sndMatched, transform.position);
        Instantiate(MatchedPrefab, gameObject.transform.position, Quaternion.identity);
    }
    
    public int posX()
    {
        // The cast truncates toward zero, e.g. x = 3.6 gives column 3.
        return (int)(gameObject.transform.position.x / 1.2f);
    }

    public int posY()
    {
        // Rows lie at negative y, so the absolute value is used, e.g. y = -2.4 gives row 2.
        return (int)(Mathf.Abs(gameObject.transform.position.y) / 1.2f);
    }
}

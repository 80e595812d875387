/*
 * Runs the in-level UI around a board. Ready starts play: it sets the static BoardController.state
 * to Playing, starts the board clock and fades the music in when it is enabled. Escape during play
 * puts the board OnHold, fades the music out and shows the quit popup, and Quit or Resume then
 * closes it. Back, Next and Restart each lock the end-of-level buttons, play a click effect, set
 * the shared level field and start LoadLevel, which waits half a second before loading that build
 * index. setupWin, setupFail and setupLastLevel decide which end buttons show and blink.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InPlayUIController : MonoBehaviour
{
    public GameObject btnReady;
    public GameObject btnBack;
    public GameObject btnRestart;
    public GameObject btnNext;
    public GameObject QuitPopupPanel;
    public GameObject btnYes;
    public GameObject btnNo;

    public GameObject Music;

    /// <summary>
    /// Found once in Awake and used by Ready to start the clock, so the scene needs a
    /// BoardController when this object wakes.
    /// </summary>
    private BoardController bc;
    /// <summary>
    /// Build index read by LoadLevel after its delay; every caller sets it right before starting
    /// that coroutine.
    /// </summary>
    private int level = 0;

    void Awake()
    {
        bc = FindObjectOfType<BoardController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only reacts while Playing, so Escape does nothing before Ready and nothing while the
        // popup is already open.
        if ((Input.GetKeyDown(KeyCode.Escape)) && (BoardController.state == BoardController.BoardState.Playing))
        {
            // OnHold also makes PieceController.OnMouseDown ignore taps on hidden pieces while the
            // popup is showing.
            BoardController.state = BoardController.BoardState.OnHold;
            StartCoroutine(Effects.FadeOut(Music.GetComponent<AudioSource>()));
            QuitPopupPanel.SetActive(true);
            btnYes.GetComponent<Button>().interactable = true;
            btnNo.GetComponent<Button>().interactable = true;
        }
    }

    public void Quit()
    {
        // Both popup buttons are locked first, so a second tap cannot start another click effect
        // or load.
        btnYes.GetComponent<Button>().interactable = false;
        btnNo.GetComponent<Button>().interactable = false;
        StartCoroutine(Effects.ButtonClickEffect(btnYes));
        // Quit and Back both load build index 1.
        level = 1;
        StartCoroutine(LoadLevel());
    }

    public void Resume()
    {
        btnYes.GetComponent<Button>().interactable = false;
        btnNo.GetComponent<Button>().interactable = false;
        StartCoroutine(Effects.ButtonClickEffect(btnNo));
        // The popup is hidden before the state returns to Playing, which turns Escape handling and
        // piece taps back on.
        QuitPopupPanel.SetActive(false);
        StartCoroutine(Effects.FadeIn(Music.GetComponent<AudioSource>()));
        BoardController.state = BoardController.BoardState.Playing;
    }

    #region BUTTONS
    public void Ready()
    {
        btnReady.GetComponent<Button>().interactable = false;
        // The button is locked at once, shrunk by RemoveButton and then destroyed; the coroutine
        // is started by name with one argument.
        StartCoroutine("RemoveButton", btnReady);
        BoardController.state = BoardController.BoardState.Playing;
        // The clock coroutine runs on this component, so it stops if this component is disabled or
        // destroyed.
        StartCoroutine(bc.DecreaseClock());

        if (GameSettings.Instance().Music)
        {
            AudioSource aSource = Music.GetComponent<AudioSource>();
            // Volume starts at zero so the fade rises from silence.
            aSource.volume = 0;
            aSource.Play();
            StartCoroutine(Effects.FadeIn(aSource));
        }
    }

    public void Back()
    {
        btnBack.GetComponent<Button>().interactable = false;
        btnRestart.GetComponent<Button>().interactable = false;
        btnNext.GetComponent<Button>().interactable = false;

        StartCoroutine(Effects.ButtonClickEffect(btnBack));
        
        level = 1;
        StartCoroutine(LoadLevel());
    }

    public void Next()
    {
        btnBack.GetComponent<Button>().interactable = false;
        btnRestart.GetComponent<Button>().interactable = false;
        btnNext.GetComponent<Button>().interactable = false;

        StartCoroutine(Effects.ButtonClickEffect(btnNext));
        
        // Relies on build order, e.g. while index 3 is loaded, Next loads index 4.
        level = Application.loadedLevel + 1;
        StartCoroutine(LoadLevel());
    }

    public void Restart()
    {
        btnBack.GetComponent<Button>().interactable = false;
        btnRestart.GetComponent<Button>().interactable = false;
        btnNext.GetComponent<Button>().interactable = false;

        StartCoroutine(Effects.ButtonClickEffect(btnRestart));
        // Restart reloads the current build index.
        level = Application.loadedLevel;
        StartCoroutine(LoadLevel());
    }
    #endregion


    IEnumerator RemoveButton(GameObject btn)
    {
        while (btn.transform.localScale.x > 0.1f)
        {
            // Only x is lerped toward 0, with factor deltaTime * 4; at 60 fps that is about 0.067,
            // so x loses roughly 6.7% per step until it drops below 0.1.
            btn.transform.localScale = Vector3.Lerp(btn.transform.localScale, new Vector3(0,btn.transform.localScale.y,0), Time.deltaTime * 4);
            yield return new WaitForSeconds(0.01f);
        }
        Destroy(btn);
    }

    IEnumerator LoadLevel()
    {
        // The half-second delay lets the click effect play before the scene changes.
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(level);
    }

    public void setupWin()
    {
        btnNext.SetActive(true);
        // After a win Next is shown, made clickable and set blinking, and Restart is shown too.
        btnNext.GetComponent<Button>().interactable = true;
        btnNext.GetComponent<TwinkleButton>().blink = true;
        btnRestart.SetActive(true);
    }

    public void setupFail()
    {
        // After a fail Next is hidden, leaving Restart, which blinks, and Back.
        btnNext.SetActive(false);
        btnRestart.SetActive(true);
        btnRestart.GetComponent<TwinkleButton>().blink = true;        
    }

    public void setupLastLevel()
    {
        // On the last level Next is hidden and Back blinks instead.
        btnNext.SetActive(false);
        btnBack.GetComponent<TwinkleButton>().blink = true;
    }
}

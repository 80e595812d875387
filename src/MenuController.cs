/*
 * Drives the main menu by switching among the Main, WorldSelector, Credits and FullVersion panels.
 * Each public handler starts a coroutine that waits for a button click effect to finish and only
 * then changes panels, loads a scene or quits. Progress comes from PlayerPrefs: a key
 * "<world>_<n>Stars" set to anything other than -1 unlocks that level, and its value gives the
 * stars shown. Only world 0 opens its level list; any other world shows the FullVersion panel.
 * changeBackground sets the backdrop and stores the chosen world in Globals.CurrentWorldNumber.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuController : MonoBehaviour
{
    public GameObject btnPlay;
    public GameObject btnToggleSound;
    public GameObject btnToggleMusic;
    public GameObject btnWorldPanel;
    public GameObject btnBack;
    public GameObject btnExit;
    public GameObject btnCredits;
    public GameObject btnBackCredits;
    public GameObject btnGooglePpay;

    public GameObject Main;
    public GameObject WorldSelector;
    public GameObject WorldSelectorScrollRect;
    public GameObject LevelSelectorPanel;
    public GameObject CreditsPanel;
    public GameObject FullVersionPanel;

    public Sprite sprStarOn;
    public Sprite sprStarOff;

    string worldName = string.Empty;

    public Sprite bg0;
    public Sprite bg1;
    public Sprite bg2;
    public Sprite bg3;

    public GameObject Background;

    public System.Collections.Generic.List<GameObject> LevelButton;

    #region MonoBehaviour
    void Awake()
    {
        // Scales the drag threshold with the canvas, e.g. a scale factor of 2 gives 30 pixels
        // instead of 15.
        GetComponentInChildren<EventSystem>().pixelDragThreshold = (int)( 15 * GetComponent<Canvas>().scaleFactor );

        // -1 means no world has been chosen yet this session; otherwise that world's background is
        // kept.
        if (Globals.CurrentWorldNumber != -1)
        {
            changeBackground(Globals.CurrentWorldNumber);
        }
        else
        {
            // Checks worlds from the highest down and uses the first one whose first level has a
            // stored entry, e.g. only "spc_0Stars" and "sea_0Stars" present gives background 2.
            if ( PlayerPrefs.GetInt("fts_0Stars", -1) != -1 )
            {
                changeBackground(3);
            }
            else if (PlayerPrefs.GetInt("spc_0Stars", -1) != -1)
            {
                changeBackground(2);
            }
            else if (PlayerPrefs.GetInt("egp_0Stars", -1) != -1)
            {
                changeBackground(1);
            }
            else
            {
                changeBackground(0);
            }
        }
    }

    
    void Start()
    {
        Main.SetActive(true);
        WorldSelector.SetActive(false);
        WorldSelectorScrollRect.SetActive(true);
        LevelSelectorPanel.SetActive(false);
        CreditsPanel.SetActive(false);
        FullVersionPanel.SetActive(false);
        if (AudioListener.volume > 0)
        {
            btnToggleSound.GetComponentInChildren<Text>().text = "SOUND ON";
        }
        else
        {
            btnToggleSound.GetComponentInChildren<Text>().text = "SOUND OFF";
        }

        if (GameSettings.Instance().Music)
        {
            btnToggleMusic.GetComponentInChildren<Text>().text = "MUSIC ON";
            // The second AudioSource on this object is the music source, so the object needs at
            // least two.
            GetComponents<AudioSource>()[1].Play();
        }
        else
        {
            btnToggleMusic.GetComponentInChildren<Text>().text = "MUSIC OFF";
            GetComponents<AudioSource>()[1].Stop();
        }

        // Seeds the first level of "sea" with 0 stars so it is unlocked on the first run, because
        // only -1 counts as locked.
        if (PlayerPrefs.GetInt("sea_0Stars", -1) == -1)
        {
            PlayerPrefs.SetInt("sea_0Stars",0);
        }
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Missing keys read as -1 and are reported as a score of 0.
    /// </summary>
    int getWorldScore(string WorldName)
    {
        //Get the score gotten so far in the world
        int worldScore = PlayerPrefs.GetInt(WorldName, -1);

        if (worldScore == -1)
        {
            worldScore = 0;
        }
        return worldScore;
    }
    #endregion

    public void ToggleSound()
    {
        StartCoroutine(Effects.ButtonClickEffect(btnToggleSound));
        // Start treats any positive volume as on, but here only exact 0 counts as off, so a volume
        // of 0.5 is switched to 0.
        if (AudioListener.volume == 0)
        {
            btnToggleSound.GetComponentInChildren<Text>().text = "SOUND ON";
            AudioListener.volume = 1;
        }
        else
        {
            btnToggleSound.GetComponentInChildren<Text>().text = "SOUND OFF";
            AudioListener.volume = 0;
        }
    }

    public void ToggleMusic()
    {
        StartCoroutine(Effects.ButtonClickEffect(btnToggleMusic));
        // The flag lives in GameSettings and InPlayUIController.Ready reads it, so this choice
        // also decides whether music plays in levels.
        if (GameSettings.Instance().Music == false)
        {
            btnToggleMusic.GetComponentInChildren<Text>().text = "MUSIC ON";
            GameSettings.Instance().Music = true;
            GetComponents<AudioSource>()[1].Play();
        }
        else
        {
            btnToggleMusic.GetComponentInChildren<Text>().text = "MUSIC OFF";
            GameSettings.Instance().Music = false;
            GetComponents<AudioSource>()[1].Stop();
        }
    }

    public void Credits()
    {
        StartCoroutine(doCredits());
    }

    public void Play()
    {
        StartCoroutine(doPlay());
    }

    IEnumerator doCredits()
    {
        // Yielding on the nested coroutine holds the panel switch until the click effect ends.
        yield return StartCoroutine(Effects.ButtonClickEffect(btnCredits));
        Main.SetActive(false);
        CreditsPanel.SetActive(true);
    }

    IEnumerator doPlay()
    {
        yield return StartCoroutine(Effects.ButtonClickEffect(btnPlay));
        Main.SetActive(false);
        WorldSelector.SetActive(true);
        WorldSelectorScrollRect.SetActive(true);

        LevelSelectorPanel.SetActive(false);

        FullVersionPanel.SetActive(false);

        // Four world buttons; the panel's child Buttons and Globals.worldNames must both have at
        // least four entries.
        for (int i=0; i < 4; i++)
        {
            setButtonWorldStatus(i);
        }
    }

    void setButtonWorldStatus(int worldInd)
    {
        // GetComponentsInChildren returns children in hierarchy order, so the button order must
        // match the order of worldNames.
        Button bt = btnWorldPanel.GetComponentsInChildren<Button>()[worldInd];
        // The label shows the world total, stored under a key that is just the world name and is
        // separate from the per-level keys.
        bt.gameObject.GetComponentInChildren<Text>().text = getWorldScore(Globals.worldNames[worldInd]).ToString();

        int firstLevelStars = PlayerPrefs.GetInt(Globals.worldNames[worldInd] + "_0Stars", -1);
        // A world stays locked until its first level has a stored star entry.
        if (firstLevelStars == -1)
        {
            bt.interactable = false;
        }
        else
        {
            bt.interactable = true;
        }
    }

    public void SelectWorld(int buttonInd)
    {
        StartCoroutine("doSelectWorld", buttonInd);
    }

    IEnumerator doSelectWorld(int buttonInd)
    {
        yield return StartCoroutine(Effects.ButtonClickEffect(btnWorldPanel.GetComponentsInChildren<Button>()[buttonInd].gameObject));

        // The background changes and the world index is stored in Globals even when the world then
        // shows the FullVersion panel.
        changeBackground(buttonInd);

        if (buttonInd == 0)
        {
            // worldName is set only here, for world 0; doLoadLevel builds scene names from it.
            worldName = Globals.worldNames[buttonInd];
            ShowLevelsOfWorld(Globals.worldNames[buttonInd]);
        }
        else
        {
            WorldSelectorScrollRect.SetActive(false);
            FullVersionPanel.SetActive(true);
        }
    }

    public void GooglePlay()
    {
        StartCoroutine(doGooglePlay());
    }

    IEnumerator doGooglePlay()
    {
        yield return StartCoroutine(Effects.ButtonClickEffect(btnGooglePpay));
        Application.OpenURL("market://details?id=com.example.memorygame");
    }

    void ShowLevelsOfWorld(string WorldName)
    {
        Main.SetActive(false);
        WorldSelector.SetActive(true);
        WorldSelectorScrollRect.SetActive(false);
        LevelSelectorPanel.SetActive(true);

        // Exactly ten level buttons are filled, so LevelButton needs at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            Button bt = LevelButton[i].GetComponent<Button>();

            // Every child is reactivated first, because a previous call may have hidden the label
            // or stars.
            foreach (Transform child in bt.transform)
            {
                child.gameObject.SetActive(true);
            }

            Text txt = LevelButton[i].GetComponentInChildren<Text>();
            // Index 0 is left alone; 1 to 3 are the star slots and 4 is an image that is hidden
            // once a level is unlocked.
            Image[] imgs = LevelButton[i].GetComponentsInChildren<Image>();

            //Get the number of stars gotten so far in the level
            int levelStars = PlayerPrefs.GetInt(WorldName + "_" + i.ToString() + "Stars", -1);

            if (levelStars == -1)
            {
                // A locked level hides its number and stars and cannot be clicked.
                txt.gameObject.SetActive(false);
                imgs[1].gameObject.SetActive(false);
                imgs[2].gameObject.SetActive(false);
                imgs[3].gameObject.SetActive(false);
                bt.interactable = false;
            }
            else 
            {
                imgs[1].sprite = sprStarOff;
                imgs[2].sprite = sprStarOff;
                imgs[3].sprite = sprStarOff;
                imgs[4].gameObject.SetActive(false);

                // Shown numbers start at 1, while the keys start at 0.
                txt.text = (i + 1).ToString();

                // E.g. levelStars = 2 lights stars 1 and 2 and leaves star 3 off.
                if (levelStars > 0) imgs[1].sprite = sprStarOn;
                if (levelStars > 1) imgs[2].sprite = sprStarOn;
                if (levelStars > 2) imgs[3].sprite = sprStarOn;

                bt.interactable = true;
            }
        }
    }

    public void LoadLevel(string LevelName)
    {
        StartCoroutine("doLoadLevel", LevelName);
    }

    IEnumerator doLoadLevel(string LevelName)
    {
        // LevelName must be a numeric 0-based index: int.Parse picks the button, and a non-numeric
        // string throws FormatException.
        yield return StartCoroutine(Effects.ButtonClickEffect(LevelButton[int.Parse(LevelName)]));
        // The scene name joins worldName and the index, e.g. "<worldName>_3".
        Application.LoadLevel(worldName + "_" + LevelName);
    }

    public void ButtonBack()
    {
        StartCoroutine(doButtonBack());
    }
    IEnumerator doButtonBack()
    {
        yield return StartCoroutine(Effects.ButtonClickEffect(btnBack));
        // Back from the level list or the FullVersion panel returns to the world scroll; back from
        // the world scroll returns to Main.
        if (LevelSelectorPanel.activeInHierarchy == true || FullVersionPanel.activeInHierarchy == true)
        {
            LevelSelectorPanel.SetActive(false);
            WorldSelectorScrollRect.SetActive(true);
            FullVersionPanel.SetActive(false);
        }
        else
        {
            WorldSelector.SetActive(false);
            Main.SetActive(true);
        }
    }

    public void ButtonBackCredits()
    {
        StartCoroutine(doButtonBackCredits());
    }
    IEnumerator doButtonBackCredits()
    {
        yield return StartCoroutine(Effects.ButtonClickEffect(btnBackCredits));
        CreditsPanel.SetActive(false);
        Main.SetActive(true);
    }

    public void ButtonExit()
    {
        StartCoroutine(doButtonExit());
    }
    IEnumerator doButtonExit()
    {
        yield return StartCoroutine(Effects.ButtonClickEffect(btnExit));
        Application.Quit();
    }
    void changeBackground(int ind)
    {
        // An index outside 0 to 3 leaves the sprite as it is but is still stored below.
        switch (ind)
        {
            case 0:
                Background.GetComponent<SpriteRenderer>().sprite = bg0;
                break;
            case 1:
                Background.GetComponent<SpriteRenderer>().sprite = bg1;
                break;
            case 2:
                Background.GetComponent<SpriteRenderer>().sprite = bg2;
                break;
            case 3:
                Background.GetComponent<SpriteRenderer>().sprite = bg3;
                break;
        }
        Globals.CurrentWorldNumber = ind;
    }
}

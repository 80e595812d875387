/*
 * Builds every scene of the game in code and registers it with Host in build order: Init at index
 * 0, Menu at 1, then ten levels for each of the four worlds. Register, given to Host.Start, must
 * run before any scene is built, because it also registers sprites and prefab resources and stores
 * the piece and deco templates that Menu and Level read. Each builder makes root objects, adds
 * components and fills the fields the game's controllers expect, with named blank sprites that
 * Host.Show prints.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code the objects and fields that each scene of the game holds, in build
/// order, with blank sprites and clips in place of art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// World prefixes in world order: each names its ten level scenes, its level background sprite
    /// and a deco sprite, and its index selects a range in firstPicture.
    /// </summary>
    static readonly string[] worlds = { "sea", "egp", "spc", "fts" };
    /// <summary>
    /// Picture range bounds: world w uses types firstPicture[w] to firstPicture[w + 1] − 1, so sea
    /// gets 1–10, egp 11–41, spc 42–57 and fts 58–76, matching the 76 piece sprites registered in
    /// Register.
    /// </summary>
    static readonly int[] firstPicture = { 1, 11, 42, 58, 77 };
    /// <summary>
    /// Each becomes a prefab resource under Effects/; Hubble gets a DestroyAt time of 6, the others
    /// 3.
    /// </summary>
    static readonly string[] effects = { "BoardCompleted", "NewWorldUnlocked", "TimeOut", "WitchEffect", "BlackHole",
        "BlackHoleMove", "Hubble", "ScorpionBite", "TimeDilation", "Cyclone", "Siren" };

    /// <summary>
    /// Templates made once in Register and read by every later Menu and Level build; they are kept
    /// out of the scene, so only copies made from them run.
    /// </summary>
    static GameObject piece;
    static GameObject decoPiece;

    /// <summary>
    /// Scene indices follow the order of AddScene calls: 0 Init, 1 Menu, then world × 10 + level +
    /// 2, so egp_3 is 2 + 10 + 3 = 15.
    /// </summary>
    public static void Register()
    {
        for (int i = 1; i <= 76; i++)
            Host.AddResource("Atlas/Pieces/" + i, Sprite(i.ToString()));
        foreach (string name in effects)
            Host.AddResource("Effects/" + name, Effect(name, name == "Hubble" ? 6 : 3));
        GameObject rainBow = New("RainBow");
        rainBow.AddComponent<SpriteRenderer>().sprite = Sprite("beam");
        rainBow.AddComponent<RainBowController>();
        Host.AddResource("Effects/RainBow", rainBow);
        GameObject bigRainBow = New("BigRainBow");
        bigRainBow.AddComponent<SpriteRenderer>().sprite = Sprite("rainbow");
        bigRainBow.AddComponent<BigRainbowController>();
        Host.AddResource("Effects/BigRainBow", bigRainBow);
        // Host.Prefab takes the piece and all its children out of the scene, so the template
        // itself never updates and only copies of it run.
        piece = Host.Prefab(Piece());
        decoPiece = Host.Prefab(DecoPiece());

        Host.AddScene("Init", () => New("Globals").AddComponent<Globals>());
        Host.AddScene("Menu", Menu);
        for (int w = 0; w < worlds.Length; w++)
            for (int level = 0; level < 10; level++)
            {
                // A for loop shares one w across all iterations, so each lambda captures its own
                // copy; level is read at once for the name and needs none.
                int world = w;
                Host.AddScene(worlds[w] + "_" + level, () => Level(world));
            }
    }

    public static void Menu()
    {
        Camera();
        GameObject background = New("Background");
        background.AddComponent<SpriteRenderer>();
        New("DecoSpawner").AddComponent<DecoPieceSpawnerController>().DecoPiece = decoPiece;

        GameObject canvas = New("Canvas");
        canvas.AddComponent<Canvas>();
        MenuController menu = canvas.AddComponent<MenuController>();
        canvas.AddComponent<AudioSource>();
        canvas.AddComponent<AudioSource>();
        New("EventSystem", canvas).AddComponent<EventSystem>();
        menu.Background = background;
        menu.bg0 = Sprite("bg0");
        menu.bg1 = Sprite("bg1");
        menu.bg2 = Sprite("bg2");
        menu.bg3 = Sprite("bg3");
        menu.sprStarOn = Sprite("starOn");
        menu.sprStarOff = Sprite("starOff");

        menu.Main = New("Main", canvas);
        // Passing text, even an empty one, adds a Text child named Text; buttons built without it,
        // such as btnCredits, get none.
        menu.btnPlay = Button("btnPlay", menu.Main, menu.Play, "PLAY");
        menu.btnToggleSound = Button("btnToggleSound", menu.Main, menu.ToggleSound, "");
        menu.btnToggleMusic = Button("btnToggleMusic", menu.Main, menu.ToggleMusic, "");
        menu.btnCredits = Button("btnCredits", menu.Main, menu.Credits);
        menu.btnExit = Button("btnExit", menu.Main, menu.ButtonExit);

        menu.WorldSelector = New("WorldSelector", canvas);
        menu.btnBack = Button("btnBack", menu.WorldSelector, menu.ButtonBack);
        menu.WorldSelectorScrollRect = New("WorldSelectorScrollRect", menu.WorldSelector);
        menu.btnWorldPanel = New("btnWorldPanel", menu.WorldSelectorScrollRect);
        for (int i = 0; i < worlds.Length; i++)
        {
            // Copied per iteration for the same capture reason as in Register, so World2 selects
            // world 2.
            int world = i;
            Button("World" + i, menu.btnWorldPanel, () => menu.SelectWorld(world), "");
        }
        menu.LevelSelectorPanel = New("LevelSelectorPanel", menu.WorldSelector);
        menu.LevelButton = new List<GameObject>();
        for (int i = 0; i < 10; i++)
        {
            string level = i.ToString();
            GameObject button = Button("Level" + i, menu.LevelSelectorPanel, () => menu.LoadLevel(level), "");
            // Each level button carries three star images and a lock image, the lock already
            // showing the lock sprite.
            New("Star1", button).AddComponent<Image>();
            New("Star2", button).AddComponent<Image>();
            New("Star3", button).AddComponent<Image>();
            New("Lock", button).AddComponent<Image>().sprite = Sprite("lock");
            menu.LevelButton.Add(button);
        }
        menu.FullVersionPanel = New("FullVersionPanel", menu.WorldSelector);
        menu.btnGooglePpay = Button("btnGooglePpay", menu.FullVersionPanel, menu.GooglePlay);
        menu.CreditsPanel = New("CreditsPanel", canvas);
        menu.btnBackCredits = Button("btnBackCredits", menu.CreditsPanel, menu.ButtonBackCredits);
    }

    public static void Level(int world)
    {
        Camera().AddComponent<Vignetting>().enabled = false;
        GameObject background = New("Background");
        background.AddComponent<SpriteRenderer>().sprite = Sprite(worlds[world]);
        background.AddComponent<ScrollSprite>().speed = 0.02f;
        GameObject ambient = New("Ambient");
        ambient.AddComponent<AmbientSoundController>();
        New("Ambient1", ambient).AddComponent<AudioSource>();
        New("Ambient2", ambient).AddComponent<AudioSource>();
        GameObject music = New("Music");
        // Tagged so it can be found with FindGameObjectWithTag; the in-play UI also gets it
        // directly through ui.Music.
        music.tag = "Music";
        music.AddComponent<AudioSource>();

        GameObject board = New("Board");
        board.tag = "Board";
        BoardController bc = board.AddComponent<BoardController>();
        board.AddComponent<AudioSource>();
        board.AddComponent<AudioSource>();
        bc.piecetype = piece;
        // Casts each number in the world's range to a picture type; for sea that is the 10 values
        // 1 to 10.
        bc.pictures = Enumerable.Range(firstPicture[world], firstPicture[world + 1] - firstPicture[world])
            .Select(i => (GameSettings.PictureType)i).ToList();
        // A world with fewer than 20 pictures gets a snapshot of its list appended: sea grows to
        // 20, spc to 32 and fts to 38, while egp keeps its 31.
        if (bc.pictures.Count < 20)
            bc.pictures.AddRange(bc.pictures.ToList());
        bc.clock = 120;
        bc.sndClick = new AudioClip();
        bc.sndStar = new AudioClip();
        bc.sprStar = Sprite("starOn");

        bc.canvas = New("Canvas");
        bc.canvas.AddComponent<Canvas>();
        InPlayUIController ui = bc.canvas.AddComponent<InPlayUIController>();
        ui.Music = music;
        GameObject clock = New("Clock", bc.canvas);
        clock.AddComponent<Text>();
        clock.AddComponent<AudioSource>();
        clock.AddComponent<ClockController>();
        ui.btnReady = Button("btnReady", bc.canvas, ui.Ready, "READY");
        bc.StartInfoPanel = New("StartInfoPanel", bc.canvas);
        bc.WorldNameLabel = Label("WorldNameLabel", bc.StartInfoPanel);
        bc.LevelLabel = Label("LevelLabel", bc.StartInfoPanel);
        bc.ButtonesPanel = New("ButtonesPanel", bc.canvas);
        // Twinkling adds a TwinkleButton with blink off to each of the three buttons; Next is then
        // hidden, so only Back and Restart show at the start.
        ui.btnBack = Twinkling(Button("btnBack", bc.ButtonesPanel, ui.Back));
        ui.btnRestart = Twinkling(Button("btnRestart", bc.ButtonesPanel, ui.Restart));
        ui.btnNext = Twinkling(Button("btnNext", bc.ButtonesPanel, ui.Next));
        ui.btnNext.SetActive(false);
        bc.ResultPanel = New("ResultPanel", bc.canvas);
        bc.ResultPanel.AddComponent<Image>();
        New("Star1", bc.ResultPanel).AddComponent<Image>().sprite = Sprite("starOff");
        New("Star2", bc.ResultPanel).AddComponent<Image>().sprite = Sprite("starOff");
        New("Star3", bc.ResultPanel).AddComponent<Image>().sprite = Sprite("starOff");
        bc.scoreText = Label("ScoreText", bc.ResultPanel);
        bc.ResultPanel.SetActive(false);
        ui.QuitPopupPanel = New("QuitPopupPanel", bc.canvas);
        ui.btnYes = Button("btnYes", ui.QuitPopupPanel, ui.Quit);
        ui.btnNo = Button("btnNo", ui.QuitPopupPanel, ui.Resume);
        ui.QuitPopupPanel.SetActive(false);
    }

    /// <summary>
    /// Template for a board piece: its controller holds a one-second tap effect prefab and a
    /// two-second match effect prefab, under it sit Back, Front and an empty Picture child.
    /// </summary>
    static GameObject Piece()
    {
        GameObject g = New("Piece");
        PieceController pc = g.AddComponent<PieceController>();
        pc.TapPrefab = Host.Prefab(Effect("Tap", 1));
        pc.MatchedPrefab = Host.Prefab(Effect("Matched", 2));
        pc.sndMatched = new AudioClip();
        g.AddComponent<Animator>();
        g.AddComponent<AudioSource>();
        New("Back", g).AddComponent<SpriteRenderer>().sprite = Sprite("back");
        New("Front", g).AddComponent<SpriteRenderer>().sprite = Sprite("front");
        GameObject picture = New("Picture", g);
        picture.AddComponent<SpriteRenderer>();
        picture.AddComponent<PictureController>();
        return g;
    }

    static GameObject DecoPiece()
    {
        GameObject g = New("DecoPiece");
        g.AddComponent<SpriteRenderer>();
        MenuDecoPieceController deco = g.AddComponent<MenuDecoPieceController>();
        deco.spr = worlds.Select(w => Sprite("piece_" + w)).ToArray();
        deco.piece = New("Picture", g);
        deco.piece.AddComponent<SpriteRenderer>();
        return g;
    }

    /// <summary>
    /// secs is only the DestroyAt time; the emission time is fixed at 0.5 for every effect.
    /// </summary>
    static GameObject Effect(string name, float secs)
    {
        GameObject g = New(name);
        g.AddComponent<EmissionController>().secs = 0.5f;
        New("Particles", g).AddComponent<ParticleEmitter>();
        g.AddComponent<DestroyAt>().secs = secs;
        return g;
    }

    static GameObject Camera()
    {
        GameObject g = New("Main Camera");
        g.tag = "MainCamera";
        g.AddComponent<Camera>();
        return g;
    }

    /// <summary>
    /// A null text gives no label, while "" gives an empty one that Host.Show prints as "".
    /// </summary>
    static GameObject Button(string name, GameObject parent, UnityAction onClick, string text = null)
    {
        GameObject g = New(name, parent);
        g.AddComponent<Image>();
        g.AddComponent<Button>().onClick.AddListener(onClick);
        if (text != null)
            Label("Text", g).GetComponent<Text>().text = text;
        return g;
    }

    static GameObject Twinkling(GameObject button)
    {
        button.AddComponent<TwinkleButton>().blink = false;
        return button;
    }

    static GameObject Label(string name, GameObject parent)
    {
        GameObject g = New(name, parent);
        g.AddComponent<Text>();
        return g;
    }

    static GameObject New(string name, GameObject parent = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
            g.transform.parent = parent.transform;
        return g;
    }

    /// <summary>
    /// Blank sprite carrying only its name, which Host.Show prints in brackets.
    /// </summary>
    static Sprite Sprite(string name) => new Sprite { name = name };
}

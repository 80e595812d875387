using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the player does: its scenes, buttons, taps and frames.
/// </summary>
static class Play
{
    // A new run: the board starts on hold, as its static field does.
    public static void Start(string prefsFile = null)
    {
        BoardController.state = BoardController.BoardState.OnHold;
        Host.Start(Scenes.Register, prefsFile);
        Host.Run(2 / 60f);
    }

    public static void Click(string name, float seconds = 0.3f)
    {
        Assert.True(Host.Click(name), name);
        Host.Run(seconds);
    }

    // Loads a level behind the menu, with the first seed whose board holds the wanted picture and passes the check.
    public static BoardController Level(string name, GameSettings.PictureType need = GameSettings.PictureType.Undefined,
        System.Func<PieceController[], bool> check = null)
    {
        for (int seed = 1; ; seed++)
        {
            Random.seed = seed;
            Application.LoadLevel(name);
            Host.Run(2 / 60f);
            if ((need == GameSettings.PictureType.Undefined || Of(need).Length > 0) && (check == null || check(Pieces)))
                return Object.FindObjectOfType<BoardController>();
        }
    }

    public static PieceController[] Pieces => Object.FindObjectOfType<BoardController>().GetComponentsInChildren<PieceController>();

    public static PieceController[] Of(GameSettings.PictureType type) => Pieces.Where(p => p.type == type).ToArray();

    public static void Tap(PieceController p)
    {
        Assert.True(Host.Tap(p.transform.position.x, p.transform.position.y));
        Host.Frame();
    }

    public static void Match(PieceController a, PieceController b, float seconds = 0.2f)
    {
        Tap(a);
        Tap(b);
        Host.Run(seconds);
    }

    public static void MatchAll()
    {
        while (BoardController.matches < 20)
        {
            PieceController a = Pieces.First(p => p.state == PieceController.PieceState.Hidden);
            Match(a, Pieces.First(p => p != a && p.type == a.type && p.state == PieceController.PieceState.Hidden));
        }
    }
}

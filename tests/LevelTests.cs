/*
 * These tests take the first sea level, and every level scene, through the menu with Play and
 * Host, then check the board, the clock, pair matching, running out of time, completing the board
 * and the pause popup. Every test first calls Play.Start, either directly or through FirstLevel,
 * because state carries over between tests: the static BoardController fields (state, matches, p1)
 * and the saved PlayerPrefs. Host.Run advances game time between steps. Each assertion depends on
 * how many seconds were run before it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = PieceController.PieceState;

public class LevelTests
{
    /// <summary>
    /// This looks the controller up again on every access, so after a level reloads it returns the
    /// new scene's controller, not the destroyed one.
    /// </summary>
    static InPlayUIController UI => Object.FindObjectOfType<InPlayUIController>();

    /// <summary>
    /// This takes the player's route from the menu: Play, then the first world, then its first
    /// level. Each Click runs 0.3 s by default, which is enough for each scene to load.
    /// </summary>
    static BoardController FirstLevel()
    {
        Play.Start();
        Play.Click("btnPlay");
        Play.Click("World0");
        Play.Click("Level0");
        return Object.FindObjectOfType<BoardController>();
    }

    [Fact]
    public void Level0OpensSea0WithTwentyPairs()
    {
        BoardController bc = FirstLevel();
        Assert.Equal("sea_0", Application.loadedLevelName);
        // Forty distinct (x, y) grid positions show that every piece has a place of its own.
        Assert.Equal(40, Play.Pieces.Select(p => (p.posX(), p.posY())).Distinct().Count());
        // An even count for every picture type means the 40 pieces split into pairs, 20 of them.
        Assert.All(Play.Pieces.GroupBy(p => p.type), g => Assert.Equal(0, g.Count() % 2));
        // The third SpriteRenderer under a piece shows its picture. That sprite is named by the
        // integer value of the piece's type.
        Assert.All(Play.Pieces, p => Assert.Equal(((int)p.type).ToString(), p.GetComponentsInChildren<SpriteRenderer>()[2].sprite.name));
        Assert.Equal("Sea", bc.WorldNameLabel.GetComponent<Text>().text);
        Assert.Equal("1", bc.LevelLabel.GetComponent<Text>().text);
    }

    [Fact]
    public void EverySceneLoadsAndPlaysWithoutAnError()
    {
        Play.Start();
        // This loads scenes 2 through 41 by index, 40 scenes in all. The 0.1 s run gives each
        // board time to fill before its pieces are counted.
        for (int scene = 2; scene < 42; scene++)
        {
            Application.LoadLevel(scene);
            Host.Run(0.1f);
            Assert.Equal(40, Play.Pieces.Length);
            Play.Click("btnReady");
            Play.MatchAll();
            Host.Run(1);
        }
        // Errors from all 40 scenes are collected over the whole loop, so a single check at the
        // end covers every scene.
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheClockCountsDownOnlyAfterReady()
    {
        BoardController bc = FirstLevel();
        // Three seconds pass before Ready, yet the clock still reads 120, and a tap does not flip
        // a piece. So neither the clock nor tapping works until Ready.
        Host.Run(3);
        Assert.Equal(120, bc.clock);
        Play.Tap(Play.Pieces[0]);
        Assert.Equal(State.Hidden, Play.Pieces[0].state);
        // The wait is 3.05 s, so the clock goes from 120 to 117: three whole seconds. The label
        // shows 117 as minutes and seconds, "1:57".
        Play.Click("btnReady", 3.05f);
        Assert.Equal(117, bc.clock);
        Assert.False(bc.StartInfoPanel.activeInHierarchy);
        Assert.Equal("1:57", UI.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void AMatchingPairStaysAndADifferentPairTurnsBack()
    {
        FirstLevel();
        Play.Click("btnReady");
        PieceController[] fish = Play.Of(GameSettings.PictureType.BlueFish);
        // A matching pair stays flipped and raises the static matches counter to 1.
        Play.Match(fish[0], fish[1], 1);
        Assert.Equal(1, BoardController.matches);
        Assert.All(fish.Take(2), p => Assert.Equal(State.Flipped, p.state));
        PieceController crab = Play.Of(GameSettings.PictureType.RedCrab)[0];
        // After 0.3 s the mismatched crab is still face up. After another 0.8 s, 1.1 s in all,
        // both pieces have turned back, matches is still 1 and the selection p1 has been cleared.
        Play.Match(fish[2], crab, 0.3f);
        Assert.Equal(State.Flipped, crab.state);
        Host.Run(0.8f);
        Assert.Equal(State.Hidden, crab.state);
        Assert.Equal(State.Hidden, fish[2].state);
        Assert.Equal(1, BoardController.matches);
        Assert.True(BoardController.p1 == null);
    }

    [Fact]
    public void TimeOutShowsABlinkingRestartAndNoNext()
    {
        BoardController bc = FirstLevel();
        // After 121 s from Ready the 120 s clock has reached 0, and the board is back OnHold.
        Play.Click("btnReady", 121);
        Assert.Equal(0, bc.clock);
        Assert.Equal(BoardController.BoardState.OnHold, BoardController.state);
        Assert.True(UI.btnRestart.activeInHierarchy);
        Assert.False(UI.btnNext.activeInHierarchy);
        // The restart button's alpha changes over one second, so it blinks. The back button stays
        // fully opaque at 1.
        float alpha = UI.btnRestart.GetComponent<Image>().color.a;
        Host.Run(1);
        Assert.NotEqual(alpha, UI.btnRestart.GetComponent<Image>().color.a);
        Assert.Equal(1, UI.btnBack.GetComponent<Image>().color.a);
        // Restart reloads the same level, sea_0, and a new BoardController starts again at 120.
        Play.Click("btnRestart", 0.6f);
        Assert.Equal("sea_0", Application.loadedLevelName);
        Assert.Equal(120, Object.FindObjectOfType<BoardController>().clock);
    }

    [Fact]
    public void CompletingTheBoardCountsTheScoreOpensLevel2AndNextLoadsIt()
    {
        BoardController bc = FirstLevel();
        Play.Click("btnReady");
        Play.MatchAll();
        Host.Run(5);
        int score = PlayerPrefs.GetInt("sea_0", -1);
        // Completing the board right after Ready scores between 90 and 119. The world total "sea"
        // had no earlier value, so it equals this score.
        Assert.InRange(score, 90, 119);
        Assert.Equal(score, PlayerPrefs.GetInt("sea", -1));
        Assert.Equal(3, PlayerPrefs.GetInt("sea_0Stars", -1));
        Assert.Equal("SCORE: " + score, bc.scoreText.GetComponent<Text>().text);
        // A stars key of 0 for sea_1 opens the next level. An absent key would read back as the
        // default, -1.
        Assert.Equal(0, PlayerPrefs.GetInt("sea_1Stars", -1));
        Assert.True(UI.btnNext.activeInHierarchy);
        // The last pair stays selected after the board is left.
        GameObject stale = BoardController.p1;
        // The old pieces are destroyed when the next level loads. The stale reference then
        // compares equal to null under Unity-style equality, even though the static field still
        // holds it.
        Play.Click("btnNext", 0.6f);
        Assert.Equal("sea_1", Application.loadedLevelName);
        Assert.True(stale == null);
        Play.Click("btnReady");
        // On the new level the first tap selects a piece, so the selection and the Playing state
        // are fresh.
        Play.Tap(Play.Pieces[0]);
        Assert.Equal(Play.Pieces[0].gameObject, BoardController.p1);
        Assert.Equal(BoardController.BoardState.Playing, BoardController.state);
    }

    [Fact]
    public void EscapePausesNoResumesAndYesGoesToTheMenu()
    {
        BoardController bc = FirstLevel();
        // After 1.05 s from Ready the clock reads 119. Three seconds with the popup open leave it
        // at 119, and a tap does nothing, so the game is paused.
        Play.Click("btnReady", 1.05f);
        Host.Press(KeyCode.Escape);
        Host.Run(3);
        Assert.True(UI.QuitPopupPanel.activeInHierarchy);
        Assert.Equal(119, bc.clock);
        Play.Tap(Play.Pieces[0]);
        Assert.Equal(State.Hidden, Play.Pieces[0].state);
        // Closing the popup with No resumes the clock: 2.05 s more bring it from 119 to 117.
        Play.Click("btnNo", 2.05f);
        Assert.False(UI.QuitPopupPanel.activeInHierarchy);
        Assert.Equal(117, bc.clock);
        Host.Press(KeyCode.Escape);
        // One frame lets the Escape press open the popup before Yes is clicked.
        Host.Frame();
        Play.Click("btnYes", 0.6f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void EffectsOfALevelEndThemselves()
    {
        FirstLevel();
        Play.Click("btnReady");
        PieceController[] fish = Play.Of(GameSettings.PictureType.BlueFish);
        Play.Match(fish[0], fish[1]);
        EmissionController effect = Object.FindObjectOfType<EmissionController>();
        // Matching a pair creates an EmissionController whose emitter is on at first and stops
        // within 0.4 s. Two seconds later no DestroyAt object is left.
        Assert.True(effect.GetComponentInChildren<ParticleEmitter>().emit);
        Host.Run(0.4f);
        Assert.False(effect.GetComponentInChildren<ParticleEmitter>().emit);
        Host.Run(2);
        Assert.Null(Object.FindObjectOfType<DestroyAt>());
    }
}

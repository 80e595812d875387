/*
 * These tests check the score rules after a level ends: how many stars a score earns, how a level
 * score feeds the world total, and how the tenth level opens the next world. Complete presses
 * Ready, waits a chosen time to lower the score, and matches every pair. It then runs frames until
 * the end panel appears and reads back the saved score.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    static InPlayUIController UI => Object.FindObjectOfType<InPlayUIController>();

    static int Complete(float waitAfterReady)
    {
        Play.Click("btnReady", waitAfterReady);
        Play.MatchAll();
        // The result panel appears some frames after the last match, so frames run until it does.
        while (!Object.FindObjectOfType<BoardController>().ButtonesPanel.activeInHierarchy)
            Host.Frame();
        return PlayerPrefs.GetInt(Application.loadedLevelName, -1);
    }

    /// <summary>
    /// The first Image in the result panel is not a star. The three after it are the stars.
    /// </summary>
    static string[] ResultStars => Object.FindObjectOfType<BoardController>().ResultPanel.GetComponentsInChildren<Image>()
        .Skip(1).Select(i => i.sprite.name).ToArray();

    [Fact]
    public void StarsFollowTheThresholdsAndAReplayReplacesTheLevelScoreInTheWorldTotal()
    {
        Play.Start();
        // The world total of 300 already includes an earlier score of 50 for this level.
        PlayerPrefs.SetInt("sea", 300);
        PlayerPrefs.SetInt("sea_0", 50);
        Play.Level("sea_0");
        // Waiting 85 s before matching gives a score from 20 to 39, which earns one star.
        int score = Complete(85);
        Assert.InRange(score, 20, 39);
        Assert.Equal(1, PlayerPrefs.GetInt("sea_0Stars", -1));
        Assert.Equal(new[] { "starOn", "starOff", "starOff" }, ResultStars);
        // The old level score is replaced, not added: 300 - 50 + score = 250 + score.
        Assert.Equal(250 + score, PlayerPrefs.GetInt("sea", -1));
        Play.Click("btnRestart", 0.6f);
        // A replay after 65 s scores 40 to 59, which earns two stars. The total becomes 250 +
        // replay.
        int replay = Complete(65);
        Assert.InRange(replay, 40, 59);
        Assert.Equal(2, PlayerPrefs.GetInt("sea_0Stars", -1));
        Assert.Equal(new[] { "starOn", "starOn", "starOff" }, ResultStars);
        Assert.Equal(250 + replay, PlayerPrefs.GetInt("sea", -1));
    }

    [Fact]
    public void TheTenthLevelOpensTheNextWorldInsteadOfANextLevel()
    {
        Play.Start();
        Play.Level("sea_9");
        Complete(0.3f);
        // Finishing sea_9 opens Egypt's first level with a key of 0. It creates no sea_10 key,
        // which reads back as -1.
        Assert.Equal(0, PlayerPrefs.GetInt("egp_0Stars", -1));
        Assert.Equal(-1, PlayerPrefs.GetInt("sea_10Stars", -1));
        Assert.Contains("NewWorldUnlocked(Clone)", Host.Show());
        Assert.False(UI.btnNext.activeInHierarchy);
        // There is no Next button. Instead, Back blinks and leads to the world list, where World1
        // can now be clicked.
        Assert.True(UI.btnBack.GetComponent<TwinkleButton>().blink);
        Play.Click("btnBack", 0.6f);
        Play.Click("btnPlay");
        Assert.True(Host.Click("World1"));
    }
}

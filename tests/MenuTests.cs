/*
 * These tests check the menu scene: how start-up fills Globals, the sound and music toggles
 * surviving a menu reload, credits and exit, and world and level selection driven by saved
 * PlayerPrefs. They also check the full-version panel for another open world, progress saved to a
 * file between runs, and the decorative pieces. Each test calls Play.Start first so that menu
 * state and saved values begin fresh. Some tests write PlayerPrefs before clicking, because the
 * menu reads them when it builds the world and level lists.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// This finds the controller again on every access, so after Menu reloads it returns the new
    /// scene's controller.
    /// </summary>
    static MenuController Menu => Object.FindObjectOfType<MenuController>();

    /// <summary>
    /// A button's label is the first Text found among its active children.
    /// </summary>
    static string Label(GameObject button) => button.GetComponentInChildren<Text>().text;

    [Fact]
    public void StartFillsGlobalsAndLoadsTheMenu()
    {
        Play.Start();
        // The atlas holds 76 entries keyed by name, and each entry's name matches its key.
        Assert.Equal(76, Globals.Atlas.Count);
        Assert.Equal("76", Globals.Atlas["76"].name);
        Assert.Equal(new[] { "sea", "egp", "spc", "fts" }, Globals.worldNames.Take(4));
        Assert.Equal(new[] { "Sea", "Egypt", "Space", "Fantasy" }, Globals.worldNames.Take(4).Select(w => Globals.worldDescriptions[w]));
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Menu.Main.activeInHierarchy);
        Assert.False(Menu.WorldSelector.activeInHierarchy);
        // The first level is open with 0 stars from the start. An absent key would read back as
        // the default, -1.
        Assert.Equal(0, PlayerPrefs.GetInt("sea_0Stars", -1));
    }

    [Fact]
    public void SoundAndMusicToggleAndStaySetForTheNextMenu()
    {
        Play.Start();
        // The menu's second AudioSource plays the music.
        AudioSource music = Menu.GetComponents<AudioSource>()[1];
        Assert.Equal("SOUND ON", Label(Menu.btnToggleSound));
        Assert.True(music.isPlaying);
        // Turning sound off sets AudioListener.volume to 0. Turning music off clears
        // GameSettings.Music and stops the music source.
        Play.Click("btnToggleSound");
        Play.Click("btnToggleMusic");
        Assert.Equal(0, AudioListener.volume);
        Assert.False(GameSettings.Instance().Music);
        Assert.False(music.isPlaying);
        // The menu is reloaded by name and run for two frames. The new labels read OFF, so the
        // settings outlive the scene load.
        Application.LoadLevel("Menu");
        Host.Run(2 / 60f);
        Assert.Equal("SOUND OFF", Label(Menu.btnToggleSound));
        Assert.Equal("MUSIC OFF", Label(Menu.btnToggleMusic));
        // Toggling both again restores volume 1 and music. The reloaded menu's own music source
        // plays again.
        Play.Click("btnToggleSound");
        Play.Click("btnToggleMusic");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(GameSettings.Instance().Music);
        Assert.Equal("MUSIC ON", Label(Menu.btnToggleMusic));
        Assert.True(Menu.GetComponents<AudioSource>()[1].isPlaying);
    }

    [Fact]
    public void CreditsOpenAndCloseAndExitEndsTheRun()
    {
        Play.Start();
        Play.Click("btnCredits");
        Assert.True(Menu.CreditsPanel.activeInHierarchy);
        Assert.False(Menu.Main.activeInHierarchy);
        Play.Click("btnBackCredits");
        Assert.False(Menu.CreditsPanel.activeInHierarchy);
        Assert.True(Menu.Main.activeInHierarchy);
        // Exit sets Host.quit.
        Play.Click("btnExit");
        Assert.True(Host.quit);
    }

    [Fact]
    public void PlayShowsWorldScoresAndOpensWorldsWithAFirstLevelEntry()
    {
        Play.Start();
        // Only world scores are set here. The start-up run already gave sea_0 a stars key, and
        // this test gives spc_0 one.
        PlayerPrefs.SetInt("sea", 250);
        PlayerPrefs.SetInt("spc", 40);
        PlayerPrefs.SetInt("spc_0Stars", 0);
        Play.Click("btnPlay");
        Button[] worlds = Menu.btnWorldPanel.GetComponentsInChildren<Button>();
        // Each world button shows its saved total, or 0 when there is none. Only the two worlds
        // with a first-level stars key, sea and spc, can be pressed, so World1 cannot be clicked.
        Assert.Equal(new[] { "250", "0", "40", "0" }, worlds.Select(b => Label(b.gameObject)));
        Assert.Equal(new[] { true, false, true, false }, worlds.Select(b => b.interactable));
        Assert.False(Host.Click("World1"));
    }

    [Fact]
    public void World0ListsLevelsWithLocksAndStars()
    {
        Play.Start();
        // Level 1 is given 2 stars and level 2 is given 3. Level 3 has no key.
        PlayerPrefs.SetInt("sea_1Stars", 2);
        PlayerPrefs.SetInt("sea_2Stars", 3);
        Play.Click("btnPlay");
        Play.Click("World0");
        Assert.True(Menu.LevelSelectorPanel.activeInHierarchy);
        Assert.False(Menu.WorldSelectorScrollRect.activeInHierarchy);
        // The first Image under each level button has no sprite. The star or lock images follow
        // it.
        string[] Sprites(int level) => Menu.LevelButton[level].GetComponentsInChildren<Image>().Select(i => i.sprite?.name).ToArray();
        // Level 0 has a stars key of 0, so it shows three empty stars. Level 3 has no key, so it
        // shows only a lock, has no number text and cannot be pressed.
        Assert.Equal(new[] { null, "starOff", "starOff", "starOff" }, Sprites(0));
        Assert.Equal(new[] { null, "starOn", "starOn", "starOff" }, Sprites(1));
        Assert.Equal(new[] { null, "starOn", "starOn", "starOn" }, Sprites(2));
        Assert.Equal(new[] { null, "lock" }, Sprites(3));
        // Level buttons are numbered from 1, so index 1 shows "2".
        Assert.Equal("2", Label(Menu.LevelButton[1]));
        Assert.Null(Menu.LevelButton[3].GetComponentInChildren<Text>());
        Assert.Equal(new[] { true, true, true, false }, Menu.LevelButton.Take(4).Select(b => b.GetComponent<Button>().interactable));
    }

    [Fact]
    public void AnotherOpenWorldShowsTheFullVersionPanel()
    {
        Play.Start();
        // The stars key makes the Egypt world open. Clicking it shows the full-version panel
        // instead of its levels, so Level0 cannot be clicked.
        PlayerPrefs.SetInt("egp_0Stars", 0);
        Play.Click("btnPlay");
        Play.Click("World1");
        Assert.True(Menu.FullVersionPanel.activeInHierarchy);
        Assert.False(Menu.LevelSelectorPanel.activeInHierarchy);
        Assert.False(Host.Click("Level0"));
        // This button opens a market link through Application.OpenURL, which stores it in
        // Host.url.
        Play.Click("btnGooglePpay");
        Assert.StartsWith("market://details?id=", Host.url);
        // The first Back returns from the full-version panel to the world list, and the second
        // returns to the main panel without loading another scene.
        Play.Click("btnBack");
        Assert.True(Menu.WorldSelectorScrollRect.activeInHierarchy);
        Assert.False(Menu.FullVersionPanel.activeInHierarchy);
        Play.Click("btnBack");
        Assert.True(Menu.Main.activeInHierarchy);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void SavedProgressOpensTheNextRunOnItsWorld()
    {
        // A random file in the temp folder holds the saved values for both runs.
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Play.Start(file);
        // Setting a key also writes the file. The second Start reads it back, and only after that
        // is the file deleted.
        PlayerPrefs.SetInt("egp_0Stars", 0);
        Play.Start(file);
        File.Delete(file);
        // With Egypt opened by the saved key, the new run's menu shows background bg1 and makes
        // World1 pressable.
        Assert.Equal("bg1", Menu.Background.GetComponent<SpriteRenderer>().sprite.name);
        Play.Click("btnPlay");
        Assert.True(Menu.btnWorldPanel.GetComponentsInChildren<Button>()[1].interactable);
    }

    [Fact]
    public void DecoPiecesFadeInAndEndThemselves()
    {
        Play.Start();
        // After 3.1 s a decorative piece exists. Its alpha rises over the next second, and six
        // seconds later it is destroyed, so it compares equal to null.
        Host.Run(3.1f);
        MenuDecoPieceController deco = Object.FindObjectOfType<MenuDecoPieceController>();
        float alpha = deco.renderer.material.color.a;
        Host.Run(1);
        Assert.True(deco.renderer.material.color.a > alpha);
        Host.Run(6);
        Assert.True(deco == null);
    }
}

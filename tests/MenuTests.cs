/*
 * Drives the game's menus through scripted input and checks what each screen does: keyboard and
 * pointer navigation, the screen stack behind Back, pausing and Escape, the settings page with its
 * Apply and Back rules, and keeping coins and settings in the save file. Each test starts with
 * StartGame and feeds commands such as press, hold, point, click and wait to Run. It then reads
 * live objects, Time, Screen, PlayerPrefs and the save file at SavePath. LoadSave reads that file
 * through a fresh SaveData, so it sees only what has been written to disk.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using Xunit;

public class MenuTests : GameTest
{
    static string Selected()
    {
        // Returns the name of the object holding UI focus; with nothing selected,
        // currentSelectedGameObject is null and this throws.
        return EventSystem.current.currentSelectedGameObject.name;
    }

    string SavePath => Path.Combine(m_dataPath, "save.dat");

    SaveData.SaveGameData LoadSave()
    {
        SaveData data = new SaveData(SavePath);
        data.Load();
        return data.m_saveData;
    }

    /// <summary>
    /// Bloom is expected to switch on or off on all three post-processing behaviours together, so
    /// tests check the whole set.
    /// </summary>
    static PostProcessingBehaviour[] Blooms()
    {
        Settings s = Settings.m_instance;
        return new[] { s.m_ppb1, s.m_ppb2, s.m_ppb3 };
    }

    [Fact]
    public void KeysMoveTheSelectionAndPressOncePerPressPointingSelectsClickingPresses()
    {
        StartGame();
        Assert.Equal("Play", Selected());
        Run("press DownArrow");
        Assert.Equal("Settings", Selected());
        // Holding DownArrow for 5 frames moves only one step, from Settings to About, so a held
        // key counts as a single press.
        Run("hold DownArrow 5", "wait 1");
        Assert.Equal("About", Selected());
        Run("press UpArrow", "press UpArrow");
        Assert.Equal("Play", Selected());
        // Holding Return likewise activates Play once: the ship menu opens with Ship 1 focused,
        // but no game starts.
        Run("hold Return 5", "wait 1");
        Assert.True(MenuManager.m_instance.m_shipMenu.activeSelf);
        Assert.Equal("Ship 1", Selected());
        Assert.False(MenuManager.m_instance.IsInGame());
        // Pointing only moves focus; Return then activates the pointed item.
        Run("point Back");
        Assert.Equal("Back", Selected());
        Run("press Return");
        Assert.True(MenuManager.m_instance.m_mainMenu.activeSelf);
        Run("click About");
        Assert.True(MenuManager.m_instance.m_aboutMenu.activeSelf);
    }

    [Fact]
    public void MainMenuShowsEachMenuOnTopBackReturnsAndExitEndsTheProgram()
    {
        StartGame();
        MenuManager menus = MenuManager.m_instance;
        foreach ((string item, GameObject menu) in new[] { ("Play", menus.m_shipMenu), ("Settings", menus.m_settingsMenu), ("About", menus.m_aboutMenu) })
        {
            Run("click " + item);
            Assert.True(menu.activeSelf);
            Assert.False(menus.m_mainMenu.activeSelf);
            // The stack holds the main menu plus the opened screen, so 2; Back pops it back to 1.
            Assert.Equal(2, menus.ScreensInStack());
            Run("click Back");
            Assert.False(menu.activeSelf);
            Assert.True(menus.m_mainMenu.activeSelf);
            Assert.Equal(1, menus.ScreensInStack());
        }
        Run("click Settings");
        // Opening Settings from the main menu also sets the time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        Run("click Back", "click Exit", "wait 1");
        // After Exit, Time.time no longer advances over five more frames, which is taken as the
        // program having ended.
        float time = Time.time;
        Run("wait 5");
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void PauseFreezesTimeOnTheUICameraAndResumesSettingsKeepItPausedMainMenuClearsTheGame()
    {
        StartGame();
        Play(1);
        MenuManager menus = MenuManager.m_instance;
        CameraManager cameras = CameraManager.m_instance;
        Run("press Escape");
        Assert.True(menus.m_pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(cameras.m_uiCamera.gameObject.activeSelf);
        Assert.False(cameras.m_gameCamera.gameObject.activeSelf);
        Run("press Escape");
        Assert.False(menus.m_pauseMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(cameras.m_gameCamera.gameObject.activeSelf);
        // Settings opened from the pause menu keeps time frozen, and Back returns to the pause
        // menu rather than the main menu.
        Run("press Escape", "click Settings");
        Assert.True(menus.m_settingsMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("click Back");
        Assert.True(menus.m_pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("click Resume");
        Assert.False(menus.m_pauseMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(cameras.m_gameCamera.gameObject.activeSelf);
        Run("wait 130");
        // Forcing wave 3 after 130 frames is expected to put enemies in play before leaving for
        // the main menu.
        Set(GM.m_instance, "m_wave", 3);
        Assert.NotEmpty(Object.FindObjectsOfType<Enemy>());
        Run("press Escape", "click Main menu", "wait 1");
        Assert.True(menus.m_mainMenu.activeSelf);
        Assert.False(menus.IsInGame());
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
        Assert.Null(GameObject.Find("Star(Clone)"));
        Assert.Equal(0, GM.m_instance.GetWave());
        // Counts the trails at the menu, then checks that a new game run for 120 frames ends with
        // the same count.
        int trails = Object.FindObjectsOfType<Trail>().Length;
        Play(1);
        Run("wait 120");
        Assert.Equal(trails, Object.FindObjectsOfType<Trail>().Length);
    }

    [Fact]
    public void EscapeBacksOutOfMenusAndPausesOnlyInGame()
    {
        StartGame();
        MenuManager menus = MenuManager.m_instance;
        Run("click About", "press Escape");
        Assert.True(menus.m_mainMenu.activeSelf);
        Run("press Escape");
        Assert.True(menus.m_mainMenu.activeSelf);
        Assert.False(menus.m_pauseMenu.activeSelf);
        Play(1);
        // In game, Escape from Settings goes back to the pause menu and stays paused instead of
        // resuming.
        Run("press Escape", "click Settings", "press Escape");
        Assert.True(menus.m_pauseMenu.activeSelf);
        Assert.False(menus.m_settingsMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void EscapeHeldPausesOnlyOnce()
    {
        StartGame();
        Play(1);
        // Escape held for 4 frames pauses once; if it toggled on every frame, four toggles would
        // end unpaused.
        Run("hold Escape 4");
        Assert.True(MenuManager.m_instance.m_pauseMenu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void SettingsChangeResolutionTogglesAndVolumesApplyKeepsBackRevertsAndSaves()
    {
        StartGame();
        Run("click Settings");
        Assert.Equal("Resolution", Selected());
        Assert.Equal("1920x1080", TextOf("Resolution"));
        // The resolution starts at 1920x1080. One LeftArrow steps to 1600x900, stores index 1 in
        // PlayerPrefs and resizes the screen at once.
        Run("press LeftArrow");
        Assert.Equal("1600x900", TextOf("Resolution"));
        Assert.Equal(1, PlayerPrefs.GetInt("Resolution"));
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        // DownArrow moves focus to the Fullscreen toggle, and Return switches it off.
        Run("press DownArrow", "press Return");
        Assert.False(Screen.fullScreen);
        Run("click Bloom", "click Autofire");
        Assert.All(Blooms(), b => Assert.False(b.enabled));
        // Both volumes start at 1.0. For SFX, the RightArrow press is clamped at 1.0, so one
        // LeftArrow still leaves 0.9.
        Run("point Music Volume", "press LeftArrow", "point SFX Volume", "press RightArrow", "press LeftArrow");
        Assert.Equal(0.9f, MusicManager.m_instance.m_music.volume, 3);
        Assert.Equal(0.9f, Get<float>(sfxmanager.m_instance, "m_vol"), 3);
        // Apply commits the current state. The resolution and fullscreen changes after it take
        // effect at once, but Back reverts them to the applied 1600x900 windowed.
        Run("click Apply", "point Resolution", "press LeftArrow", "click Fullscreen");
        Assert.Equal((1280, true), (Screen.width, Screen.fullScreen));
        Run("click Back");
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(("1600x900", 1), (Settings.m_instance.m_resolutionText.text, PlayerPrefs.GetInt("Resolution")));
        // The file holds the applied values: windowed, bloom off, autofire on.
        SaveData.SaveGameData save = LoadSave();
        Assert.Equal((false, false, true), (save.m_fullscreen, save.m_bloom, save.m_autofire));
    }

    [Fact]
    public void ResolutionStaysAtTheEndsAndBackWithoutApplyRestoresTheOldOneAndSaves()
    {
        StartGame();
        // RightArrow at 1920x1080 does nothing, and three LeftArrows stop at 1280x720, index 0, so
        // the list is clamped at both ends.
        Run("click Settings", "press RightArrow");
        Assert.Equal("1920x1080", TextOf("Resolution"));
        Run("press LeftArrow", "press LeftArrow", "press LeftArrow");
        Assert.Equal("1280x720", TextOf("Resolution"));
        Assert.Equal(0, PlayerPrefs.GetInt("Resolution"));
        // Nothing is written before Back. Back without Apply restores 1920x1080 and still writes
        // the save file.
        Assert.False(File.Exists(SavePath));
        Run("click Back");
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));
        Assert.True(File.Exists(SavePath));
    }

    [Fact]
    public void CoinsAndSettingsComeBackOnTheNextStart()
    {
        StartGame();
        // Coins are changed only in memory and are expected to reach disk when Back saves the
        // settings.
        SteamScript.m_instance.GetSaveData().m_coins = 12;
        Run("click Settings", "click Fullscreen", "click Bloom", "click Autofire", "click Apply", "click Back");
        StartGame();
        Assert.False(Screen.fullScreen);
        Assert.All(Blooms(), b => Assert.False(b.enabled));
        Assert.True(Settings.m_instance.m_autofireToggle.isOn);
        Play(1);
        // Coins are shown as six zero-padded digits.
        Assert.Equal("000012", TextOf("Coins"));
    }

    [Fact]
    public void SaveDataDefaultsWithoutAFileAndRoundTrips()
    {
        Directory.CreateDirectory(m_dataPath);
        // With no file, Load gives 0 coins, fullscreen and bloom on, and autofire off.
        SaveData.SaveGameData save = LoadSave();
        Assert.Equal((0, true, true, false), (save.m_coins, save.m_fullscreen, save.m_bloom, save.m_autofire));
        SaveData data = new SaveData(SavePath);
        data.m_saveData = new SaveData.SaveGameData { m_coins = 7, m_fullscreen = false, m_bloom = false, m_autofire = true };
        data.Save();
        save = LoadSave();
        Assert.Equal((7, false, false, true), (save.m_coins, save.m_fullscreen, save.m_bloom, save.m_autofire));
    }
}

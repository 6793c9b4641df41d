/*
 * Starts the program with no scene argument after saving 5 coins. It checks that within three
 * frames the loader is gone and the main menu, music, saved coins, a leaderboard handle and the UI
 * camera are live. It also checks that the intro video is present at first and gone by frame 120.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LoaderLoadsTheGameWithTheMainMenu()
    {
        Directory.CreateDirectory(m_dataPath);
        SaveData save = new SaveData(Path.Combine(m_dataPath, "save.dat"));
        save.m_saveData.m_coins = 5;
        save.Save();
        Start();
        Assert.NotNull(GameObject.Find("Loader"));
        Run("wait 3");
        Assert.Null(GameObject.Find("Loader"));
        Assert.True(MenuManager.m_instance.m_mainMenu.activeInHierarchy);
        Assert.True(MusicManager.m_instance.m_music.isPlaying);
        Assert.Equal(5, SteamScript.m_instance.GetSaveData().m_coins);
        Assert.NotEqual(0UL, Get<SteamLeaderboard_t>(SteamScript.m_instance, "m_leaderboardHandle").m_handle);
        Assert.True(CameraManager.m_instance.m_uiCamera.gameObject.activeSelf);
        Assert.False(CameraManager.m_instance.m_gameCamera.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Intro Video"));
        Run("wait 120");
        Assert.Null(GameObject.Find("Intro Video"));
    }
}

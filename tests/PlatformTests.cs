/*
 * Exercises the platform layer and a set of visuals: the Steam overlay and music player hooks,
 * stats, achievements and leaderboard scores read from and posted to the store, volume stepping,
 * camera letterboxing, shake and bloom flare, menu decorations, the distance-field generator and
 * the wheel demo. Scenes are launched with Start or StartGame, and platform events arrive as steam
 * commands through Run. Store state is set directly with SteamUserStats before frames run.
 * Captured redirects Console.Out around an action so tests can count logged warnings and
 * leaderboard requests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : GameTest
{
    // Runs the action with the console captured and returns what was written.
    static string Captured(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restoring in finally keeps later output going to the real console even if the action
            // throws.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void OverlayFreezesTimeAndRestoresTheScaleItHad()
    {
        StartGame();
        Play(1);
        // A scale other than 1 shows that the overlay restores the scale it found rather than
        // resetting to 1.
        Time.timeScale = 0.5f;
        Run("steam overlay on", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Run("steam overlay off", "wait 1");
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void PlatformMusicPlayerStopsAndStartsGameMusicAndSetsItsVolume()
    {
        StartGame();
        AudioSource music = MusicManager.m_instance.m_music;
        Run("steam music playing", "wait 1");
        Assert.False(music.isPlaying);
        Run("steam music paused", "wait 1");
        Assert.True(music.isPlaying);
        Run("steam volume 0.4", "wait 1");
        Assert.Equal(0.4f, music.volume);
        // A volume changed from code also reaches the music source after a frame, and GetVolume
        // reports it.
        SteamScript.m_instance.ChangeVolume(0.7f);
        Run("wait 1");
        Assert.Equal((0.7f, 0.7f), (music.volume, SteamScript.m_instance.GetVolume()));
    }

    [Fact]
    public void StatsAndAchievementsAreReadFromTheStoreWithAWarningPerMissingAchievement()
    {
        Start("Game");
        // Store state is seeded before the first frame so the script reads it on startup.
        SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_3_2");
        SteamUserStats.SetStat("Enemies Destroyed", 4321);
        SteamUserStats.SetStat("Coins Collected", 12);
        string output = Captured(() => Run("wait 1"));
        Assert.Equal(4321, SteamScript.m_instance.m_enemiesShot);
        Assert.Equal(12, Get<int>(SteamScript.m_instance, "m_coinsCollected"));
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_2));
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_3));
        // Only NEW_ACHIEVEMENT_3_2 is set, and exactly 9 lookup warnings are expected in the
        // captured output.
        Assert.Equal(9, Regex.Matches(output, "Warning: SteamUserStats.GetAchievement failed").Count);
    }

    [Fact]
    public void GameOverListsTheBestPostedScoreAroundTheUser()
    {
        StartGame();
        SteamScript.m_instance.PostScore(42);
        // Of the two posted scores, the board shows only the higher one, 42, on the user's row
        // marked with >.
        SteamScript.m_instance.PostScore(30);
        Run("wait 1");
        MenuManager.m_instance.ShowGameOver();
        Run("wait 2");
        Assert.Equal("> 1 Player 42\n", TextOf("Leaderboard"));
    }

    [Fact]
    public void ScoresFallBackToTheGlobalListOnlyOnceWhenTheUserHasNoEntry()
    {
        StartGame();
        string output = Captured(() =>
        {
            MenuManager.m_instance.ShowGameOver();
            Run("wait 5");
        });
        // With no entry for the user, two GetScores requests are logged over five frames, the
        // first plus one fallback to the global list, and the board stays empty.
        Assert.Equal(2, Regex.Matches(output, "GetScores\\.\\.").Count);
        Assert.Equal("", TextOf("Leaderboard"));
        // Back closes the game-over screen so it can be shown again.
        MenuManager.m_instance.Back();
        output = Captured(() =>
        {
            MenuManager.m_instance.ShowGameOver();
            SteamScript.m_instance.PostScore(7);
            Run("wait 5");
        });
        // The request count stays at 2, and the board now lists the posted 7.
        Assert.Equal(2, Regex.Matches(output, "GetScores\\.\\.").Count);
        Assert.Equal("> 1 Player 7\n", TextOf("Leaderboard"));
    }

    [Fact]
    public void AchievementsUnlockAtTheirThresholds()
    {
        StartGame();
        Play(1);
        SteamScript steam = SteamScript.m_instance;
        // Each threshold is approached from two below. Score 98 goes to 99 with no unlock, and the
        // next increment reaches 100 and unlocks.
        Set(Player.m_instance, "m_score", 98);
        Player.m_instance.IncScore();
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_8));
        Player.m_instance.IncScore();
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_8));
        // Smart bombs, coins and enemies follow the same pattern, with the second call crossing
        // the threshold: coins 998 to 1000, enemies 4998 to 5000 and 9998 to 10000.
        Set(GM.m_instance, "m_sbCollected", 8);
        GM.m_instance.SmartBomb(Vector3.zero);
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_7));
        GM.m_instance.SmartBomb(Vector3.zero);
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_7));
        Set(steam, "m_coinsCollected", 998);
        Player.m_instance.CollectCoin();
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_6));
        Player.m_instance.CollectCoin();
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_6));
        steam.m_enemiesShot = 4998;
        steam.EnemyDestroyed();
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_9));
        steam.EnemyDestroyed();
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_9));
        steam.m_enemiesShot = 9998;
        steam.EnemyDestroyed();
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_10));
        steam.EnemyDestroyed();
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_10));
        // Re-reading stats from the store shows the counters were stored too: 10000 enemies and
        // 1000 coins.
        SteamUserStats.RequestCurrentStats();
        Run("wait 1");
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_0) && Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_10));
        Assert.Equal((10000, 1000), (steam.m_enemiesShot, Get<int>(steam, "m_coinsCollected")));
    }

    [Fact]
    public void VolumeStepsByATenthWithinZeroToOneAndReachTheEffects()
    {
        StartGame();
        AudioSource effect = sfxmanager.m_instance.m_sfx[(int)sfxmanager.SFX.smartbomb];
        Run("click Settings", "point Music Volume", "press LeftArrow");
        Assert.Equal(0.9, MusicManager.m_instance.m_music.volume, 3);
        Run("press RightArrow", "press RightArrow");
        Assert.Equal(1.0, MusicManager.m_instance.m_music.volume, 3);
        Run("point SFX Volume", "press LeftArrow");
        // Playing the effect applies the current SFX volume to its source, so the check comes
        // after Play.
        sfxmanager.m_instance.Play(sfxmanager.SFX.smartbomb);
        Assert.Equal(0.9, effect.volume, 3);
        // Ten steps down from 0.9 would go below zero and are clamped at 0.
        for (int i = 0; i < 10; i++)
            MusicManager.m_instance.ChangeSFXVolume(-1);
        sfxmanager.m_instance.Play(sfxmanager.SFX.smartbomb);
        Assert.Equal(0f, effect.volume);
    }

    [Theory]
    [InlineData(1024, 768, 0f, 0.125f, 1f, 0.75f)]
    [InlineData(2560, 1080, 0.125f, 0f, 0.75f, 1f)]
    public void CameraRectFitsSixteenByNineInTheWindow(int w, int h, float x, float y, float width, float height)
    {
        Start("Game");
        // Worked case: 1024x768 fits a 16:9 area of 1024x576, which is 576/768 = 0.75 of the
        // height with 0.125 bars above and below. 2560x1080 fits 1920x1080, which is 0.75 of the
        // width with 0.125 at each side.
        Run("window " + w + " " + h, "wait 1");
        Rect rect = CameraManager.m_instance.m_uiCamera.rect;
        Assert.Equal(new[] { x, y, width, height }, new[] { rect.x, rect.y, rect.width, rect.height }, (a, b) => Math.Abs(a - b) < 1e-4f);
    }

    [Fact]
    public void CameraShakesAndSettlesAndBloomFlaresAndFadesBack()
    {
        StartGame();
        Play(1);
        GameCamera camera = GameCamera.m_instance;
        BloomModel bloom = camera.GetComponent<PostProcessingBehaviour>().profile.bloom;
        Vector3 home = camera.transform.position;
        camera.Wobble();
        camera.Flare();
        // One frame after Wobble and Flare, the camera is off its start position and bloom is at
        // intensity 2 and threshold 0.1.
        Run("wait 1");
        Assert.NotEqual(home, camera.transform.position);
        Assert.Equal(2f, bloom.settings.bloom.intensity);
        Assert.Equal(0.1f, bloom.settings.bloom.threshold);
        // The shake settles back exactly within ten frames, while bloom needs the following 250 to
        // fade back to about 0.3 and 0.9.
        Run("wait 10");
        Assert.Equal(home, camera.transform.position);
        Run("wait 250");
        Assert.Equal(0.3, bloom.settings.bloom.intensity, 1);
        Assert.Equal(0.9, bloom.settings.bloom.threshold, 1);
    }

    [Fact]
    public void DecorationsPulseColourFadeOrbitAndHide()
    {
        StartGame();
        Image title = GameObject.Find("Title").GetComponent<Image>();
        Transform satellite = GameObject.Find("Satellite").transform;
        Color before = title.color;
        Vector3 orbit = satellite.position;
        Run("wait 30");
        Assert.NotEqual(before, title.color);
        Assert.InRange(title.color.r, 0.6f, 1f);
        Assert.NotEqual(orbit, satellite.position);
        // The satellite keeps a radius of 2 around the planet while it moves.
        Assert.Equal(2f, (satellite.position - GameObject.Find("Planet").transform.position).magnitude, 3);
        Assert.Equal(Color.green, GameObject.Find("Play").GetComponent<Renderer>().material.GetColor("_Color"));
        // The store badges are absent while Exit and the intro video are present; the video is
        // gone 100 frames later.
        Assert.Null(GameObject.Find("Steam Badge"));
        Assert.Null(GameObject.Find("App Store Badge"));
        Assert.NotNull(GameObject.Find("Exit"));
        Assert.NotNull(GameObject.Find("Intro Video"));
        Run("wait 100");
        Assert.Null(GameObject.Find("Intro Video"));
        Play(1);
        Run("wait 70");
        SpriteRenderer trail = UnityEngine.Object.FindObjectsOfType<Trail>()[0].GetComponent<SpriteRenderer>();
        float alpha = trail.color.a;
        Run("wait 10");
        Assert.True(trail.color.a < alpha);
        Run("wait 60");
        // Unity's == reports the destroyed trail as null, so this checks that a faded trail gets
        // destroyed.
        Assert.True(trail == null);
    }

    [Fact]
    public void DistanceFieldIsBlackOnDarkPixelsAndGreyerFartherAway()
    {
        Directory.CreateDirectory(m_dataPath);
        Texture2D input = new Texture2D(16, 16);
        for (int i = 0; i < 256; i++)
            input.SetPixel(i % 16, i / 16, i % 16 < 4 && i / 16 < 4 ? Color.black : Color.white);
        string path = Path.Combine(m_dataPath, "in.png");
        File.WriteAllBytes(path, input.EncodeToPNG());
        string cwd = Directory.GetCurrentDirectory();
        // The generator's uitex.png is read from the data path, so the current directory is
        // switched there and restored in finally.
        Directory.SetCurrentDirectory(m_dataPath);
        try
        {
            Start("SDFGen", path, "16", "16");
            Run("wait 1");
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
        Texture2D output = new Texture2D(1, 1);
        output.LoadImage(File.ReadAllBytes(Path.Combine(m_dataPath, "uitex.png")));
        float[] grey = new[] { 1, 4, 8, 15 }.Select(d => output.GetPixel(d, d).r).ToArray();
        Assert.Equal(0f, grey[0]);
        Assert.True(0f < grey[1] && grey[1] < grey[2] && grey[2] < grey[3], string.Join(" ", grey));
    }

    [Fact]
    public void ArrowKeysSpinTheWheelAndTheDisplayGetsTheClampedMotion()
    {
        Start("Wheel");
        Material display = GameObject.Find("Motion Display").GetComponent<Renderer>().material;
        Transform wheel = GameObject.Find("Wheel").transform;
        // Ten frames of UpArrow give a small motion and rotate the wheel; longer holds clamp the
        // display value at 0.25 and -0.25.
        Run("hold UpArrow 10");
        Assert.InRange(display.GetFloat("_MotionAmount"), 0.01f, 0.1f);
        Assert.NotEqual(Quaternion.identity, wheel.rotation);
        Run("hold UpArrow 120");
        Assert.Equal(0.25f, display.GetFloat("_MotionAmount"));
        Run("hold DownArrow 300");
        Assert.Equal(-0.25f, display.GetFloat("_MotionAmount"));
    }
}

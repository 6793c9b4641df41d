/*
 * Runs the game's scenes through GameTest and checks gameplay by reading and writing the game's
 * private fields by name. Covered here are ship choice and saved settings, thrust, wrapping and
 * blinking, firing and laser volleys, enemy spawning and types, rock splitting, pickups, lives and
 * game over, the HUD and wave progression. Each test begins with StartGame and Play, or with
 * Ready, which adds stopping the EnemySpawner and ending the player's invulnerability. With the
 * spawner stopped, the only enemies are those a test makes with Spawn. Drop, Shoot and Volley set
 * up a pickup, an enemy laser or one press of fire, and Run then advances the frames that let the
 * game react.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using PT = Pickup.PickupType;

public class GameplayTests : GameTest
{
    static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    /// <summary>
    /// A life icon counts as shown only while its Image is enabled; the icons are found by the
    /// names Life 1 to Life 3.
    /// </summary>
    static bool Life(int i)
    {
        return GameObject.Find("Life " + i).GetComponent<Image>().enabled;
    }

    // In game with that ship, the spawner stopped and the player vulnerable and able to fire.
    void Ready(int ship)
    {
        StartGame();
        Play(ship);
        EnemySpawner.m_instance.enabled = false;
        Set(Player.m_instance, "m_invulnerableTimer", 0f);
    }

    /// <summary>
    /// The wave is written into GM before the enemy is made because the enemy's type follows it.
    /// For example, wave 0 gives type 4 and wave 1 gives a rock of type 0, as
    /// EnemyTypeFollowsTheWaveAndRocksSplitUnderSmartBombs checks.
    /// </summary>
    static Enemy Spawn(int wave, float x, float y)
    {
        Set(GM.m_instance, "m_wave", wave);
        Enemy e = UnityEngine.Object.Instantiate(EnemySpawner.m_instance.m_enemyPrefab);
        e.Spawn(new Vector3(x, y, 0f));
        return e;
    }

    /// <summary>
    /// Reads the type of every enemy found. The split tests compare this to [1, 1] after one break
    /// and [2, 2, 2, 2] after two.
    /// </summary>
    static int[] Types()
    {
        return All<Enemy>().Select(e => Get<int>(e, "m_type")).ToArray();
    }

    // A pickup past its Start, given that type and put on the player.
    static Pickup Drop(PT type)
    {
        // The pickup is made at (3, 3) with no motion and gets a frame to run. A type it picks for
        // itself is therefore replaced by the one set here, and not the other way round. Last
        // takes the most recently found pickup as the new one.
        GM.m_instance.AddPickup(new Vector3(3f, 3f, 0f), Vector3.zero);
        Run("wait 1");
        Pickup p = All<Pickup>().Last();
        p.m_type = type;
        p.transform.position = Player.m_instance.transform.position;
        return p;
    }

    static void Shoot()
    {
        // An enemy laser is placed on the player with zero velocity, so it reaches the ship
        // without any enemy being needed.
        EnemyLaser shot = UnityEngine.Object.Instantiate(EnemySpawner.m_instance.m_enemyPrefab.m_laserPrefab);
        shot.Spawn(Player.m_instance.transform.position, Vector3.zero);
    }

    // Lasers of one press of fire with that laser at that stage.
    static int Volley(GM.LaserType type, int stage)
    {
        GM gm = GM.m_instance;
        // The stage is written straight into the per-type array, and SetLaser then selects that
        // type.
        Get<int[]>(gm, "m_laserUpgradeStage")[(int)type] = stage;
        gm.SetLaser(type);
        // Clearing every fire-rate timer lets the press fire at once, whatever fired before, and
        // removing older lasers leaves only this volley to count.
        Array.Clear(Get<float[]>(gm, "m_fireRateTimer"));
        foreach (Laser l in All<Laser>())
            UnityEngine.Object.Destroy(l.gameObject);
        Run("press Space");
        return All<Laser>().Length;
    }

    [Fact]
    public void ChoosingAShipStartsAGameWithItsSettings()
    {
        Directory.CreateDirectory(m_dataPath);
        // The save gives 42 coins and bloom off before Start reads it. The later assertions check
        // both arrive: Coins shows 000042 and the game camera's PostProcessingBehaviour is
        // disabled.
        File.WriteAllText(Path.Combine(m_dataPath, "save.dat"), "{\"m_coins\":42,\"m_bloom\":false}");
        StartGame();
        Play(3);
        Player p = Player.m_instance;
        CameraManager cams = CameraManager.m_instance;
        Assert.True(cams.m_gameCamera.gameObject.activeSelf);
        Assert.False(cams.m_uiCamera.gameObject.activeSelf);
        Assert.Equal(3, Get<int>(p, "m_lives"));
        Assert.Equal("000000", TextOf("Score"));
        Assert.Equal("000042", TextOf("Coins"));
        Assert.True(Life(1) && Life(2) && Life(3));
        // Ship 3 gives force 40 and decay 4, the values the game copies onto the player from the
        // chosen ship.
        Assert.Equal(40f, Get<float>(p, "m_force"));
        Assert.Equal(4f, Get<float>(p, "m_decay"));
        Assert.Equal("Ship 3", p.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_2));
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_0));
        Assert.Equal(50, All<Transform>().Count(t => t.gameObject.name == "Star(Clone)"));
        Assert.False(cams.m_gameCamera.GetComponent<PostProcessingBehaviour>().enabled);
    }

    [Fact]
    public void ThrustMovesFacesWrapsBlinksAndLeavesFadingTrails()
    {
        StartGame();
        Play(1);
        EnemySpawner.m_instance.enabled = false;
        Player p = Player.m_instance;
        SpriteRenderer sr = p.GetComponent<SpriteRenderer>();
        Vector3[] dirs = { Vector3.up, -Vector3.up, -Vector3.right, Vector3.right };
        string[] keys = { "UpArrow", "DownArrow", "LeftArrow", "RightArrow" };
        // Each arrow key is held from rest for 10 frames. The ship must both travel along and face
        // the matching direction, each within 0.01 of the unit vector.
        for (int i = 0; i < 4; i++)
        {
            Set(p, "m_vel", Vector3.zero);
            Vector3 from = p.transform.position;
            Run("hold " + keys[i] + " 10");
            Assert.True(((p.transform.position - from).normalized - dirs[i]).magnitude < 0.01f);
            Assert.True((p.transform.up - dirs[i]).magnitude < 0.01f);
        }
        // With no thrust for 10 frames, speed must drop below 70% of its value, which shows the
        // decay at work. The sprite is checked as hidden at that moment of its blink.
        float speed = Get<Vector3>(p, "m_vel").magnitude;
        Run("wait 10");
        Assert.True(Get<Vector3>(p, "m_vel").magnitude < speed * 0.7f);
        Assert.False(sr.enabled);
        // At x 8.85 moving at 10 units per second, one frame of the stub's 1/60 s moves the ship
        // about 0.17 units. That carries it past the right edge, so it must come out on the left,
        // at x below -8.
        p.transform.position = new Vector3(8.85f, 0f, 0f);
        Set(p, "m_vel", new Vector3(10f, 0f, 0f));
        Run("wait 1");
        Assert.True(p.transform.position.x < -8f);
        // seen[0] records a frame with the sprite hidden and seen[1] one with it shown. Both must
        // occur within 30 frames, which shows the ship blinking.
        bool[] seen = new bool[2];
        for (int i = 0; i < 30; i++)
        {
            Run("wait 1");
            seen[sr.enabled ? 1 : 0] = true;
        }
        Assert.True(seen[0] && seen[1]);
        Trail t = All<Trail>().First();
        float alpha = t.GetComponent<SpriteRenderer>().color.a;
        Run("wait 10");
        Assert.True(t.GetComponent<SpriteRenderer>().color.a < alpha);
        // After 200 more frames the trail has removed itself and the blinking has stopped with the
        // sprite shown.
        Run("wait 200");
        Assert.True(t == null && sr.enabled);
    }

    [Fact]
    public void FireShootsEachLaserFromTheNoseAtItsRateUntilTheEdge()
    {
        StartGame();
        Play(1);
        EnemySpawner.m_instance.enabled = false;
        // Holding Space just after the game starts fires nothing, because the ship is still
        // invulnerable and Fire does nothing then.
        // MoveFireAndSpendCoinsCalledFromOutsideActOnTheShip checks this directly.
        Run("hold Space 30");
        Assert.Empty(All<Laser>());
        Run("wait 30", "press Space");
        Laser first = Assert.Single(All<Laser>());
        // After its frame the shot is at (0, 0.4). Thirty frames later it has left the screen and
        // removed itself.
        Assert.Equal(0f, first.transform.position.x, 4);
        Assert.Equal(0.4f, first.transform.position.y, 4);
        Run("wait 30");
        Assert.Empty(All<Laser>());
        SteamScript.m_instance.GetSaveData().m_autofire = true;
        var shots = new System.Collections.Generic.HashSet<Laser>();
        // Gathering distinct lasers over 36 frames counts every autofire shot, even ones that
        // leave early. Six shots means one every 6 frames, 0.1 s at the stub's frame step.
        for (int i = 0; i < 36; i++)
        {
            Run("wait 1");
            shots.UnionWith(All<Laser>());
        }
        Assert.Equal(6, shots.Count);
        SteamScript.m_instance.GetSaveData().m_autofire = false;
        GM.LaserType[] types = { GM.LaserType.Single, GM.LaserType.Tri, GM.LaserType.Homing, GM.LaserType.Bomb, GM.LaserType.Laser, GM.LaserType.Radial, GM.LaserType.Ram };
        // At stage 0 each laser type gives one shot per press, except Tri with 2 and Radial with
        // 16.
        Assert.Equal(new[] { 1, 2, 1, 1, 1, 16, 1 }, types.Select(t => Volley(t, 0)).ToArray());
    }

    [Fact]
    public void MoveFireAndSpendCoinsCalledFromOutsideActOnTheShip()
    {
        StartGame();
        Play(1);
        EnemySpawner.m_instance.enabled = false;
        Player p = Player.m_instance;
        p.Fire();
        Assert.Empty(All<Laser>());
        Set(p, "m_invulnerableTimer", 0f);
        Set(p, "m_vel", Vector3.zero);
        p.Move(Vector3.right);
        // One Move call adds 15 × deltaTime to the velocity along the given direction, which is
        // 0.25 at 1/60 s.
        Assert.Equal(15f * Time.deltaTime, Get<Vector3>(p, "m_vel").x, 5);
        p.Fire();
        Laser shot = Assert.Single(All<Laser>());
        Assert.Equal(0f, shot.transform.position.x, 4);
        // Called directly with no frame run, the shot is still at y 0.2;
        // FireShootsEachLaserFromTheNoseAtItsRateUntilTheEdge reads its shot after a frame, at
        // 0.4.
        Assert.Equal(0.2f, shot.transform.position.y, 4);
        Assert.Equal(1, Get<int>(p, "m_lasersFired"));
        Set(p, "m_coins", 10);
        p.SpendCoins(3);
        // Spending 3 of 10 coins must update the player, the save data and the HUD together, to 7,
        // 7 and 000007.
        Assert.Equal((7, 7, "000007"), (p.GetCoins(), SteamScript.m_instance.GetSaveData().m_coins, TextOf("Coins")));
    }

    [Fact]
    public void SpawnedEnemiesFadeInTurnToThePlayerFireAndWrap()
    {
        StartGame();
        Play(1);
        Set(GM.m_instance, "m_wave", 5);
        // At wave 5 the interval is 1 s, as SpawnIntervalFollowsTheWave checks. The first enemy
        // must therefore appear after 58 to 61 frames, about one interval of 60.
        EnemySpawner.m_instance.UpdateSpawner();
        int frames = 0;
        while (All<Enemy>().Length == 0 && frames < 100)
        {
            Run("wait 1");
            frames++;
        }
        Assert.InRange(frames, 58, 61);
        Enemy e = All<Enemy>()[0];
        Assert.Equal(6, Get<int>(e, "m_type"));
        Run("wait 1");
        Assert.True(e.GetComponent<SpriteRenderer>().color.a < 0.2f);
        // Dot product of the enemy's up vector with the unit direction to the player. It grows
        // toward 1 as the enemy turns to face the ship.
        Func<float> aim = () =>
        {
            Vector3 d = (Player.m_instance.transform.position - e.transform.position).normalized;
            return d.x * e.transform.up.x + d.y * e.transform.up.y;
        };
        float before = aim();
        Run("wait 20");
        Assert.True(aim() > before);
        Assert.Equal(1f, e.GetComponent<SpriteRenderer>().color.a);
        Assert.Empty(All<EnemyLaser>());
        // No shot by frame 22, then at least one by frame 97.
        Run("wait 75");
        Assert.NotEmpty(All<EnemyLaser>());
        e.transform.position = new Vector3(8.85f, 0f, 0f);
        e.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        Run("wait 1");
        Assert.True(e.transform.position.x < -8f);
    }

    [Fact]
    public void ShotsWearDownAndKillARockThatScoresDropsAndSplits()
    {
        Ready(1);
        // The enemies-shot count is one below 5000 and the hit count is 20. The kill should give
        // achievement 3_9 but not 3_10, and as the 21st hit it should lift the wave to 2. At wave
        // 2 SpawnIntervalFollowsTheWave expects a 2 s interval, which the assertions below check.
        SteamScript.m_instance.m_enemiesShot = 4999;
        Set(GM.m_instance, "m_enemyHit", 20);
        Enemy rock = Spawn(1, 0f, 0f);
        rock.transform.position = new Vector3(0f, 1.5f, 0f);
        // The rock sits 1.5 units straight above the ship and faces up. The Single laser hits it
        // head on, and its dropped pickup is then expected to move along Vector3.up.
        rock.transform.rotation = Quaternion.identity;
        Run("hold Space 10");
        // Ten frames of fire have taken the rock's life to 4. The loop below then fires one frame
        // at a time, for at most 60 frames, until the rock is destroyed.
        Assert.Equal(4, Get<int>(rock, "m_life"));
        Assert.NotNull(GameObject.Find("Impact(Clone)"));
        for (int i = 0; i < 60 && rock; i++)
            Run("hold Space 1");
        Assert.True(rock == null);
        Assert.Equal("000001", TextOf("Score"));
        Assert.Equal(2, GM.m_instance.GetWave());
        Assert.Equal(2f, Get<float>(EnemySpawner.m_instance, "m_spawnTime"));
        Vector3 move = Get<Vector3>(Assert.Single(All<Pickup>()), "m_move");
        Assert.True((move - Vector3.up).magnitude < 0.001f);
        // A type 0 rock breaks into two type 1 pieces.
        Assert.Equal(new[] { 1, 1 }, Types());
        Assert.NotNull(GameObject.Find("Rock Explosion(Clone)"));
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_9));
        Assert.False(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_10));
    }

    [Fact]
    public void PickupsPayCoinsArmLasersAndSmartBombEveryEnemy()
    {
        Ready(1);
        // The collected-coin count is one below 1000. The coin should make the coinscollected
        // PlayerPrefs value 1000 and give achievement 3_6.
        Set(SteamScript.m_instance, "m_coinsCollected", 999);
        Drop(PT.Coin);
        Run("wait 1");
        Assert.Equal("000001", TextOf("Coins"));
        Assert.Equal(1, SteamScript.m_instance.GetSaveData().m_coins);
        Assert.Equal(1000, PlayerPrefs.GetInt("coinscollected"));
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_6));
        Assert.Empty(All<Pickup>());
        Drop(PT.Tri);
        Run("wait 1");
        Assert.Equal(GM.LaserType.Tri, GM.m_instance.GetLaserType());
        Assert.Equal(1, GM.m_instance.GetLaserStage());
        Spawn(0, -3f, 3f);
        Spawn(2, 0f, -3f);
        // Nine smart bombs already collected, so this one is the tenth and should give achievement
        // 3_7. It must also remove both spawned enemies and raise the main camera's bloom
        // intensity above 1.
        Set(GM.m_instance, "m_sbCollected", 9);
        Drop(PT.Smartbomb);
        Run("wait 2");
        Assert.Empty(All<Enemy>());
        Assert.True(Camera.main.GetComponent<PostProcessingBehaviour>().profile.bloom.settings.bloom.intensity > 1f);
        Assert.True(Achieved(SteamScript.Achievement.NEW_ACHIEVEMENT_3_7));
    }

    [Fact]
    public void HitsCostLivesAndTheLastEndsTheGame()
    {
        Ready(1);
        Player p = Player.m_instance;
        Enemy e = Spawn(0, 3f, 3f);
        Run("wait 31");
        // The enemy is moved onto the ship. Two frames later the collision has destroyed the
        // enemy, cost a life, hidden the third icon and moved the camera off x 0.
        e.transform.position = p.transform.position;
        Run("wait 2");
        Assert.True(e == null);
        Assert.Equal(2, Get<int>(p, "m_lives"));
        Assert.True(Life(2) && !Life(3));
        Assert.NotNull(GameObject.Find("Player Explosion(Clone)"));
        Assert.NotEqual(0f, Camera.main.transform.position.x);
        Set(p, "m_lives", 1);
        Set(p, "m_invulnerableTimer", 0f);
        for (int i = 0; i < 3; i++)
            GM.m_instance.EnemyHit();
        string save = Path.Combine(m_dataPath, "save.dat");
        // The save file does not exist until the game ends. The last life is then taken by Shoot,
        // which slows Time.timeScale, and 60 frames later the game-over menu shows and the save
        // has been written.
        Assert.False(File.Exists(save));
        Shoot();
        Run("wait 2");
        Assert.Equal(0, Get<int>(p, "m_lives"));
        Assert.True(Time.timeScale < 1f);
        Run("wait 60");
        Assert.True(MenuManager.m_instance.m_gameOverMenu.activeSelf);
        Assert.Equal("You Scored: 3", TextOf("Final Score"));
        Assert.NotEmpty(TextOf("Quip"));
        Assert.True(File.Exists(save));
        Assert.Equal("> 1 Player 3\n", TextOf("Leaderboard"));
        // An enemy left over from the ended game must be gone once a new game starts, and the wave
        // must be back at 0.
        Enemy left = Spawn(2, 0f, 3f);
        Run("click Play again", "click Ship 1", "wait 1");
        Assert.Equal(0, GM.m_instance.GetWave());
        Assert.True(left == null);
    }

    [Fact]
    public void HudShowsSixDigitsAndOneIconPerLife()
    {
        StartGame();
        Play(1);
        HUD hud = HUD.m_instance;
        hud.SetScore(1234);
        hud.SetCoins(7);
        Assert.Equal("001234", TextOf("Score"));
        Assert.Equal("000007", TextOf("Coins"));
        Assert.Equal(1234, hud.GetScore());
        // For lives 0 to 3, icon i is shown exactly when i ≤ lives.
        for (int lives = 0; lives <= 3; lives++)
        {
            hud.SetLives(lives);
            for (int i = 1; i <= 3; i++)
                Assert.Equal(i <= lives, Life(i));
        }
    }

    [Fact]
    public void WavesRiseWithHitsAndPowerUpsRunOutToSingle()
    {
        Ready(1);
        GM gm = GM.m_instance;
        // Pairs of total hits and expected wave: 10 hits still give wave 0, 11 give 1, 21 give 2,
        // 31 give 3, 51 give 4, 71 give 5, 91 give 6, 191 give 11... wait, 191 gives 10 is wrong —
        // 190 gives 10 and 191 gives 11, which still holds at 250.
        int[] at = { 10, 11, 20, 21, 30, 31, 50, 51, 70, 71, 90, 91, 190, 191, 250 };
        int[] wave = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 10, 11, 11 };
        for (int i = 1, k = 0; i <= 250; i++)
        {
            gm.EnemyHit();
            if (i == at[k])
                Assert.Equal(wave[k++], gm.GetWave());
        }
        // After collecting Tri, the power-up must still be active at frame 235 and have reverted
        // to Single by frame 245, with the Tri stage reset to 0.
        gm.CollectPickup(GM.LaserType.Tri, 1);
        Assert.Equal(2, gm.GetLaserStage());
        Run("wait 235");
        Assert.Equal(GM.LaserType.Tri, gm.GetLaserType());
        Run("wait 10");
        Assert.Equal(GM.LaserType.Single, gm.GetLaserType());
        Assert.Equal(0, Get<int[]>(gm, "m_laserUpgradeStage")[(int)GM.LaserType.Tri]);
    }

    [Fact]
    public void LaserStagesSetShotsPerVolleyAndBombsBurstIntoEight()
    {
        Ready(1);
        // Single gives one more shot per stage, so stages 0, 1 and 2 give 1, 2 and 3 shots.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 0, 1, 2 }.Select(s => Volley(GM.LaserType.Single, s)).ToArray());
        // Each Tri stage is asked twice in a row because consecutive presses give different
        // counts: 2 then 1 at stage 0, 2 then 3 at stage 2.
        Assert.Equal(new[] { 2, 1, 2, 3 }, new[] { 0, 0, 2, 2 }.Select(s => Volley(GM.LaserType.Tri, s)).ToArray());
        Assert.Equal(32, Volley(GM.LaserType.Radial, 2));
        // One bomb bursts into 8 lasers within 24 frames, and 30 frames later all of them are
        // gone.
        Volley(GM.LaserType.Bomb, 0);
        Run("wait 24");
        Assert.Equal(8, All<Laser>().Length);
        Run("wait 30");
        Assert.Empty(All<Laser>());
    }

    [Fact]
    public void EnemyTypeFollowsTheWaveAndRocksSplitUnderSmartBombs()
    {
        Ready(1);
        int[] waves = { 0, 1, 2, 5, 6 };
        // Wave 0 gives type 4, wave 1 type 0, wave 2 type 7, wave 5 type 6 and wave 6 type 3.
        int[] types = { 4, 0, 7, 6, 3 };
        for (int i = 0; i < waves.Length; i++)
            Assert.Equal(types[i], Get<int>(Spawn(waves[i], 1f, 1f), "m_type"));
        // The third enemy found is taken to be the wave 2 one, type 7. It ignores the requested
        // (1, 1) and starts at x 8.889, and once moved to the left edge it removes itself within 3
        // frames.
        Enemy saucer = All<Enemy>()[2];
        Assert.Equal(8.889f, saucer.transform.position.x, 3);
        saucer.transform.position = new Vector3(-8.85f, 0f, 0f);
        Run("wait 3");
        Assert.True(saucer == null);
        foreach (Enemy e in All<Enemy>())
            UnityEngine.Object.Destroy(e.gameObject);
        Spawn(1, 0f, 0f);
        Run("wait 1");
        // Each smart bomb breaks every rock one size down: one type 0 becomes two type 1, those
        // become four type 2, and the third bomb leaves none.
        GM.m_instance.SmartBomb(Vector3.zero);
        Run("wait 1");
        Assert.Equal(new[] { 1, 1 }, Types());
        GM.m_instance.SmartBomb(Vector3.zero);
        Run("wait 1");
        Assert.Equal(new[] { 2, 2, 2, 2 }, Types());
        GM.m_instance.SmartBomb(Vector3.zero);
        Run("wait 1");
        Assert.Empty(All<Enemy>());
    }

    [Fact]
    public void RocksComeIntoViewBeforeLeavingAndFragmentsWrapFromWhereTheyBreak()
    {
        Ready(1);
        Enemy fromTop = Spawn(1, 0f, 0f);
        // One rock starts above the screen facing down and one left of it facing right. After 60
        // frames the top rock must have come into view below y 5, and after 1200 more both must be
        // gone.
        fromTop.transform.position = new Vector3(3f, 5.5f, 0f);
        fromTop.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        Enemy fromLeft = Spawn(1, 0f, 0f);
        fromLeft.transform.position = new Vector3(-9.5f, 2f, 0f);
        fromLeft.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
        Run("wait 60");
        Assert.True(fromTop != null && fromTop.transform.position.y < 5f);
        Run("wait 1200");
        Assert.True(fromTop == null && fromLeft == null);
        // A stage 1 rock breaks at (3, 6), above the screen. Its fragments are turned to face up,
        // and after 2 frames every fragment must still be within y -5 to 5, wrapped from where the
        // rock broke.
        EnemySpawner.m_instance.SpawnRock(new Vector3(3f, 6f, 0f), 1);
        Enemy[] parts = All<Enemy>();
        foreach (Enemy part in parts)
            part.transform.rotation = Quaternion.identity;
        Run("wait 2");
        Assert.All(parts, part => Assert.InRange(part.transform.position.y, -5f, 5f));
    }

    [Fact]
    public void SpawnIntervalFollowsTheWave()
    {
        StartGame();
        // Expected spawn interval in seconds for waves 0 to 11.
        float[] expected = { 2f, 1.5f, 2f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 0.5f, 0.5f };
        for (int w = 0; w < expected.Length; w++)
        {
            Set(GM.m_instance, "m_wave", w);
            EnemySpawner.m_instance.UpdateSpawner();
            Assert.Equal(expected[w], Get<float>(EnemySpawner.m_instance, "m_spawnTime"));
        }
    }

    [Fact]
    public void WeaponPickupsFollowTheShipAndTheWave()
    {
        Ready(1);
        PT[] special = { PT.Homing, PT.Bomb, PT.Mines, PT.Radial, PT.Ram };
        PT[] specialX = { PT.HomingX, PT.BombX, PT.MinesX, PT.RadialX, PT.RamX };
        // For each ship and for waves 1 and 7, 60 drops must include that ship's special pickup
        // and nothing outside its allowed set. Waves above 6 use the X versions. Each non-coin
        // sprite is named "Pickup n", where n is the enum value plus 1.
        for (int ship = 1; ship <= 5; ship++)
        {
            Player.m_instance.m_shipId = ship;
            foreach (int wave in new[] { 1, 7 })
            {
                Set(GM.m_instance, "m_wave", wave);
                for (int i = 0; i < 60; i++)
                    GM.m_instance.AddPickup(new Vector3(3f, 3f, 0f), Vector3.zero);
                Run("wait 1");
                PT want = (wave > 6 ? specialX : special)[ship - 1];
                PT[] allowed = wave > 6 ? new[] { PT.SingleX, PT.TriX, want, PT.Smartbomb, PT.Coin } : new[] { PT.Single, PT.Tri, want, PT.Smartbomb, PT.Coin };
                Pickup[] drops = All<Pickup>();
                Assert.Contains(want, drops.Select(d => d.m_type));
                Assert.All(drops, d => Assert.Contains(d.m_type, allowed));
                Assert.All(drops.Where(d => d.m_type != PT.Coin), d => Assert.Equal("Pickup " + ((int)d.m_type + 1), d.GetComponent<SpriteRenderer>().sprite.name));
                foreach (Pickup d in drops)
                    UnityEngine.Object.Destroy(d.gameObject);
            }
        }
        Run("wait 1");
        // The MinesX pickup sets the Laser type at stage 2.
        Drop(PT.MinesX);
        Run("wait 1");
        Assert.Equal(GM.LaserType.Laser, GM.m_instance.GetLaserType());
        Assert.Equal(2, GM.m_instance.GetLaserStage());
    }

    [Fact]
    public void HitsWhileInvulnerableOrWithNoLivesLeftChangeNothing()
    {
        StartGame();
        Play(1);
        EnemySpawner.m_instance.enabled = false;
        Player p = Player.m_instance;
        // Right after Play the ship is still invulnerable. The enemy laser is used up, but no life
        // is lost, icon 3 stays and no explosion appears.
        Shoot();
        Run("wait 2");
        Assert.Empty(All<EnemyLaser>());
        Assert.Equal(3, Get<int>(p, "m_lives"));
        Assert.True(Life(3));
        Assert.Null(GameObject.Find("Player Explosion(Clone)"));
        // With no lives left and invulnerability ended, a hit still changes nothing: lives stay at
        // 0 and no explosion appears.
        Set(p, "m_lives", 0);
        Set(p, "m_invulnerableTimer", 0f);
        Shoot();
        Run("wait 2");
        Assert.Equal(0, Get<int>(p, "m_lives"));
        Assert.Null(GameObject.Find("Player Explosion(Clone)"));
    }
}

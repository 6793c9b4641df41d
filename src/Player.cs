/*
 * Controls the player ship. Each frame, input becomes a velocity that decays toward zero, the ship
 * turns along that velocity, moves and wraps across screen edges. StartPlayer resets a run and
 * sets ship stats. Hit spends a life and starts an invulnerable spell whose first second hides the
 * ship and blocks firing. The last life leads to a slow-motion fade into Gameover. Coins and score
 * feed the HUD, and coins are mirrored into the SteamScript save data.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    float m_force = 5.0f;
    float m_decay = 1.5f;
    float m_noseOffset = 0.2f;
    int m_lives = 3;
    /// <summary>
    /// Length of the invulnerable spell after spawning or being hit. For its first
    /// m_invulnerableHiddenTime seconds the ship is hidden.
    /// </summary>
    float m_invulnerableTime = 4.0f;
    float m_invulnerableHiddenTime = 1.0f;
    float m_trailDropTime = 0.05f;

    Vector3 m_vel;
    /// <summary>
    /// World position of the viewport's top-right corner, cached by SetViewport and used by
    /// ScreenWrap.
    /// </summary>
    Vector3 m_viewportToWorld;

    public Trail m_trailPrefab;
    public ParticleSystem m_explodeEffect;
    public ParticleSystem m_appearEffect;

    public static Player m_instance;
    public Sprite[] m_shipTextures;

    int m_score;
    int m_coins;

    float m_invulnerableTimer;

    public int m_shipId = 0;

    int m_lasersFired;

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Ship ids 1 to 5 set force and decay, and any other id keeps the previous values. The sprite
    /// index is t-1, so t must lie between 1 and m_shipTextures.Length.
    /// </summary>
    void SetShipType(int t)
    {
        switch (t)
        {
            case 1: m_force = 15.0f; m_decay = 3.0f; break;
            case 2: m_force = 20.0f; m_decay = 4.0f; break;
            case 3: m_force = 40.0f; m_decay = 4.0f; break;
            case 4: m_force = 10.0f; m_decay = 2.0f; break;
            case 5: m_force = 20.0f; m_decay = 2.0f; break;
        }

        m_shipId = t;
        GetComponent<SpriteRenderer>().sprite = m_shipTextures[t-1];
    }

    void Start()
    {
        m_coins = SteamScript.m_instance.GetSaveData().m_coins;
    }

    public int GetCoins()
    {
        return m_coins;
    }

    public void SpendCoins(int amount)
    {
        m_coins -= amount;
        HUD.m_instance.SetCoins(m_coins);
        SteamScript.m_instance.GetSaveData().m_coins = m_coins;
    }

    public void StartPlayer(int shipId)
    {
        //Unlock based on the ship.
        SteamScript.m_instance.UnlockAchievement( (SteamScript.Achievement)(shipId-1) );

        SetViewport();
        m_lives = 3;
        m_score = 0;
        HUD.m_instance.SetLives(m_lives);
    
        // Cancelling first keeps a restart from running two self-rescheduling DropTail chains at
        // once.
        CancelInvoke("DropTail");
        Invoke("DropTail", m_trailDropTime);
        HUD.m_instance.SetLives(m_lives);
        HUD.m_instance.SetScore(m_score);

        HUD.m_instance.SetCoins(m_coins);

        // A new run starts invulnerable and hidden, with AppearEffect timed to the end of the
        // hidden second.
        m_invulnerableTimer = m_invulnerableTime;

        transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        transform.rotation = Quaternion.identity;
        m_vel = new Vector3(0.0f, 0.0f, 0.0f);

        SetShipType(shipId);
        Settings.m_instance.SetBloom();

        Invoke("AppearEffect", m_invulnerableHiddenTime);
    }

    void AppearEffect()
    {
        sfxmanager.m_instance.Play(sfxmanager.SFX.playerappear);

        ParticleSystem p = Instantiate(m_appearEffect);
        p.transform.position = transform.position;

        Destroy(p.gameObject, p.main.startLifetime.constant);
    }

    /// <summary>
    /// Reschedules itself every m_trailDropTime seconds of scaled time, so it stalls while
    /// timeScale is zero. While the ship is hidden it only reschedules and drops no trail.
    /// </summary>
    void DropTail()
    {
        // With the defaults, hidden means the timer is above 4 − 1 = 3 seconds.
        if (m_invulnerableTimer > m_invulnerableTime - m_invulnerableHiddenTime)
        {
            Invoke("DropTail", m_trailDropTime);
            return;
        }

        Trail t = Instantiate(m_trailPrefab);
        t.transform.position = transform.position;
        Invoke("DropTail", m_trailDropTime);
    }

    void SetViewport()
    {
        m_viewportToWorld = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
    }

    /// <summary>
    /// Clears every Pickup and every ParticleSystem in the scene, reports and resets the laser
    /// count, saves, and opens the game-over screen.
    /// </summary>
    void Gameover()
    {
        Pickup[] pickups = GameObject.FindObjectsOfType<Pickup>();
        foreach (Pickup p in pickups)
        {
            Destroy(p.gameObject);
        }

        ParticleSystem[] systems = GameObject.FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem s in systems)
        {
            Destroy(s.gameObject);
        }

        SteamScript.m_instance.LasersFired(m_lasersFired);

        m_lasersFired = 0;
        SteamScript.m_instance.Save();

        MenuManager.m_instance.ShowGameOver();


        PlayerPrefs.SetInt("enemiesShot", SteamScript.m_instance.m_enemiesShot);
    }

    public void Hit()
    {
        if (m_invulnerableTimer <= 0.0f)
        {
            if (m_lives > 0)
            {
                m_lives--;
                SteamScript.m_instance.PlayerDestroyed();
                HUD.m_instance.SetLives(m_lives);
                m_invulnerableTimer = m_invulnerableTime;
                Invoke("AppearEffect", m_invulnerableHiddenTime);

                ParticleSystem p = Instantiate(m_explodeEffect);
                p.transform.position = transform.position;

                Destroy(p.gameObject, p.main.startLifetime.constant);
                Camera.main.GetComponent<GameCamera>().Wobble();

                // The score is posted at once, and Gameover follows after 0.5 s of scaled time.
                // Because Update keeps shrinking timeScale meanwhile, this takes longer in real
                // time.
                if (m_lives == 0)
                {
                    SteamScript.m_instance.PostScore(m_score);
                    Invoke("Gameover", 0.5f);          
                }
            }
        }
    }

    bool InputUp()
    {
        return GameSteamController.m_instance.GameUp(false);
    }

    bool InputDown()
    {
        return GameSteamController.m_instance.GameDown(false);
    }

    bool InputLeft()
    {
        return GameSteamController.m_instance.GameLeft(false);
    }
    bool InputRight()
    {
        return GameSteamController.m_instance.GameRight(false);
    }
    bool InputFire()
    {
        // No firing while the ship is hidden. After that, the saved autofire option fires every
        // frame without input.
        if (m_invulnerableTimer > m_invulnerableTime - m_invulnerableHiddenTime)
        {
            return false;
        }

        if (SteamScript.m_instance.GetSaveData().m_autofire)
        {
            return true;
        }
       
        return GameSteamController.m_instance.GameFireSelect(false);
    }

    bool InputSmartBomb()
    {
        return false;
    }

    public void Fire()
    {
        if (m_invulnerableTimer > m_invulnerableTime - m_invulnerableHiddenTime)
        {
            return;
        }

        m_lasersFired++;

        GM.m_instance.FireLaser(transform.position + transform.up * m_noseOffset, transform.up);
    }

    /// <summary>
    /// Adds thrust along dir scaled by frame time. dir is not normalised here, so its length scales
    /// the push.
    /// </summary>
    public void Move(Vector3 dir)
    {
        m_vel = m_vel + dir * m_force * Time.deltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (!MenuManager.m_instance.IsInGame())
        {
            return;
        }

        // Each frame timeScale loses timeScale times the real frame time, so it decays roughly as
        // e^-t and is about halved after 0.7 real seconds.
        if (m_lives == 0 && Time.timeScale > 0.0f)
        {
            //Dying slomo
            Time.timeScale -= Time.deltaTime;
        }

        if (InputUp())
        {
            m_vel = m_vel + new Vector3(0.0f, m_force * Time.deltaTime, 0.0f);
            if (sfxmanager.m_instance.IsPlaying(sfxmanager.SFX.playerthrust) == false)
            {
            }
        }
        if (InputDown())
        {
            m_vel = m_vel - new Vector3(0.0f, m_force * Time.deltaTime, 0.0f);
        }
        if (InputLeft())
        {
            m_vel = m_vel - new Vector3(m_force * Time.deltaTime, 0.0f, 0.0f);
        }
        if (InputRight())
        {
            m_vel = m_vel + new Vector3(m_force * Time.deltaTime, 0.0f, 0.0f);
        }

        if (InputFire())
        {
            Fire();
        }

        // Moves velocity a fraction decay×dt of the way to zero. For example, decay 1.5 at 60 fps
        // keeps about 97.5 % of the velocity per frame.
        m_vel = Vector3.Lerp(m_vel, new Vector3(0.0f, 0.0f, 0.0f), m_decay * Time.deltaTime);

        // Atan2(x, -y) plus 180 gives a z angle that points the ship's up axis along the velocity.
        // Velocity (0, 1) gives 180 + 180 = 360, pointing up, and (1, 0) gives 90 + 180 = 270,
        // pointing right.
        float ang = Mathf.Atan2(m_vel.x, -m_vel.y) * Mathf.Rad2Deg + 180.0f;
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, ang);

        transform.position += m_vel * Time.deltaTime;

        if (m_invulnerableTimer > 0.0f)
        {
            m_invulnerableTimer -= Time.deltaTime;

            // While hidden the sprite is off. After that it flickers, because (int)(timer × 15)
            // changes parity every 1/15 s. For example, timer 2.5 gives 37, which is odd, so the
            // sprite is hidden.
            if (m_invulnerableTimer > m_invulnerableTime - m_invulnerableHiddenTime)
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }
            else
            {
                GetComponent<SpriteRenderer>().enabled = (((int)(m_invulnerableTimer * 15.0f)) & 1) == 0;
            }

            if (m_invulnerableTimer < 0.0f)
            {
                m_invulnerableTimer = 0.0f;
                GetComponent<SpriteRenderer>().enabled = true;
            }
        }

        ScreenWrap();
    }

    void ScreenWrap()
    {
        Camera mc = Camera.main;
        if (mc != null)
        {
            // Each axis wraps by twice the cached corner coordinate, which equals the visible
            // width or height when the view is centred on the origin.
            Vector3 screenPos = mc.WorldToViewportPoint(transform.position);

            if (screenPos.x < 0) // left edge
            {
                transform.position = new Vector3(transform.position.x + m_viewportToWorld.x * 2.0f, transform.position.y, transform.position.z);
            }
            if (screenPos.x > 1) // right edge
            {
                transform.position = new Vector3(transform.position.x - m_viewportToWorld.x * 2.0f, transform.position.y, transform.position.z);
            }

            if (screenPos.y < 0) //bottom
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + m_viewportToWorld.y * 2.0f, transform.position.z);
            }

            if (screenPos.y > 1) //top
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - m_viewportToWorld.y * 2.0f, transform.position.z);
            }
        }
    }

    /// <summary>
    /// Coins are also written straight into the save data so a later save keeps them.
    /// </summary>
    public void CollectCoin()
    {
        SteamScript.m_instance.CoinCollected();

        m_coins++;
        HUD.m_instance.SetCoins(m_coins);
        SteamScript.m_instance.GetSaveData().m_coins = m_coins;
    }

    public void IncScore()
    {
        m_score++;
        HUD.m_instance.SetScore(m_score);

        // The achievement call repeats for every point from 100 on.
        if (m_score >= 100)
        {
            SteamScript.m_instance.UnlockAchievement(SteamScript.Achievement.NEW_ACHIEVEMENT_3_8);
        }
    }
}

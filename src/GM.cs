/*
 * Runs the player's weapons and the hit-driven wave count as a scene-wide singleton, reached
 * through m_instance. Four arrays indexed by LaserType hold each weapon's fire interval,
 * projectile speed, cooldown and upgrade stage. Start allocates them, and SetLaserParams rebuilds
 * the interval and speed tables from the stages whenever a pickup, SetLaser or the power-up expiry
 * changes them. FireLaser routes each fire request to the routine for the active weapon; a routine
 * fires only once that weapon's cooldown has run out, reloads it and spawns Laser instances.
 * EnemyHit raises the wave from the running hit count, and CollectPickup reads the wave to pick
 * the upgrade stage.
 */
using UnityEngine;

public class GM : MonoBehaviour {

    public enum LaserType
    {
        Single,
        Tri,
        Homing,
        Bomb,
        Burst,
        Laser,
        Radial,
        Ram,
        Noof
    }
    
    
    /// <summary>
    /// Assigned in Awake, so other components can use it from their own Start onward; if several GM
    /// objects exist, the last one to wake wins.
    /// </summary>
    public static GM m_instance;
    public Laser m_laserPrefab;
    public Pickup m_pickupPrefab;

    //LASERS
    float[] m_fireRate;
    /// <summary>
    /// Projectile speed per weapon, read by Laser.Fire; the Laser weapon uses -2, so its shots
    /// drift backwards along the aim direction.
    /// </summary>
    float[] m_fireSpeed;
    /// <summary>
    /// Seconds until each weapon may fire again; Update lowers every entry each frame with no lower
    /// clamp, and a fire routine fires when its entry is at or below 0.
    /// </summary>
    float[] m_fireRateTimer;
    /// <summary>
    /// Upgrade stage per weapon; SetLaserParams and the fire routines only handle 0, 1 and 2, and
    /// any other value leaves that weapon's table entries as they were.
    /// </summary>
    int[] m_laserUpgradeStage;
    
    /// <summary>
    /// Weapon that FireLaser dispatches to and that new Laser objects copy in their Start.
    /// </summary>
    LaserType m_activeLaser;
    /// <summary>
    /// Seconds left on the current weapon; SetLaser also starts it, so even Single runs down and
    /// triggers the stage reset in Update.
    /// </summary>
    float m_laserPowerUpTimer;
    float m_laserPowerUpTime = 4f;
    /// <summary>
    /// Counts Tri volleys; its low bit switches between the two alternating Tri spreads.
    /// </summary>
    int m_laserTick;

    /// <summary>
    /// Hits since the last Reset, the only input to the wave thresholds in EnemyHit.
    /// </summary>
    int m_enemyHit;
    /// <summary>
    /// Ranges from 0 to 11, as set by EnemyHit; CollectPickup grants stage 2 above 6.
    /// </summary>
    int m_wave;

    /// <summary>
    /// Seconds left before the cursor is hidden again after mouse movement.
    /// </summary>
    float m_mouseMovedTimer;
    /// <summary>
    /// Smart bombs since the last weapon pickup; the achievement fires when this reaches exactly
    /// 10.
    /// </summary>
    int m_sbCollected;

    // Use this for initialization
    void Awake () {
        // Set in Awake rather than Start so the instance exists before any other script's Start
        // reads it.
        m_instance = this;
    }


    void HideMouse()
    {
        Cursor.visible = false;
    }


    // Use this for initialization
    void Start () {

        HideMouse();


        // Noof is the count sentinel (8, after Single through Ram), so every real LaserType is a
        // valid index into these arrays.
        m_fireRate = new float[(int)LaserType.Noof];
        m_fireSpeed = new float[(int)LaserType.Noof];
        m_fireRateTimer = new float[(int)LaserType.Noof];
        m_laserUpgradeStage = new int[(int)LaserType.Noof];



        // Fills the interval and speed tables from the all-zero stages; until this runs, every
        // interval and speed is 0.
        SetLaser(LaserType.Single);
       
    }


    /// <summary>
    /// Clears hits, wave and stages and returns to Single; cooldowns, the Tri tick and the
    /// smart-bomb count are kept. It needs Start to have allocated the rate and speed arrays, since
    /// SetLaser writes into them.
    /// </summary>
    public void Reset()
    {
        m_enemyHit = 0;
        m_wave = 0;
        m_laserUpgradeStage = new int[(int)LaserType.Noof];

        SetLaser(LaserType.Single);
    }


    // Update is called once per frame
    void Update () {

        // Any mouse motion shows the cursor and restarts a 3 second hide countdown.
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            Cursor.visible = true;
            m_mouseMovedTimer = 3f;
        }
        else
        {

            // Counts down only while positive, so HideMouse runs once when the timer crosses 0,
            // not every idle frame.
            if (m_mouseMovedTimer > 0f)
            {
                m_mouseMovedTimer -= Time.deltaTime;
                if (m_mouseMovedTimer <= 0f)
                {
                    HideMouse();
                }
            }
        }

        //Deduct Laser firerate timers
        for (int i = 0; i < (int)LaserType.Noof; i++)
        {
            // Entries keep going negative while a weapon is idle; this is harmless because firing
            // reloads the full interval, e.g. a timer at -5 with interval 0.1 fires once and
            // becomes 0.1.
            m_fireRateTimer[i] -= Time.deltaTime;
        }

        //Deduct Laser power up time
        if (m_laserPowerUpTimer > 0f)
        {
            m_laserPowerUpTimer -= Time.deltaTime;
            
            if (m_laserPowerUpTimer <= 0f)
            {
                m_laserPowerUpTimer = 0f;
                // On expiry the weapon falls back to Single, and the listed stages return to 0 so
                // SetLaserParams restores their stage-0 intervals and speeds.
                m_activeLaser = LaserType.Single;

                m_laserUpgradeStage[(int)LaserType.Single] = 0;
                m_laserUpgradeStage[(int)LaserType.Tri] = 0;
                m_laserUpgradeStage[(int)LaserType.Homing] = 0;
                m_laserUpgradeStage[(int)LaserType.Bomb] = 0;
                m_laserUpgradeStage[(int)LaserType.Laser] = 0;
                m_laserUpgradeStage[(int)LaserType.Radial] = 0;
                m_laserUpgradeStage[(int)LaserType.Ram] = 0;
                SetLaserParams();
            }
        }
    }

    public void CollectCoin()
    {
        // Plays the coin sound and leaves coin counting to Player.
        sfxmanager.m_instance.Play(sfxmanager.SFX.coincollect);
        Player.m_instance.CollectCoin();
    }


    public void CollectPickup(LaserType type, int step)
    {
        // A pickup restarts the smart-bomb count, so the achievement needs ten bombs with no
        // pickup between them.
        m_sbCollected = 0;
        m_activeLaser = type;
        // Each pickup restarts the full 4 second power-up window, even when the same weapon is
        // picked again.
        m_laserPowerUpTimer = m_laserPowerUpTime;
        sfxmanager.m_instance.Play(sfxmanager.SFX.pickupcollect);
        
        // The stage depends only on the wave at pickup time, e.g. wave 7 gives stage 2 and wave 6
        // gives stage 1; other weapons' stages are left alone.
        if(m_instance.GetWave() > 6)
            m_laserUpgradeStage[(int)type] = 2;
        else
            m_laserUpgradeStage[(int)type] = 1;
        
        SetLaserParams();
    }

    /// <summary>
    /// Switches weapon and restarts the power-up timer without touching any stage.
    /// </summary>
    public void SetLaser(LaserType type)
    {
        m_activeLaser = type;
        m_laserPowerUpTimer = m_laserPowerUpTime;
        SetLaserParams();
    }

    public LaserType GetLaserType()
    {
        return m_activeLaser;
    }

    public int GetWave()
    {
        return m_wave;
    }

    /// <summary>
    /// Stage of the active weapon, read by Laser for beam life, radial life and homing strength.
    /// </summary>
    public int GetLaserStage()
    {
        return m_laserUpgradeStage[(int)m_activeLaser];
    }

    public float GetLaserSpeed()
    {
        return m_fireSpeed[(int)m_activeLaser];
    }

    public float GetLaserSpeed(LaserType type)
    {
        return m_fireSpeed[(int)type];
    }

    /// <summary>
    /// Counts the hit, adds score through Player, raises the wave and asks the spawner to update
    /// after every hit.
    /// </summary>
    public void EnemyHit()
    {
        // Multiplier for every threshold; at 1 the thresholds are 10, 20, 30, 50, then every 20 up
        // to 190.
        int diff = 1;

        m_enemyHit++;

        Player.m_instance.IncScore();

        // Comparisons are strict and each result goes through Max, so the 11th hit gives wave 1,
        // the 51st gives wave 4, and the wave never drops; it stops at 11 after 191 hits.
        if (m_enemyHit > (10 * diff)) m_wave = Mathf.Max(1, m_wave);
        if (m_enemyHit > (20 * diff)) m_wave = Mathf.Max(2, m_wave);
        if (m_enemyHit > (30 * diff)) m_wave = Mathf.Max(3, m_wave);
        if (m_enemyHit > (50 * diff)) m_wave = Mathf.Max(4, m_wave);

        if (m_enemyHit > (70 * diff)) m_wave = Mathf.Max(5, m_wave);
        if (m_enemyHit > (90 * diff)) m_wave = Mathf.Max(6, m_wave);
        if (m_enemyHit > (110 * diff)) m_wave = Mathf.Max(7, m_wave);
        if (m_enemyHit > (130 * diff)) m_wave = Mathf.Max(8, m_wave);
        if (m_enemyHit > (150 * diff)) m_wave = Mathf.Max(9, m_wave);
        if (m_enemyHit > (170 * diff)) m_wave = Mathf.Max(10, m_wave);
        if (m_enemyHit > (190 * diff)) m_wave = Mathf.Max(11, m_wave);
        

        EnemySpawner.m_instance.UpdateSpawner();
    }


    /// <summary>
    /// Looks up each weapon's stage and writes its fire interval in seconds and its projectile
    /// speed; all types, including Burst, are recomputed on every call.
    /// </summary>
    void SetLaserParams()
    {
        //LASERS
        switch (m_laserUpgradeStage[(int)(LaserType.Single)])
        {
            case 0: m_fireRate[(int)LaserType.Single] = 0.1f; m_fireSpeed[(int)LaserType.Single] = 12f; break;
            case 1: m_fireRate[(int)LaserType.Single] = 0.08f; m_fireSpeed[(int)LaserType.Single] = 14f; break;
            case 2: m_fireRate[(int)LaserType.Single] = 0.07f; m_fireSpeed[(int)LaserType.Single] = 16f; break;
        }
        
        switch (m_laserUpgradeStage[(int)(LaserType.Tri)])
        {
            // Tri stages 0 and 1 share the same numbers; the difference between them lies in which
            // shots FireLaser_Tri lets through.
            case 0: m_fireRate[(int)LaserType.Tri] = 0.25f; m_fireSpeed[(int)LaserType.Tri] = 8f; break;
            case 1: m_fireRate[(int)LaserType.Tri] = 0.25f; m_fireSpeed[(int)LaserType.Tri] = 8f; break;
            case 2: m_fireRate[(int)LaserType.Tri] = 0.15f; m_fireSpeed[(int)LaserType.Tri] = 8f; break;
        }
        
        switch (m_laserUpgradeStage[(int)(LaserType.Homing)])
        {
            case 0: m_fireRate[(int)LaserType.Homing] = 0.6f; m_fireSpeed[(int)LaserType.Homing] = 8f; break;
            case 1: m_fireRate[(int)LaserType.Homing] = 0.3f; m_fireSpeed[(int)LaserType.Homing] = 8f; break;
            case 2: m_fireRate[(int)LaserType.Homing] = 0.1f; m_fireSpeed[(int)LaserType.Homing] = 8f; break;
        }

        switch (m_laserUpgradeStage[(int)(LaserType.Bomb)])
        {
            case 0: m_fireRate[(int)LaserType.Bomb] = 0.6f; m_fireSpeed[(int)LaserType.Bomb] = 8f; break;
            case 1: m_fireRate[(int)LaserType.Bomb] = 0.3f; m_fireSpeed[(int)LaserType.Bomb] = 8f; break;
            case 2: m_fireRate[(int)LaserType.Bomb] = 0.1f; m_fireSpeed[(int)LaserType.Bomb] = 8f; break;
        }

        switch (m_laserUpgradeStage[(int)(LaserType.Burst)])
        {
            case 0: m_fireRate[(int)LaserType.Burst] = 0.6f; m_fireSpeed[(int)LaserType.Burst] = 3f; break;
            case 1: m_fireRate[(int)LaserType.Burst] = 0.3f; m_fireSpeed[(int)LaserType.Burst] = 4f; break;
            case 2: m_fireRate[(int)LaserType.Burst] = 0.1f; m_fireSpeed[(int)LaserType.Burst] = 5f; break;
        }

        switch (m_laserUpgradeStage[(int)(LaserType.Laser)])
        {
            // The negative speed combines with FireLaser_Laser moving its start point 0.2 units
            // back along the aim.
            case 0: m_fireRate[(int)LaserType.Laser] = 0.1f; m_fireSpeed[(int)LaserType.Laser] = -2f; break;
            case 1: m_fireRate[(int)LaserType.Laser] = 0.06f; m_fireSpeed[(int)LaserType.Laser] = -2f; break;
            case 2: m_fireRate[(int)LaserType.Laser] = 0.02f; m_fireSpeed[(int)LaserType.Laser] = -2f; break;
        }

        switch (m_laserUpgradeStage[(int)(LaserType.Radial)])
        {
            // Radial keeps a 0.6 s interval at every stage; only the speed rises, and
            // FireLaser_Radial doubles the shot count at stage 2.
            case 0: m_fireRate[(int)LaserType.Radial] = 0.6f; m_fireSpeed[(int)LaserType.Radial] = 4f; break;
            case 1: m_fireRate[(int)LaserType.Radial] = 0.6f; m_fireSpeed[(int)LaserType.Radial] = 6f; break;
            case 2: m_fireRate[(int)LaserType.Radial] = 0.6f; m_fireSpeed[(int)LaserType.Radial] = 8f; break;
        }

        switch (m_laserUpgradeStage[(int)(LaserType.Ram)])
        {
            case 0: m_fireRate[(int)LaserType.Ram] = 0.2f; m_fireSpeed[(int)LaserType.Ram] = 8f; break;
            case 1: m_fireRate[(int)LaserType.Ram] = 0.1f; m_fireSpeed[(int)LaserType.Ram] = 9f; break;
            case 2: m_fireRate[(int)LaserType.Ram] = 0.05f; m_fireSpeed[(int)LaserType.Ram] = 10f; break;
        }
    }


    /// <summary>
    /// Stage 0 fires one centre shot, stage 1 two side shots, stage 2 all three; the sides sit 0.1
    /// units either side along the player's right vector, not the aim.
    /// </summary>
    public void FireLaser_Single(Vector3 frm, Vector3 dir)
    {
        
        if (m_fireRateTimer[(int)LaserType.Single] <= 0f)
        {
            float offset = 0.1f;
            // Reloads before spawning, so the next shot waits a full interval, e.g. 0.08 s at
            // stage 1.
            m_fireRateTimer[(int)LaserType.Single] = m_fireRate[(int)LaserType.Single];

            int stage = m_laserUpgradeStage[(int)LaserType.Single];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser1);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser1_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser1_c);

            //centre shot on the base and top stage
            if (stage == 0 || stage == 2)
            {
                Laser laser1 = Instantiate(m_laserPrefab);
                laser1.Fire(frm, dir);
            }

            //side shots once upgraded
            if (stage > 0)
            {
                Laser laser2 = Instantiate(m_laserPrefab);
                Laser laser3 = Instantiate(m_laserPrefab);

                laser2.Fire(frm + Player.m_instance.transform.right * offset, dir);
                laser3.Fire(frm - Player.m_instance.transform.right * offset, dir);
            }
        }
    }


    /// <summary>
    /// Fires one shot; steering toward enemies happens in Laser.Update using the homing stage.
    /// </summary>
    public void FireLaser_Homing(Vector3 frm, Vector3 dir)
    {
        if (m_fireRateTimer[(int)LaserType.Homing] <= 0f)
        {
            m_fireRateTimer[(int)LaserType.Homing] = m_fireRate[(int)LaserType.Homing];

            int stage = m_laserUpgradeStage[(int)LaserType.Homing];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_c);

            Laser laser1 = Instantiate(m_laserPrefab);
            laser1.Fire(frm, dir);
        }
    }

    /// <summary>
    /// Fans shots 10 degrees apart around the aim: three lanes (-1 to 1), or five (-2 to 2) at
    /// stage 2.
    /// </summary>
    public void FireLaser_Tri(Vector3 frm, Vector3 dir)
    {
        if (m_fireRateTimer[(int)LaserType.Tri] <= 0f)
        {
            m_fireRateTimer[(int)LaserType.Tri] = m_fireRate[(int)LaserType.Tri];
            

            float offset = 10;

            int stage = m_laserUpgradeStage[(int)LaserType.Tri];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser2);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser2_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser2_c);

            int start = -1;
            int end = 2;

            if (m_laserUpgradeStage[(int)(LaserType.Tri)] == 2)
            {
                start = -2;
                end = 3;
            }

            for (int i = start; i < end; i++)
            {
                // Stage 0 alternates by tick: even volleys fire the two side lanes, odd volleys
                // only the centre.
                if (m_laserUpgradeStage[(int)(LaserType.Tri)] == 0)
                {
                    if (i == 0 && (m_laserTick & 1) == 0)
                        continue;

                    if (i != 0 && (m_laserTick & 1) == 1)
                        continue;
                }
                else if (m_laserUpgradeStage[(int)(LaserType.Tri)] == 2)
                {
                    if ((i == -2 || i == 0 || i == 2) && (m_laserTick & 1) == 0)
                        continue;

                    if (i != -2 && i != 0 && i != 2 && (m_laserTick & 1) == 1)
                        continue;
                }
                
                Laser laser = Instantiate(m_laserPrefab);
                
                // The angle is measured from +y via Atan2(x, y); e.g. aim (0,1) gives 0, lane 1
                // adds 10 degrees and yields about (0.174, 0.985), with z dropped to 0.
                float ang = Mathf.Atan2(dir.x, dir.y);
                ang += Mathf.Deg2Rad * i * offset;
                
                Vector3 newDir = new Vector3(Mathf.Sin(ang), Mathf.Cos(ang));
                
                laser.Fire(frm, newDir);
            }

            // Advanced only on volleys that fire, so the alternation follows shots and not frames.
            m_laserTick++;
        }
    }

    public void FireLaser_Laser(Vector3 frm, Vector3 dir)
    {
        // Moves the start 0.2 units back along the aim; this runs on every call, but frm is a
        // local copy.
        frm -= dir * 0.2f;

        if (m_fireRateTimer[(int)LaserType.Laser] <= 0f)
        {
            m_fireRateTimer[(int)LaserType.Laser] = m_fireRate[(int)LaserType.Laser];

            int stage = m_laserUpgradeStage[(int)LaserType.Laser];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_c);
            
            Laser laser1 = Instantiate(m_laserPrefab);
            laser1.Fire(frm, dir);
        }
    }

    /// <summary>
    /// Spawns eight shots 45 degrees apart, starting at 45 and ending at 360; there is no cooldown,
    /// and Laser calls this when a Bomb shot expires.
    /// </summary>
    public void FireBurst(Vector3 frm)
    {
        float ang = 0f;
        float ang_offset = Mathf.PI / 4f;

        for (int i = 0; i < 8; i++)
        {
            ang += ang_offset;
            Vector3 newDir = new Vector3(Mathf.Sin(ang), Mathf.Cos(ang));
            Laser laser = Instantiate(m_laserPrefab);

            // The typed Fire overload makes each shot a Burst with 0.4 s life and the Burst speed
            // row, whatever weapon is active.
            laser.Fire(frm, newDir, LaserType.Burst);
        }
    }


    /// <summary>
    /// Fires one short-lived shot; Laser turns it into a FireBurst ring when its life ends.
    /// </summary>
    public void FireLaser_Bomb(Vector3 frm, Vector3 dir)
    {
        if (m_fireRateTimer[(int)LaserType.Bomb] <= 0f)
        {
            m_fireRateTimer[(int)LaserType.Bomb] = m_fireRate[(int)LaserType.Bomb];

            int stage = m_laserUpgradeStage[(int)LaserType.Bomb];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_c);
            
            Laser laser1 = Instantiate(m_laserPrefab);
            laser1.Fire(frm, dir);
        }
    }

    /// <summary>
    /// Fires a full ring: stages 0 and 1 give 16 shots at pi/8 steps (22.5 degrees), stage 2 gives
    /// 32 at pi/16; both cover exactly 360 degrees.
    /// </summary>
    public void FireLaser_Radial(Vector3 frm)
    {
        if (m_fireRateTimer[(int)LaserType.Radial] <= 0f)
        {
            m_fireRateTimer[(int)LaserType.Radial] = m_fireRate[(int)LaserType.Radial];
            
            float num_pie_cuts = 8;
            int num_lasers = 16;


            int stage = m_laserUpgradeStage[(int)LaserType.Radial];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_c);

            if(stage == 2)
            {
                num_pie_cuts = 16;
                num_lasers = 32;
            }

            float ang = 0f;
            float ang_offset = Mathf.PI / num_pie_cuts;

            for (int i = 0; i < num_lasers; i++)
            {
                ang += ang_offset;
                Vector3 newDir = new Vector3(Mathf.Sin(ang), Mathf.Cos(ang));
                Laser laser = Instantiate(m_laserPrefab);

                laser.Fire(frm, newDir);
            }
        }
    }

    /// <summary>
    /// Fires one shot; the corkscrew motion comes from Laser.Update.
    /// </summary>
    public void FireLaser_Ram(Vector3 frm, Vector3 dir)
    {
        if (m_fireRateTimer[(int)LaserType.Ram] <= 0f)
        {
            m_fireRateTimer[(int)LaserType.Ram] = m_fireRate[(int)LaserType.Ram];

            int stage = m_laserUpgradeStage[(int)LaserType.Ram];

            if (stage == 0)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3);
            if (stage == 1)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_b);
            if (stage == 2)
                sfxmanager.m_instance.Play(sfxmanager.SFX.playerlaser3_c);

            Laser laser1 = Instantiate(m_laserPrefab);
            laser1.Fire(frm, dir);
        }
    }


    /// <summary>
    /// Burst has no branch here; it is spawned only by FireBurst. Radial ignores the aim direction.
    /// </summary>
    public void FireLaser(Vector3 frm, Vector3 dir)
    {
        if (m_activeLaser == LaserType.Single)
        {
            FireLaser_Single(frm, dir);
        }

        if (m_activeLaser == LaserType.Tri)
        {
            FireLaser_Tri(frm, dir);
        }

        if (m_activeLaser == LaserType.Homing)
        {
            FireLaser_Homing(frm, dir);
        }

        if (m_activeLaser == LaserType.Bomb)
        {
            FireLaser_Bomb(frm, dir);
        }

        if (m_activeLaser == LaserType.Laser)
        {
            FireLaser_Laser(frm, dir);
        }

        if (m_activeLaser == LaserType.Radial)
        {
            FireLaser_Radial(frm);
        }

        if (m_activeLaser == LaserType.Ram)
        {
            FireLaser_Ram(frm, dir);
        }
       

    }


    /// <summary>
    /// Creates a pickup and hands it the start position and movement to Pickup.Spawn.
    /// </summary>
    public void AddPickup(Vector3 pos, Vector3 moveAmount)
    {
        Pickup pickup = Instantiate(m_pickupPrefab);
        pickup.Spawn(pos, moveAmount);
    }


    public void SmartBomb(Vector3 pos)
    {
        m_sbCollected++;

        // The sound is skipped while it is still playing, so rapid bombs do not stack it.
        if(!sfxmanager.m_instance.IsPlaying(sfxmanager.SFX.smartbomb))
            sfxmanager.m_instance.Play(sfxmanager.SFX.smartbomb);

        // Every Enemy present in the scene at this moment is told it was smart-bombed.
        Enemy[] enemies = FindObjectsOfType<Enemy>();
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].Smartbomb();
        }

        GameCamera.m_instance.Flare();

        // The check is an equality, so the achievement call happens once per run of bombs; Reset
        // does not clear this count.
        if (m_sbCollected == 10)
            SteamScript.m_instance.UnlockAchievement(SteamScript.Achievement.NEW_ACHIEVEMENT_3_7);
    }

}

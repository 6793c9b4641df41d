/*
 * Moves and ends a single projectile. Fire places and orients it and sets its speed from GM;
 * Start, which runs after Fire on the next frame, copies GM's active weapon unless Fire already
 * marked it Burst, then sets colour, life and homing. Each Update steers homing shots, corkscrews
 * Ram shots, moves, counts life down, turns an expiring Bomb into a FireBurst ring, then tests
 * enemy hits and screen exit.
 */
using UnityEngine;

public class Laser : MonoBehaviour {

    Vector3 m_dir;

    SpriteRenderer m_sr;
    float m_wiggle;

    bool m_homing;
    bool m_locked;
    Enemy m_homingTarget;

    /// <summary>
    /// Overwritten in Start by GM's active weapon unless the typed Fire overload already set Burst.
    /// </summary>
    GM.LaserType m_type = GM.LaserType.Single;

    float m_laserSpeed = 8f;
    /// <summary>
    /// Seconds left; Start may change it, and EdgeKill sets it to 0 when the shot leaves the
    /// screen.
    /// </summary>
    float m_life = 2f;


    // Use this for initialization
    void Start () {
        m_sr = GetComponent<SpriteRenderer>();

        // Keeps Burst so a ring spawned while another weapon is active still behaves as Burst.
        if(m_type != GM.LaserType.Burst)
            m_type = GM.m_instance.GetLaserType();

        switch (m_type)
        {
            case GM.LaserType.Tri:
                m_sr.color = Color.cyan;
                break;

            case GM.LaserType.Homing:
                
                m_sr.color = Color.yellow;
                m_homing = true;
                m_life = 4f;
                break;

            case GM.LaserType.Bomb:
                m_sr.color = Color.yellow;
                m_life = 0.4f;
                break;

            case GM.LaserType.Laser:
                
                m_sr.color = Color.yellow;
                // Beam life grows with stage: 1 s at stage 0, 1.8 s at stage 2.
                float lsize = GM.m_instance.GetLaserStage() * 0.4f;
                m_life = 1f + lsize;

                break;

            case GM.LaserType.Radial:

                m_sr.color = Color.yellow;
                float rsize = GM.m_instance.GetLaserStage() * 0.4f;
                // Radial life is 0.5 s plus 0.4 per stage, so 1.3 s at stage 2.
                m_life = 0.5f + rsize;

                break;

            case GM.LaserType.Burst:

                m_sr.color = Color.yellow;
                break;

            case GM.LaserType.Ram:

                m_sr.color = Color.yellow;
                break;
        }
    }

    /// <summary>
    /// Destroy waits until the end of the frame, so the loop keeps running and one shot can hit
    /// every enemy within range this frame.
    /// </summary>
    void CheckCollision()
    {
        Enemy[] enemies = FindObjectsOfType<Enemy>();

        for (int i = 0; i < enemies.Length; i++)
        {
            float col_Dist = enemies[i].m_collisionDistance;
            float dist = (transform.position - enemies[i].transform.position).magnitude;

            if (dist < col_Dist)
            {
                Destroy(gameObject);
                enemies[i].Hit(transform.position);
            }
        }
    }

    /// <summary>
    /// With no cached target, scans all enemies for the nearest and caches it; the caller must
    /// ensure one exists, which Update checks first.
    /// </summary>
    Vector3 GetClosestTargetPos()
    {
        //if we've already got a target just return it's position
        if (m_homingTarget != null)
            return m_homingTarget.transform.position;

        float min_dist = float.MaxValue;
        int min_index = 0;

        Enemy[] enemies = FindObjectsOfType<Enemy>();

        for (int i = 0; i < enemies.Length; i++)
        {
            float dist = (transform.position - enemies[i].transform.position).magnitude;

            if (dist < min_dist)
            {
                min_dist = dist;
                min_index = i;
            }
        }

        m_homingTarget = enemies[min_index];
        // Once locked, it never picks again; if the target is destroyed, m_homingTarget tests
        // false and the shot flies straight.
        m_locked = true; //stay locked!

        return m_homingTarget.transform.position;
    }

    // Update is called once per frame
    void Update () {

        m_life -= Time.deltaTime;


        if (m_homing)
        {
            if (!m_locked)
            {
                //find ALL enemies and lock on
                if (FindObjectOfType<Enemy>())
                    GetClosestTargetPos();
            }


            if (m_homingTarget)
            {
                Vector3 diff = m_homingTarget.transform.position - transform.position;

                // Steering blends toward the target by deltaTime times factor, e.g. 3.25 at stage
                // 2 and 60 fps gives about 5 percent per frame.
                float homing_factor = 1.25f + GM.m_instance.GetLaserStage();

                m_dir = Vector3.Lerp(m_dir, diff.normalized, Time.deltaTime * homing_factor);

                float zRotation = Mathf.Atan2(m_dir.x, -m_dir.y);
                transform.rotation = Quaternion.Euler(0, 0, (zRotation * Mathf.Rad2Deg) + 90);
            }
        }

        if(m_type == GM.LaserType.Ram)
        {
            // The wiggle angle advances 1000 degrees per second; adding a rotating 0.4-length
            // vector and renormalising bends the path without changing speed.
            m_wiggle += Time.deltaTime * 1000f * Mathf.Deg2Rad;
            
            float zRotation = Mathf.Atan2(m_dir.x, -m_dir.y);

            float x = Mathf.Cos(zRotation + m_wiggle) * 0.4f;
            float y = Mathf.Sin(zRotation + m_wiggle) * 0.4f;

            m_dir += new Vector3(x, y);
            m_dir.Normalize();
        }
        

        transform.position += m_dir * m_laserSpeed * Time.deltaTime;
        
        if(m_life <= 0f)
        {
            // Covers both timeout and EdgeKill, since the edge case only zeroes life for the next
            // frame.
            if(m_type == GM.LaserType.Bomb)
            {
                GM.m_instance.FireBurst(transform.position);        
            }

            Destroy(gameObject);
        }

        // Still runs on the frame Destroy was requested, since destruction is deferred.
        CheckCollision();
        EdgeKill();
    }

    /// <summary>
    /// Type and life are set before the shared Fire so its speed lookup sees Burst.
    /// </summary>
    public void Fire(Vector3 frm, Vector3 dir, GM.LaserType type)
    {
        m_type = type;
        m_life = 0.4f;
        Fire(frm, dir);
    }

    public void Fire(Vector3 frm, Vector3 dir)
    {
        transform.position = frm;
        m_dir = dir;
        // Adding 90 to the Atan2(x, -y) angle turns the sprite to face the direction of travel;
        // Update uses the same formula for homing shots.
        float zRotation = Mathf.Atan2(m_dir.x, -m_dir.y) * Mathf.Rad2Deg;
        
        transform.rotation = Quaternion.Euler(0, 0, zRotation + 90);

        // Burst reads its own speed row; other shots take the active weapon's speed at fire time.
        if(m_type == GM.LaserType.Burst)
            m_laserSpeed = GM.m_instance.GetLaserSpeed(m_type);
        else
            m_laserSpeed = GM.m_instance.GetLaserSpeed();
    }


    void EdgeKill()
    {
        if (Camera.main)
        {
            // Viewport coordinates outside 0 to 1 mean the shot is off-screen; without a main
            // camera the check is skipped.
            Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);
            if (screenPos.x < 0f || screenPos.x > 1f || screenPos.y < 0f || screenPos.y > 1f)
            {
                m_life = 0f;
            }
        }
    }
}

/*
 * Runs one enemy. Its type is chosen when it spawns, from the wave index or passed in for rock
 * fragments, and that type sets its sprite, life, speed, fire rate and contact radius. Each frame
 * it moves along its local up axis, turns toward the player or wobbles, wraps around the view,
 * fades in, checks contact with the player and fires on a timer. Hit counts life down, and the
 * last hit calls GM, drops a pickup, asks EnemySpawner for fragments and explodes. Player, GM,
 * EnemySpawner, sfxmanager and SteamScript must all have live instances.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// The values are stored and compared as plain ints in m_type, so the order matters: SpawnRock
    /// passes 1 and 2 to mean Rock2 and Rock3.
    /// </summary>
    enum EnemyType
    {
        Rock = 0,
        Rock2,
        Rock3,
        Hunter,
        Simple,
        Firing,
        FiringFast,
        Saucer
    }

    /// <summary>
    /// World units per second along transform.up; Spawn overwrites it for most types.
    /// </summary>
    float m_speed = 1f;
    float m_fadeSpeed = 5f;
    bool m_dead;
    /// <summary>
    /// The player counts as touched when the distance between the two centres is below this.
    /// </summary>
    public float m_collisionDistance = 0.3f;
    /// <summary>
    /// World position of the view's top-right corner. ScreenWrap shifts by twice this value, which
    /// is the full view size when the camera is centred on the origin.
    /// </summary>
    Vector3 m_viewportToWorld;

    public ParticleSystem m_explodeEffect;
    public ParticleSystem m_rockExplodeEffect;
    public ParticleSystem m_impactEffect;

    public EnemyLaser m_laserPrefab;
    public EnemyLaser m_bombPrefab;

    /// <summary>
    /// Alpha ramps from 0 to 1 at m_fadeSpeed per second, so it reaches full in 0.2 s.
    /// </summary>
    float m_fade;
    Color m_defaultColor;

    /// <summary>
    /// Seconds between shots.
    /// </summary>
    float m_fireRate = 2f;
    float m_fireTimer = 0f;

    float m_pushSpeed = 2f;
    /// <summary>
    /// Player contact is ignored until this has counted down, for 0.5 s after spawn.
    /// </summary>
    float m_ignoreCollisionDelay = 0.5f;

    SpriteRenderer m_sr;
    /// <summary>
    /// Indexed by type in Spawn: 0 rock, 1 Hunter, 2 Simple, 3 Firing, 4 FiringFast, 5 Saucer, so
    /// at least six sprites are needed.
    /// </summary>
    public Sprite[] m_textures;
    /// <summary>
    /// Fraction of the remaining angle turned each frame; types that never set it keep 0 and do not
    /// turn.
    /// </summary>
    float m_angleLerp;

    int m_type;
    int m_life;

    float m_saucerT;

    /// <summary>
    /// While false, ScreenWrap does nothing except wait for the enemy to come into view.
    /// </summary>
    bool m_onScreen;

    void Start()
    {
        SetViewport();

        // Only the RGB is reused; the fade supplies the alpha.
        m_defaultColor = GetComponent<SpriteRenderer>().color;
        m_sr = GetComponent<SpriteRenderer>();
    }

    void SetViewport()
    {
        // Without a main camera the previous value, zero at first, is kept.
        if (Camera.main)
            m_viewportToWorld = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
    }

    void CheckCollision()
    {
        // The delay is only counted down on frames where it is still positive, so contact checks
        // begin on the frame after it reaches zero.
        if (m_ignoreCollisionDelay <= 0f)
        {
            float distToPlayer = (transform.position - Player.m_instance.transform.position).magnitude;
            if (distToPlayer < m_collisionDistance)
            {
                Player.m_instance.Hit();
                Explode();
            }
        }
        else
            m_ignoreCollisionDelay -= Time.deltaTime;
    }

    void PushAway()
    {
        Vector3 centroid = Vector3.zero;
        int denominator = 0;
        Enemy[] enemies = FindObjectsOfType<Enemy>();
        foreach (var enemy in enemies)
        {
            if (enemy == this)
                continue;

            centroid += enemy.transform.position;
            denominator++;
        }

        if (denominator > 0)
        {
            centroid /= denominator;

            Vector3 diff = transform.position - centroid;
            diff = diff.normalized;
            transform.position += diff * Time.deltaTime * m_pushSpeed;
        }
    }

    void Update()
    {
        transform.position += transform.up * m_speed * Time.deltaTime;

        // The saucer heading swings as 90 ± 20 degrees (70 to 110) with a period of 2π/5 ≈ 1.26 s.
        // A heading of 90 makes transform.up point along -x, so the saucer drifts left.
        if(m_type == (int)EnemyType.Saucer)
        {
            // Set the maximum amplitude
            float maximumAngle = 20f;

            // Set the speed
            float frequency = 5f;

            // Just sine between -maximumAngle and maximumAngle
            m_saucerT += Time.deltaTime;
            float z = 90f + Mathf.Sin(m_saucerT * frequency) * maximumAngle;

            transform.rotation = Quaternion.Euler(0f, 0f, z);
        }
        else if ( m_type != (int)EnemyType.Rock &&
            m_type != (int)EnemyType.Rock2 &&
            m_type != (int)EnemyType.Rock3)
        {
            // This vector points from the player to the enemy.
            Vector3 dirToPlayer = transform.position - Player.m_instance.transform.position;
            // -y should face the player, so rotate by the angle from -y to dirToPlayer
            float myAngle = transform.rotation.eulerAngles.z;
            // Atan2(x, -y) is the z angle that turns local up toward the player. For example, with
            // the player straight below, the vector is (0, +k) and the angle is 180, so up becomes
            // (0, -1). LerpAngle then takes the shorter way round, by m_angleLerp of the gap per
            // frame.
            float wantedAngle = Mathf.Atan2(dirToPlayer.x, -dirToPlayer.y) * Mathf.Rad2Deg;
            wantedAngle = Mathf.LerpAngle(myAngle, wantedAngle, m_angleLerp);

            transform.rotation = Quaternion.Euler(0f, 0f, wantedAngle);
        }

        ScreenWrap();

        if (m_fade < 1f)
        {
            m_fade += Time.deltaTime * m_fadeSpeed;
            if (m_fade > 1f)
                m_fade = 1f;
            // GetComponent is used here; m_sr holds the same renderer.
            GetComponent<SpriteRenderer>().color = new Color(m_defaultColor.r, m_defaultColor.g, m_defaultColor.b, m_fade);
        }

        // Destroy is deferred to the end of the frame, so firing still runs on the frame a
        // collision explodes this enemy.
        CheckCollision();
        UpdateFiring();
    }

    void Fire()
    {
        // The aimed, normalised direction is used only by types other than Saucer and Hunter.
        Vector3 dir = Player.m_instance.transform.position - transform.position;
        dir = dir.normalized;
        if ((m_type == (int)EnemyType.Saucer) || (m_type == (int)EnemyType.Hunter))
        {
            // Saucers and Hunters drop a bomb instead. It has an almost zero leftward drift and a
            // 1 s life, so it stays close to where it was dropped.
            dir = new Vector3(-0.01f, 0f, 0f);
            EnemyLaser laser2 = Instantiate(m_bombPrefab);
            laser2.Spawn(transform.position, dir);
            laser2.SetLife(1f);
        }
        else
        {
            EnemyLaser laser = Instantiate(m_laserPrefab);
            laser.Spawn(transform.position, dir);
            if (m_type == (int)EnemyType.Hunter) //slow down hunter lasers
                laser.SetSpeed(4f);
        }
    }

    void UpdateFiring()
    {
        if (m_type == (int)EnemyType.Rock ||
            m_type == (int)EnemyType.Rock2 ||
            m_type == (int)EnemyType.Rock3 ||
            m_type == (int)EnemyType.Simple)
            return; // Rock don't fire

        // Subtracting the rate keeps the leftover time, so the interval stays even. At a rate of
        // 2, the first shot comes just after 2 s.
        m_fireTimer += Time.deltaTime;
        if (m_fireTimer > m_fireRate)
        {
            m_fireTimer -= m_fireRate;
            Fire();
        }
    }

    /// <summary>
    /// Spawns a rock fragment. Only Rock2 and Rock3 are configured here; any other value only sets
    /// m_type. Speed stays at its default and the heading is random.
    /// </summary>
    public void Spawn(Vector3 pos, int type)
    {
        m_onScreen = true;
        m_sr = GetComponent<SpriteRenderer>();
        if (m_sr)
        {
            m_type = type;
            switch (type)
            {
                case (int)EnemyType.Rock2:
                    m_sr.sprite = m_textures[0];
                    m_collisionDistance = 0.2f;
                    transform.localScale = new Vector3(0.125f, 0.125f, 1);
                    m_life = 3;
                    break;
                case (int)EnemyType.Rock3: // debree
                    m_sr.sprite = m_textures[0];
                    m_collisionDistance = 0.1f;
                    transform.localScale = new Vector3(0.0625f, 0.0625f, 1);
                    m_life = 1;
                    break;
            }
        }

        transform.position = pos;
        transform.Rotate(0f, 0f, Random.Range(0f, 360f));
    }

    bool IsOnScreen(Vector3 pos)
    {
        // Strict bounds over the view box, from -m_viewportToWorld to m_viewportToWorld.
        if (pos.x > -m_viewportToWorld.x && pos.x < m_viewportToWorld.x &&
            pos.y > -m_viewportToWorld.y && pos.y < m_viewportToWorld.y)
            return true;
        return false;
    }

    public void Spawn(Vector3 pos)
    {
        transform.Rotate(0f, 0f, Random.Range(0f, 360f));

        m_onScreen = true;
        m_sr = GetComponent<SpriteRenderer>();
        if (m_sr)
        {
            switch(GM.m_instance.GetWave())
            {
                case 0:
                    m_type = (int)EnemyType.Simple;
                    break;
                case 1:
                    m_type = (int)EnemyType.Rock;
                    break;
                case 2:
                    m_type = (int)EnemyType.Saucer;
                    break;
                case 3:
                    // Random.Range with ints excludes the upper bound, so (0, 2) gives 0 or 1 with
                    // even odds.
                    int choice3 = Random.Range(0, 2);
                    if (choice3 == 0)
                        m_type = (int)EnemyType.Simple;
                    else if (choice3 == 1)
                        m_type = (int)EnemyType.Rock;
                    break;
                case 4:
                    int choice4 = Random.Range(0, 2);
                    if (choice4 == 0)
                        m_type = (int)EnemyType.Simple;
                    else if (choice4 == 1)
                        m_type = (int)EnemyType.Firing;
                    break;
                case 5:
                    m_type = (int)EnemyType.FiringFast;
                    break;
                case 6:
                    m_type = (int)EnemyType.Hunter;
                   break;
                case 7:
                    int choice7 = Random.Range(0, 2);
                    if (choice7 == 0)
                        m_type = (int)EnemyType.Simple;
                    else if (choice7 == 1)
                        m_type = (int)EnemyType.Firing;
                    // After the first pick, one in eight enemies becomes a Saucer instead.
                    if (Random.Range(0, 8) == 0)
                        m_type = (int)EnemyType.Saucer;
                    break;
                case 8:
                    int choice8 = Random.Range(0, 3);
                    if (choice8 == 0)
                        m_type = (int)EnemyType.Simple;
                    else if (choice8 == 1)
                        m_type = (int)EnemyType.FiringFast;
                    else if (choice8 == 2)
                        m_type = (int)EnemyType.Firing;
                    if (Random.Range(0, 8) == 0)
                        m_type = (int)EnemyType.Saucer;
                    break;
                case 9:
                    int choice9 = Random.Range(0, 2);
                    if (choice9 == 0)
                        m_type = (int)EnemyType.Rock;
                    else if (choice9 == 1)
                        m_type = (int)EnemyType.FiringFast;
                    break;
                case 10:
                    int choice10 = Random.Range(0, 2);
                    if (choice10 == 0)
                        m_type = (int)EnemyType.Hunter;
                    else if (choice10 == 1)
                        m_type = (int)EnemyType.Firing;
                    break;
                default:
                    int choiceDefault = Random.Range(0, 4);
                    if (choiceDefault == 0)
                        m_type = (int)EnemyType.Simple;
                    else if (choiceDefault == 1)
                        m_type = (int)EnemyType.Hunter;
                    else if (choiceDefault == 2)
                        m_type = (int)EnemyType.FiringFast;
                    else
                        m_type = (int)EnemyType.Firing;
                    // One in 12 becomes a Rock. Of the rest, one in 12 becomes a Saucer, about
                    // 11/144 overall.
                    if (Random.Range(0, 12) == 0)
                        m_type = (int)EnemyType.Rock;
                    else if (Random.Range(0, 12) == 0)
                        m_type = (int)EnemyType.Saucer;
                    break;
            }
            switch (m_type)
            {
                case (int)EnemyType.Rock:
                    m_sr.sprite = m_textures[0];
                    m_collisionDistance = 0.35f;
                    transform.localScale = new Vector3(0.25f, 0.25f, 1);
                    m_life = 5;
                    m_pushSpeed = 0f;
                    SetViewport();
                    // Steps back along the heading one view-width at a time until pos leaves the
                    // IsOnScreen box, so the rock starts off-screen and travels in.
                    do
                    {
                        pos -= transform.up * m_viewportToWorld.x;
                    }
                    while (IsOnScreen(pos));
                    // Wrapping stays off until ScreenWrap sees the rock within the view.
                    m_onScreen = false;
                    break;
                case (int)EnemyType.Hunter:
                    m_sr.sprite = m_textures[1];
                    m_collisionDistance = 0.3f;
                    m_angleLerp = 0.05f;
                    m_life = 1;
                    m_speed = 3f;
                    m_pushSpeed = 2f;
                    m_fireRate = 2f;
                    break;
                case (int)EnemyType.Simple:
                    m_sr.sprite = m_textures[2];
                    m_collisionDistance = 0.3f;
                    m_angleLerp = 0.008f;
                    m_life = 1;
                    m_speed = 2f;
                    m_pushSpeed = 2f;
                    break;
                case (int)EnemyType.Firing:
                    m_sr.sprite = m_textures[3];
                    m_collisionDistance = 0.3f;
                    m_angleLerp = 0.008f;
                    m_life = 1;
                    m_speed = 2f;
                    m_pushSpeed = 2f;
                    break;
                case (int)EnemyType.FiringFast:
                    m_sr.sprite = m_textures[4];
                    m_collisionDistance = 0.3f;
                    m_angleLerp = 0.04f;
                    m_life = 1;
                    m_speed = 3.5f;
                    m_fireRate = 1.5f;
                    m_pushSpeed = 2f;
                    break;
                case (int)EnemyType.Saucer:
                    m_sr.sprite = m_textures[5];
                    m_collisionDistance = 0.3f;
                    m_life = 3;
                    m_speed = 3;
                    m_fireRate = 0.25f;
                    m_pushSpeed = 0f;
                    SetViewport();
                    // Starts at the right edge. ScreenWrap never wraps a saucer on the right and
                    // destroys it on the left, so it makes one pass.
                    pos = new Vector3(m_viewportToWorld.x, pos.y, pos.z);
                    break;
            }
        }
        // Applied last because the Rock and Saucer cases move pos.
        transform.position = pos;
    }

    void Explode()
    {
        ParticleSystem ps;

        if (m_type == (int)EnemyType.Rock || 
            m_type == (int)EnemyType.Rock2 ||
            m_type == (int)EnemyType.Rock3)
        {

            ps = Instantiate(m_rockExplodeEffect);
            // The effect size follows the rock size: 0.03, 0.02 or 0.01.
            float newScale = 0.03f;
            if (m_type == (int)EnemyType.Rock2)
                newScale = 0.02f;
            if (m_type == (int)EnemyType.Rock3)
                newScale = 0.01f;
            ps.transform.localScale = new Vector3(newScale, newScale, newScale);
        }
        else
        {
            ps = Instantiate(m_explodeEffect);
        }

        ps.transform.position = transform.position;

        // The effect object is removed once its particle start lifetime has passed.
        Destroy(ps.gameObject, ps.main.startLifetime.constant);
        sfxmanager.m_instance.Play(sfxmanager.SFX.enemyexplode1);
        SteamScript.m_instance.EnemyDestroyed();
        Destroy(gameObject);
    }

    public void Impact(Vector3 pos)
    {
        ParticleSystem ps;
        ps = Instantiate(m_impactEffect);
        ps.transform.position = pos;

        Destroy(ps.gameObject, ps.main.startLifetime.constant);
    }

    public void Smartbomb()
    {
        // With life at 0, the decrement in Hit gives -1, so the kill path runs whatever life was
        // left.
        m_life = 0;
        Hit(Vector3.zero);
    }

    public void Hit(Vector3 pos)
    {
        m_life--;
        if (m_life > 0)
        {
            Impact(pos);
            return;
        }

        // m_dead stops a second hit in the same frame from scoring, dropping pickups or splitting
        // again before Destroy takes effect.
        if (!m_dead)
        {
            m_dead = true;
            GM.m_instance.EnemyHit();
            // The pickup inherits the enemy's velocity, heading times speed.
            GM.m_instance.AddPickup(transform.position, transform.up * m_speed);
            // A Rock splits into two Rock2 (type 1) and a Rock2 into two Rock3 (type 2); a Rock3
            // leaves no fragments.
            if (m_type == (int)EnemyType.Rock)
                EnemySpawner.m_instance.SpawnRock(transform.position, (int)EnemyType.Rock2);
            if (m_type == (int)EnemyType.Rock2)
                EnemySpawner.m_instance.SpawnRock(transform.position, (int)EnemyType.Rock3);
            Explode();
        }
    }

    void ScreenWrap()
    {
        if (Camera.main)
        {
            Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);

            if (!m_onScreen)
            {
                // The latch opens only when viewport x and y are both within 0..1, which is inside
                // the view.
                if (viewportPosition.x >= 0 && viewportPosition.x <= 1f &&
                    viewportPosition.y >= 0f && viewportPosition.y <= 1f)
                    m_onScreen = true;
                return;
            }

            if (viewportPosition.x < 0f)
            {
                // Saucers and Rocks are destroyed on leaving; the position shift below still runs,
                // but the object is gone at frame end.
                if (m_type == (int)EnemyType.Saucer)
                    Destroy(gameObject);
                if (m_type == (int)EnemyType.Rock)
                    Destroy(gameObject);
                // Wraps to the opposite side, for example x = -9 with a top-right of 8.9 becomes
                // 8.8.
                transform.position = new Vector3(transform.position.x + m_viewportToWorld.x * 2, transform.position.y, transform.position.z);
            }
            if (viewportPosition.x > 1f && m_type != (int)EnemyType.Saucer)
            {
                if (m_type == (int)EnemyType.Rock)
                    Destroy(gameObject);
                transform.position = new Vector3(transform.position.x - m_viewportToWorld.x * 2, transform.position.y, transform.position.z);
            }
            if (viewportPosition.y < 0f)
            {
                if (m_type == (int)EnemyType.Rock)
                    Destroy(gameObject);
                transform.position = new Vector3(transform.position.x, transform.position.y + m_viewportToWorld.y * 2, transform.position.z);
            }
            if (viewportPosition.y > 1f)
            {
                if (m_type == (int)EnemyType.Rock)
                    Destroy(gameObject);
                transform.position = new Vector3(transform.position.x, transform.position.y - m_viewportToWorld.y * 2, transform.position.z);
            }
        }
    }
}

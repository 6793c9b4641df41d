/*
 * Runs one floating collectible. Start rolls what it is, and Update checks for the player, drifts
 * and spins it, and destroys it once it leaves the camera view. Half of all pickups are coins, and
 * the rest are weapon pickups whose kind depends on the wave and the player's ship. On contact it
 * hands its effect to GM and removes itself.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    /// <summary>
    /// World distance to the player's position below which the pickup is collected.
    /// </summary>
    float m_collisionDistance = 0.35f;
    Vector3 m_move;
    float m_rot = 5.0f;

    public ParticleSystem m_collectEffect;
    bool m_dead = false;
    public Sprite[] m_textures;

    public enum PickupType
    {
        Single,
        Tri,
        Homing,
        Smartbomb,
        SingleX,
        TriX,
        HomingX,
        Bomb,
        Mines,
        Radial,
        Ram,
        BombX,
        MinesX,
        RadialX,
        RamX,
        Coin
    }

    public PickupType m_type = PickupType.Single;
    SpriteRenderer m_sr;

    // Start is called before the first frame update
    void Start()
    {
        m_sr = GetComponent<SpriteRenderer>();

        // Random.Range with ints excludes the upper bound, so this gives 0 or 1: an even coin
        // flip.
        if (Random.Range(0, 2) == 0)
        {
            m_type = PickupType.Coin;
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else
        {
            if (GM.m_instance.GetWave() == 0)
            {
                m_type = PickupType.Single;
            }
            else
            {
                // Picks 0 to 3, that is Single, Tri, Homing or Smartbomb, each with equal odds.
                m_type = (PickupType)Random.Range(0, (int)PickupType.Smartbomb + 1);
            }

            // From wave 7 on, the first three kinds become their X variant, which sits four places
            // later in the enum. For example, Tri (1) becomes TriX (5). Smartbomb is left
            // unchanged.
            if (GM.m_instance.GetWave() > 6 && m_type < PickupType.Smartbomb)
            {
                m_type = (PickupType)((int)m_type + 4);
            }

            // Ships 2 to 5 swap the homing pickup for their own weapon, and any other ship keeps
            // Homing.
            if (m_type == PickupType.Homing)
            {
                switch (Player.m_instance.m_shipId)
                {
                    case 2: m_type = PickupType.Bomb; break;
                    case 3: m_type = PickupType.Mines; break;
                    case 4: m_type = PickupType.Radial; break;
                    case 5: m_type = PickupType.Ram; break;
                }
            }

            if (m_type == PickupType.HomingX)
            {
                switch (Player.m_instance.m_shipId)
                {
                    case 2: m_type = PickupType.BombX; break;
                    case 3: m_type = PickupType.MinesX; break;
                    case 4: m_type = PickupType.RadialX; break;
                    case 5: m_type = PickupType.RamX; break;
                }
            }

            // The sprite is indexed by the enum value, so m_textures needs an entry for every
            // non-coin kind up to RamX at index 14. Coins skip this step and are tinted yellow
            // below.
            GetComponent<SpriteRenderer>().sprite = m_textures[(int)m_type];
        }

        transform.Rotate(0.0f, 0.0f, Random.Range(0.0f, 360.0f));

        switch (m_type)
        {
            case PickupType.Coin:
                {
                    m_sr.color = Color.yellow;
                }
                break;
        }    
    }

    void CheckCollision()
    {
        float dist = (transform.position - Player.m_instance.transform.position).magnitude;

        // m_dead stops a second collection before the deferred Destroy removes the object.
        if (dist < m_collisionDistance && !m_dead)
        {
            m_dead = true;
            ParticleSystem p = Instantiate(m_collectEffect);
            p.transform.position = transform.position;
            // The effect object is removed once its particles' start lifetime has passed.
            Destroy(p.gameObject, p.main.startLifetime.constant);

            switch (m_type)
            {
                case PickupType.Tri: GM.m_instance.CollectPickup(GM.LaserType.Tri, 1); break;
                case PickupType.Single: GM.m_instance.CollectPickup(GM.LaserType.Single, 1); break;
                case PickupType.Homing: GM.m_instance.CollectPickup(GM.LaserType.Homing, 1); break;
                case PickupType.Coin: GM.m_instance.CollectCoin(); break;
                case PickupType.Smartbomb: GM.m_instance.SmartBomb(transform.position); break;
                case PickupType.TriX: GM.m_instance.CollectPickup(GM.LaserType.Tri, 2); break;
                case PickupType.SingleX: GM.m_instance.CollectPickup(GM.LaserType.Single, 2); break;
                case PickupType.HomingX: GM.m_instance.CollectPickup(GM.LaserType.Homing, 2); break;
                case PickupType.Bomb: GM.m_instance.CollectPickup(GM.LaserType.Bomb, 1); break;
                case PickupType.BombX: GM.m_instance.CollectPickup(GM.LaserType.Bomb, 2); break;
                case PickupType.Mines: GM.m_instance.CollectPickup(GM.LaserType.Laser, 1); break;
                case PickupType.MinesX: GM.m_instance.CollectPickup(GM.LaserType.Laser, 2); break;
                case PickupType.Radial: GM.m_instance.CollectPickup(GM.LaserType.Radial, 1); break;
                case PickupType.RadialX: GM.m_instance.CollectPickup(GM.LaserType.Radial, 2); break;
                case PickupType.Ram: GM.m_instance.CollectPickup(GM.LaserType.Ram, 1); break;
                case PickupType.RamX: GM.m_instance.CollectPickup(GM.LaserType.Ram, 2); break;
            }

            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Collision is tested before the move, against last frame's position.
        CheckCollision();
        // m_move is a per-second velocity set by Spawn, and it stays zero if Spawn is never
        // called.
        transform.position += m_move * Time.deltaTime;
        transform.Rotate(0.0f, 0.0f, m_rot * Time.deltaTime);

        EdgeKill();
    }

    /// <summary>
    /// Places the pickup and sets its drift in world units per second.
    /// </summary>
    public void Spawn(Vector3 pos, Vector3 moveAmount)
    {
        transform.position = pos;
        m_move = moveAmount;
    }

    /// <summary>
    /// A pickup whose viewport coordinates leave the 0 to 1 range is destroyed. Without a main
    /// camera, nothing is removed here.
    /// </summary>
    void EdgeKill()
    {
        Camera mc = Camera.main;
        if (mc != null)
        {
            Vector3 screenPos = mc.WorldToViewportPoint(transform.position);

            if (screenPos.x < 0.0f ||
                screenPos.x > 1.0f ||
                screenPos.y < 0.0f ||
                screenPos.y > 1.0f)
            {
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Spawns enemies at a wave-dependent interval while the game is running. It also splits rocks into
 * fragment pairs and clears all enemies on Reset.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public static EnemySpawner m_instance;
    public Enemy m_enemyPrefab;

    float m_spawnTimer;
    float m_spawnTime = 1f;

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        UpdateSpawner();
    }

    /// <summary>
    /// Intervals by wave index: 0 → 2 s, 1 → 1.5 s, 2 → 2 s, 3 to 9 → 1 s, 10 and above → 0.5 s.
    /// </summary>
    public void UpdateSpawner()
    {
        int wave = GM.m_instance.GetWave();
        switch(wave)
        {
            case 0:
                m_spawnTime = 2f;
                break;
            case 1:
                m_spawnTime = 1.5f;
                break;
            case 2:
                m_spawnTime = 2f;
                break;
            default:
                if (wave < 10)
                    m_spawnTime = 1f;
                else
                    m_spawnTime = 0.5f;
                break;
        }
    }

    void Update()
    {
        // The timer is frozen outside the game.
        if (!MenuManager.m_instance.IsInGame())
            return;

        m_spawnTimer += Time.deltaTime;
        if (m_spawnTimer > m_spawnTime)
        {
            // Subtracting the interval keeps the leftover time, so spawns stay evenly spaced.
            m_spawnTimer -= m_spawnTime;
            Spawn();
        }
    }

    /// <summary>
    /// Both fragments start at the same point. Each gets its own random heading from Enemy.Spawn,
    /// so they usually fly apart.
    /// </summary>
    public void SpawnRock(Vector3 pos, int type)
    {
        Enemy enemy1 = Instantiate(m_enemyPrefab);
        Enemy enemy2 = Instantiate(m_enemyPrefab);
        enemy1.Spawn(new Vector3(pos.x, pos.y, 0f), type);
        enemy2.Spawn(new Vector3(pos.x, pos.y, 0f), type);
    }

    void Spawn()
    {
        if (Camera.main)
        {
            Enemy enemy = Instantiate(m_enemyPrefab);
            // Picks any point in the view; Enemy.Spawn may then move it depending on the chosen
            // type.
            float viewportX = Random.Range(0f, 1f);
            float viewportY = Random.Range(0f, 1f);
            Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(viewportX, viewportY, 0));
            enemy.Spawn(new Vector3(pos.x, pos.y, 0f));
        }
    }

    /// <summary>
    /// Destruction is deferred to the end of the frame, so the enemies still exist during the rest
    /// of this frame.
    /// </summary>
    public void Reset()
    {
        Enemy[] enemies = FindObjectsOfType<Enemy>();
        foreach (var enemy in enemies)
            Destroy(enemy.gameObject);
    }
}

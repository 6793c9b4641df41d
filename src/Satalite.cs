/*
 * Orbits its parent at a fixed radius of 2 units and measures its distance to every Enemy each
 * frame.
 */
using UnityEngine;

public class Satalite : MonoBehaviour
{
    float m_ang;
    float m_radius = 2.0f;
    float m_speed = 5.0f;
    float m_collisionDistance = 0.2f;

    // Start is called before the first frame update
    void Start()
    {
        m_ang = Random.Range(0.0f, 360.0f);
    }

    void CheckCollision()
    {
        Enemy[] enemies = GameObject.FindObjectsOfType<Enemy>();

        for (int i = 0; i < enemies.Length; ++i)
        {
            float dist = (transform.position - enemies[i].transform.position).magnitude;

            if (dist < m_collisionDistance)
            {
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Sin and Cos take radians, so the angle grows 5 radians per second and the random start
        // is only a phase. It starts at the top and turns clockwise.
        m_ang += Time.deltaTime * m_speed;

        float localX = Mathf.Sin(m_ang) * m_radius;
        float localY = Mathf.Cos(m_ang) * m_radius;
        transform.localPosition = new Vector3(localX, localY, 0.0f);

        CheckCollision();
    }
}

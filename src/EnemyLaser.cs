/*
 * Moves an enemy shot in a straight line. It hits the player and removes itself on contact, and
 * fades out and is destroyed when its life runs out.
 */
using UnityEngine;

public class EnemyLaser : MonoBehaviour
{
    Vector3 m_dir;
    float m_life = 4f;
    float m_speed = 3f;
    float m_collisionDistance = 0.2f;
    float m_fadeTime = 0.25f;

    void Start()
    {

    }

    void CheckCollision()
    {
        // need to check if close enough to player
        float distToPlayer = (transform.position - Player.m_instance.transform.position).magnitude;
        if ( distToPlayer < m_collisionDistance )
        {
            Destroy(gameObject);
            Player.m_instance.Hit();
        }
    }

    // Update is called once per frame
    void Update()
    {

        // The direction is not normalised here, so its length scales the speed; a bomb's (-0.01,
        // 0, 0) barely moves.
        transform.position += m_dir * m_speed * Time.deltaTime;

        CheckCollision();

        m_life -= Time.deltaTime;
        if (m_life <= 0f)
        {
            Destroy(gameObject);
        }

        if (m_life < m_fadeTime)
        {
            Color origColor = GetComponent<SpriteRenderer>().color;
            // Over the last 0.25 s the alpha follows the remaining life, for example 0.1 s left
            // gives 0.4.
            float newAlpha = m_life / m_fadeTime;
            GetComponent<SpriteRenderer>().color = new Color(origColor.r, origColor.g, origColor.b, newAlpha);
        }
    }

    public void SetLife( float life )
    {
        m_life = life;
    }

    public void SetSpeed( float spd )
    {
        m_speed = spd;
    }
    
    /// <summary>
    /// Must be called right after Instantiate; until then m_dir is zero and the shot stays still.
    /// </summary>
    public void Spawn( Vector3 pos, Vector3 dir )
    {
        transform.position = pos;
        m_dir = dir;
    }
}

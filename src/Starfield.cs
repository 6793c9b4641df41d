/*
 * Fills the game view with stars at random points when a game starts, and removes them when it
 * ends, so that the next game gets a fresh field.
 */
using System.Collections.Generic;
using UnityEngine;

public class Starfield : MonoBehaviour
{
    public static Starfield m_instance;
    public GameObject m_starPrefab;
    public int m_numStars = 50;

    List<GameObject> m_stars = new List<GameObject>();

    void Awake()
    {
        m_instance = this;
    }

    public void StartStars()
    {
        for (int i = 0; i < m_numStars; i++)
        {
            Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), 0f));
            GameObject star = Instantiate(m_starPrefab);
            star.transform.position = new Vector3(pos.x, pos.y, 0f);
            m_stars.Add(star);
        }
    }

    public void KillStars()
    {
        foreach (GameObject star in m_stars)
        {
            Destroy(star);
        }
        m_stars.Clear();
    }
}

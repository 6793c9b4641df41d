/*
 * The leaderboard list on the game over screen. Showing it clears the rows and asks SteamScript
 * for the scores around the player; each downloaded row comes back through AddEntry.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager m_instance;
    public Text m_text;

    void Awake()
    {
        m_instance = this;
    }

    void OnEnable()
    {
        m_text.text = string.Empty;
        SteamScript.m_instance.GetScores(true);
    }

    public void AddEntry(int rank, string name, int score, bool isLocalPlayer)
    {
        m_text.text += (isLocalPlayer ? "> " : "  ") + rank + " " + name + " " + score + "\n";
    }
}

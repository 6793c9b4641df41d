/*
 * Singleton view that shows lives as up to three icons and score and coins as six-digit numbers,
 * and keeps the last score for the game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {

    public static HUD m_instance;

    [SerializeField]
    public Text m_scoreText;
    [SerializeField]
    public Text m_coinsText;

    public GameObject[] m_lives;
    public GameObject m_layout;
    int m_score;
    
    // Use this for initialization
    void Awake () {
        m_instance = this;

    }
	
	void Start () {
        
    }

    void Update()
    {

    }

    void OnEnable()
    {
    }


    public void SetLives(int amount)
    {
        // Icon n shows when amount is at least n, so 2 shows the first two; values over 3 show all
        // three. The array needs at least three entries.
        m_lives[0].GetComponent<Image>().enabled = ((amount) >= 1);
        m_lives[1].GetComponent<Image>().enabled = ((amount) >= 2);
        m_lives[2].GetComponent<Image>().enabled = ((amount) >= 3);
    }

    public void SetCoins(int amount)
    {
        // D6 pads with zeros, e.g. 42 becomes 000042; longer numbers print in full.
        m_coinsText.text = amount.ToString("D6");
    }

    public void SetScore(int amount)
    {
        m_score = amount;
        m_scoreText.text = amount.ToString("D6"); 
    }

    public int GetScore()
    {
        return m_score;
    }
}

/*
 * When shown, writes the score cached by HUD and one of four random closing messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameOverDetails : MonoBehaviour {
    
    public Text m_scoretext;
    public Text m_text;

	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        // Without a HUD the texts keep their previous content.
        if (HUD.m_instance == null)
            return;

        // The integer range excludes 4, so it matches the four cases below.
        int choice = Random.Range(0, 4);

        m_scoretext.text = "You Scored: " + HUD.m_instance.GetScore();

        switch (choice)
        {
            case 0: m_text.text = "There goes another Starfighter!"; break;
            case 1: m_text.text = "The planet will probably be Ok..."; break;
            case 2: m_text.text = "Did you mean to fly into that?"; break;
            case 3: m_text.text = "Ouch! See if you can do better next time."; break;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

public class imagePulse : MonoBehaviour {

    Image m_img;

    float m_t;
    float m_amplitude = 0.2f;
    float m_frequency = 1f;

    // Use this for initialization
    void Start () {
        m_img = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update () {
	
        m_t += Time.deltaTime * m_frequency;

        float sin = Mathf.Sin(m_t) * m_amplitude;
        float brightness = 0.8f + sin;

        m_img.color = new Color(brightness, brightness, brightness);
    }
}

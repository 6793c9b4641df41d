using UnityEngine;
using UnityEngine.UI;

public class imagePulse : MonoBehaviour {

    Image m_img;

    float m_t;
    float m_a = 0.2f;
    float m_f = 1f;

    // Use this for initialization
    void Start () {
        m_img = GetComponent<Image>();
    }
	
	// Update is called once per frame
	void Update () {
	
        m_t += Time.deltaTime * m_f;

        float sin = Mathf.Sin(m_t) * m_a;
        float diff = 0.8f + sin;

        m_img.color = new Color(diff, diff, diff);
    }
}

/*
 * Makes a copy of a material at wake-up and sets its `_Color` property to green every frame.
 */
using UnityEngine;

public class ButtonColor : MonoBehaviour
{
    Material m_mat;

    private void Awake()
    {
        m_mat = GetComponent<Renderer>().material;
        m_mat = new Material(m_mat);
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<Renderer>().material.SetColor("_Color", Color.green);
    }
}

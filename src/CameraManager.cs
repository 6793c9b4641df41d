/*
 * Switches between the menu camera and the pair of game cameras by toggling their GameObjects, and
 * starts on the menu camera.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera m_uiCamera;
    public Camera m_gameCamera;
    public Camera m_gameUICamera;

    /// <summary>
    /// Set in Awake so other scripts can reach it from their own Start calls.
    /// </summary>
    public static CameraManager m_instance;

    public void SetUICamera()
    {
        m_uiCamera.gameObject.SetActive(true);
        m_gameCamera.gameObject.SetActive(false);
        m_gameUICamera.gameObject.SetActive(false);
    }

    public void SetGameCamera()
    {
        m_uiCamera.gameObject.SetActive(false);
        m_gameCamera.gameObject.SetActive(true);
        // The game UI camera is shown together with the game camera, never on its own.
        m_gameUICamera.gameObject.SetActive(true);
    }

    void Awake()
    {
        m_instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        SetUICamera();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
    // OnEnable is called each time the menu is shown
    void OnEnable()
    {
        Time.timeScale = 0.0f;

        Debug.Log("ts = 0 (from settings)");
    }

    void OnDisable()
    {
        if (!MenuManager.m_instance.m_pauseMenu.activeInHierarchy)
        {
            Time.timeScale = 1.0f;

            Debug.Log("ts = 1 (from settings)");
        }
    }
}

/*
 * Freezes game time each time the pause screen is enabled by setting timeScale to zero.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    void OnEnable()
    {
        Time.timeScale = 0;
        Debug.Log("ts = 0 (from pause)");
    }

    void OnDisable()
    {

        if (MenuManager.m_instance.ScreensInStack() == 0)
        {
        }   
    }


}

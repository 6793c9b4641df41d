/*
 * Drives the menu screens as a stack of GameObjects in which only the top entry is active. The
 * Show methods push a screen, Back pops one, and HideAll empties the stack, so no menu is shown
 * during play. Update maps the pause input to closing pause, stepping back, or opening pause while
 * a game runs, and menu changes also switch the camera and reset Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject m_mainMenu;
    public GameObject m_settingsMenu;
    public GameObject m_aboutMenu;
    public GameObject m_pauseMenu;
    public GameObject m_shipMenu;
    public GameObject m_gameOverMenu;

    public static MenuManager m_instance;

    bool m_inGame = false;
    int m_shipId = 0;

    Stack<GameObject> m_menus = new Stack<GameObject>();

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        HideAll();
        m_inGame = false;

        m_menus.Push(m_mainMenu);
        ActivateTopMenu();
    }

    public int ScreensInStack()
    {
        return m_menus.Count;
    }

    // Update is called once per frame
    void Update()
    {
        // When the pause input fires, an open pause screen is closed. Otherwise one stacked screen
        // is popped, never the last, and a running game then gets the pause screen on top.
        if (GameSteamController.m_instance.GamePause())
        {
            if (m_pauseMenu.activeInHierarchy)
            {
                Back();
            }
            else
            {
                if ( m_menus.Count > 1)
                {
                    Back();
                }

                if (m_inGame)
                {
                    ShowPause();
                }
                     
            }
        }

        // The main menu always runs at normal speed, overriding a zero left by the pause or
        // settings screens.
        if (m_mainMenu.activeInHierarchy)
        {
            Time.timeScale = 1.0f;
        }
    }

    void HideAll()
    {
        m_menus.Clear();

        m_mainMenu.SetActive(false);
        m_settingsMenu.SetActive(false);
        m_aboutMenu.SetActive(false);
        m_pauseMenu.SetActive(false);
        m_shipMenu.SetActive(false);
        m_gameOverMenu.SetActive(false);
    }

    void ActivateTopMenu()
    {
        // Every stacked screen is hidden first so that only the top one ends up active.
        foreach (GameObject g in m_menus)
        {
            g.SetActive(false);
        }

        if (m_menus.Count > 0)
        {
            m_menus.Peek().SetActive(true);
        }
    }

    public void Back()
    {
        // Only popping the pause screen itself, with settings not open over it, returns to the
        // game camera and unfreezes time.
        if (m_pauseMenu.activeInHierarchy && !m_settingsMenu.activeInHierarchy)
        {
            CameraManager.m_instance.SetGameCamera();
            Time.timeScale = 1.0f; 
        }

        // Pop throws on an empty stack, so a screen must be showing when this is called.
        m_menus.Pop().SetActive(false);
        ActivateTopMenu();
    }

    public void StartGame()
    {
        CameraManager.m_instance.SetGameCamera();
        Time.timeScale = 1.0f;
        Player.m_instance.StartPlayer(m_shipId);
        Starfield.m_instance.StartStars();
        // With the stack cleared here, a later pause push lands on an empty stack, and Back from
        // it leaves no menu.
        HideAll();
        m_inGame = true;
    }

    public bool IsInGame()
    {
        return m_inGame;
    }

    public void ReturnToMenu()
    {
        EnemySpawner.m_instance.Reset();
        Starfield.m_instance.KillStars();
        GM.m_instance.Reset();
        HideAll();
        ShowMainMenu();
        m_inGame = false;
    }

    public void ShowMainMenu()
    {
        CameraManager.m_instance.SetUICamera();
        Time.timeScale = 1.0f;
        m_menus.Push(m_mainMenu);
        ActivateTopMenu();
    }

    public void ShowSettings()
    {
        m_menus.Push(m_settingsMenu);
        ActivateTopMenu();
    }

    public void ShowAbout()
    {
        m_menus.Push(m_aboutMenu);
        ActivateTopMenu();
    }

    public void ShowPause()
    {
        // Keeps repeated pause input from pushing the pause screen twice.
        if (m_pauseMenu.activeInHierarchy)
        {
            return;
        }

        CameraManager.m_instance.SetUICamera();
        m_menus.Push(m_pauseMenu);
        ActivateTopMenu();
    }

    public void ShowShip()
    {
        m_menus.Push(m_shipMenu);
        ActivateTopMenu();
    }

    public void ShowGameOver()
    {
        CameraManager.m_instance.SetUICamera();
        m_menus.Push(m_gameOverMenu);
        ActivateTopMenu();
    }


    public void ExitGame()
    {
        Time.timeScale = 1.0f;
        Application.Quit();
    }

    public void SelectShip(int s)
    {
        m_shipId = s;
        StartGame();

    }
}

/*
 * The game's input. Each direction is held on its arrow key or W/A/S/D, fire on Space, and a menu
 * (select true) also takes Return as fire. GamePause is true only on the frame Escape goes down.
 */
using UnityEngine;

public class GameSteamController : MonoBehaviour
{
    public static GameSteamController m_instance;

    void Awake()
    {
        m_instance = this;
    }

    public bool GameUp(bool select)
    {
        return Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
    }

    public bool GameDown(bool select)
    {
        return Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
    }

    public bool GameLeft(bool select)
    {
        return Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
    }

    public bool GameRight(bool select)
    {
        return Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
    }

    public bool GameFireSelect(bool select)
    {
        return Input.GetKey(KeyCode.Space) || (select && Input.GetKey(KeyCode.Return));
    }

    public bool GamePause()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
}

/*
 * Adds controller navigation to Unity UI buttons. Only the button held in the static
 * m_selectedButton reads input. Up and down move the selection to the linked m_up or m_down
 * button. Left and right adjust resolution or volume. Fire invokes the button's onClick and, if
 * flagged, toggles autofire or fullscreen. The static m_selectionMade makes one press act once:
 * after any action, input is ignored until every direction and fire are released. Mouse hover
 * selects a button too, and both mouse and controller feed the same static selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

public class GameButton : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The button with this flag takes the selection whenever its object is enabled.
    /// </summary>
    public bool m_startSelected;
    /// <summary>
    /// These flags choose what LeftPressed, RightPressed and the fire branch do; more than one can
    /// be set.
    /// </summary>
    public bool m_resolutionButton;
    public bool m_musicSlider;
    public bool m_sfxSlider;
    public bool m_fullscreen;
    public bool m_bloom;
    public bool m_autofire;

    /// <summary>
    /// Neighbours for up and down navigation. They must be assigned on any button that can be
    /// selected with a controller.
    /// </summary>
    public GameButton m_up;
    public GameButton m_down;


    bool m_selected;
    bool m_selectOnUp;
    Button m_but;

    /// <summary>
    /// Shared by all buttons, so at most one button handles input each frame.
    /// </summary>
    static GameButton m_selectedButton;
    /// <summary>
    /// Shared latch. It carries over when the selection moves, so the newly selected button also
    /// waits for release before acting.
    /// </summary>
    static bool m_selectionMade;

    void Start()
    {
        m_but = GetComponent<Button>();
    }

    private void OnEnable()
    {
        m_selected = m_startSelected;
        if ( m_selected )
        {
            m_selectedButton = this;
            GetComponent<Button>().Select();
            GetComponent<Button>().OnSelect(null);
        }
    }

    /// <summary>
    /// These helpers return false when no GameSteamController instance exists, which reads as "not
    /// pressed".
    /// </summary>
    bool Down()
    {
        if (GameSteamController.m_instance == null)
            return false;
        return GameSteamController.m_instance.GameDown(true);
    }

    bool Up()
    {
        if (GameSteamController.m_instance == null)
            return false;
        return GameSteamController.m_instance.GameUp(true);
    }

    bool Left()
    {
        if (GameSteamController.m_instance == null)
            return false;
        return GameSteamController.m_instance.GameLeft(true);
    }

    bool Right()
    {
        if (GameSteamController.m_instance == null)
            return false;
        return GameSteamController.m_instance.GameRight(true);
    }

    public void Select()
    {
        m_selectedButton = this;
    }

    /// <summary>
    /// Button.Select triggers this class's OnSelect on the target, which moves m_selectedButton to
    /// it.
    /// </summary>
    void SelectButton()
    {
        GetComponent<Button>().Select();
        GetComponent<Button>().OnSelect(null);
    }

    bool EnterPressed()
    {
        if (GameSteamController.m_instance == null)
            return false;
        return GameSteamController.m_instance.GameFireSelect(true);
    }

    void LeftPressed()
    {
        if (m_resolutionButton)
            Settings.m_instance.SmallerResolution();
        if (m_sfxSlider)
            MusicManager.m_instance.ChangeSFXVolume(-1);
        if (m_musicSlider)
            MusicManager.m_instance.ChangeMusicVolume(-1);
    }

    void RightPressed()
    {
        if (m_resolutionButton)
            Settings.m_instance.BiggerResolution();
        if (m_sfxSlider)
            MusicManager.m_instance.ChangeSFXVolume(1);
        if (m_musicSlider)
            MusicManager.m_instance.ChangeMusicVolume(1);
    }


    public void OnSelect(BaseEventData eventData)
    {
        // Every select, from the mouse or from code, makes this button the one that reads
        // controller input.
        m_selectedButton = this;

        if (eventData != null)
            m_selected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        m_selected = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SelectButton();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    void Update()
    {
        if (m_selectedButton == this)
        {
            if (m_selectionMade)
            {
                // wait for all inputs to be released
                if (!Down() && !Up() && !Left() && !Right() && !EnterPressed())
                {
                    m_selectionMade = false;
                }
            }
            else
            {
                // The directions are checked in order, and more than one can act in a single
                // frame.
                if (Down())
                {
                    m_down.SelectButton();
                    m_selectionMade = true;
                }
                if (Up())
                {
                    m_up.SelectButton();
                    m_selectionMade = true;
                }
                if (Left())
                {
                    LeftPressed();
                    m_selectionMade = true;
                }
                if (Right())
                {
                    RightPressed();
                    m_selectionMade = true;
                }
                // fire button
                if (EnterPressed() && !m_selectionMade)
                {
                    m_selectionMade = true;
                    Debug.Log("Pressed button: " + gameObject.name);

                    // The button's own onClick listeners run before any autofire or fullscreen
                    // toggle.
                    GetComponent<Button>().onClick.Invoke();

                    if (m_autofire)
                    {
                        Settings.m_instance.ToggleAutofire();
                    }

                    if (m_fullscreen)
                    {
                        Settings.m_instance.ToggleFullscreen();
                    }
                }
            }
        }
    }
}

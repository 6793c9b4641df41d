/*
 * Runs the video options screen: resolution stepping through Screen.resolutions, plus fullscreen,
 * bloom and autofire toggles mirrored into the SteamScript save data. Apply snapshots the
 * resolution index and fullscreen flag. Disabling the component reverts to that snapshot and
 * saves, so unapplied changes are undone when the screen closes. The resolution index is also kept
 * in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Index into Screen.resolutions, kept within 0 to m_numResolutions − 1.
    /// </summary>
    int m_resolutionIndex;
    int m_numResolutions;

    public Text m_resolutionText;
    public Toggle m_fullscreenToggle;
    public Toggle m_autofireToggle;
    public Toggle m_bloomToggle;

    public PostProcessingBehaviour m_ppb1;
    public PostProcessingBehaviour m_ppb2;
    public PostProcessingBehaviour m_ppb3;


    public static Settings m_instance;

    int m_resolutionIndexForRevert;
    bool m_fullscreenForRevert;

    void Awake()
    {
        m_instance = this;
    }

    int GetDefaultResolution()
    {
        Resolution[] res = Screen.resolutions;
        // The default is the last entry in Screen.resolutions.
        return res.Length - 1;
    }

    void GetResolutionIndex()
    {
        m_numResolutions = Screen.resolutions.Length;
        m_resolutionIndex = PlayerPrefs.GetInt("Resolution", GetDefaultResolution());

        // A stored index from a longer list of resolutions falls back to the default.
        if (m_resolutionIndex < 0 || m_resolutionIndex >= m_numResolutions)
        {
            m_resolutionIndex = GetDefaultResolution();
        }
    }

    void GetFullscreenToggleState()
    {
        m_fullscreenToggle.isOn = SteamScript.m_instance.GetSaveData().m_fullscreen;
        m_autofireToggle.isOn = SteamScript.m_instance.GetSaveData().m_autofire;
        m_bloomToggle.isOn = SteamScript.m_instance.GetSaveData().m_bloom;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Toggles are loaded from the save data before SetResolution, so the first resolution
        // change uses the saved fullscreen flag.
        GetFullscreenToggleState();
        GetResolutionIndex();

        UpdateResolutionText();
        SetResolution();
        SetBloom();
        // OnEnable runs before Start, so its snapshot sees the unloaded index. This call replaces
        // it with the loaded values.
        Apply();
    }

    void OnEnable()
    {
        Apply();
    }

    void OnDisable()
    {
        Revert();
    }

    public void Apply()
    {
        m_resolutionIndexForRevert = m_resolutionIndex;
        m_fullscreenForRevert = m_fullscreenToggle.isOn;
    }

    void SetResolution()
    {
        Resolution res = Screen.resolutions[m_resolutionIndex];
        Debug.Log("SetResolution to " + res.width + ":" + res.height);
        Screen.SetResolution(res.width, res.height, m_fullscreenToggle.isOn);
    }

    void SetAutofire()
    {
    }

    public void SetBloom()
    {
        // Three post-processing behaviours switch together from the one bloom toggle.
        m_ppb1.enabled = m_bloomToggle.isOn;
        m_ppb2.enabled = m_bloomToggle.isOn;
        m_ppb3.enabled = m_bloomToggle.isOn;
    }

    void UpdateResolutionText()
    {
        Resolution res = Screen.resolutions[m_resolutionIndex];
        m_resolutionText.text = string.Empty + res.width + "x" + res.height;

        // Every text refresh also stores the index, including on Revert.
        PlayerPrefs.SetInt("Resolution", m_resolutionIndex);
    }

    /// <summary>
    /// Restores the snapshot, reapplies resolution and fullscreen, and saves the save data. Bloom
    /// and autofire are not part of the snapshot.
    /// </summary>
    public void Revert()
    {
        m_resolutionIndex = m_resolutionIndexForRevert;
        UpdateResolutionText();
        
        if (m_fullscreenToggle.isOn != m_fullscreenForRevert)
        {
            m_fullscreenToggle.isOn = m_fullscreenForRevert;
        }

        SetResolution();

        SteamScript.m_instance.Save();
    }

    public void CauseFullscreenToggle()
    {
        m_fullscreenToggle.isOn = !m_fullscreenToggle.isOn;
    }

    public void CauseBloomToggle()
    {
        m_bloomToggle.isOn = !m_bloomToggle.isOn;
    }

    public void CauseAutofireToggle()
    {
        m_autofireToggle.isOn = !m_autofireToggle.isOn;
    }



    public void ToggleFullscreen()
    {
        SteamScript.m_instance.GetSaveData().m_fullscreen = m_fullscreenToggle.isOn;
        SetResolution();
    }

    public void ToggleBloom()
    {
        SteamScript.m_instance.GetSaveData().m_bloom = m_bloomToggle.isOn;
        SetBloom();
    }

    public void ToggleAutofire()
    {
        SteamScript.m_instance.GetSaveData().m_autofire = m_autofireToggle.isOn;
        SetAutofire();
    }

    public void SmallerResolution()
    {
        // Stepping stops at either end of the list, but the resolution is still reapplied.
        if (m_resolutionIndex > 0)
        {
            m_resolutionIndex--;
        }

        UpdateResolutionText();
        SetResolution();
    }

    public void BiggerResolution()
    {
        if (m_resolutionIndex < m_numResolutions - 1)
        {
            m_resolutionIndex++;
        }

        UpdateResolutionText();
        SetResolution();
    }
}

/*
 * The save file: coins and the fullscreen, bloom and autofire settings, kept as JSON at the path
 * given. Load keeps the defaults when the file is missing or unreadable.
 */
using UnityEngine;
using System.IO;

public class SaveData
{
    [System.Serializable]
    public class SaveGameData
    {
        public int m_coins = 0;
        public bool m_fullscreen = true;
        public bool m_bloom = true;
        public bool m_autofire = false;
    }

    public SaveGameData m_saveData = new SaveGameData();

    string m_path;

    public SaveData(string path)
    {
        m_path = path;
    }

    public void Load()
    {
        try
        {
            SaveGameData data = JsonUtility.FromJson<SaveGameData>(File.ReadAllText(m_path));
            if (data != null)
            {
                m_saveData = data;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("No save data loaded: " + e.Message);
        }
    }

    public void Save()
    {
        File.WriteAllText(m_path, JsonUtility.ToJson(m_saveData));
    }
}

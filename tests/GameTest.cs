using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scenes with a temporary data folder and drives them through its commands.
public abstract class GameTest : IDisposable
{
    protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    protected void Start(params string[] args)
    {
        UnityEngine.Random.InitState(1);
        Program.Start(args, m_dataPath);
    }

    // Loader, then Game, past its first frames: the main menu shows.
    protected void StartGame()
    {
        Start();
        Run("wait 3");
    }

    // From the main menu into a game with that ship.
    protected void Play(int ship)
    {
        Run("click Play", "click Ship " + ship, "wait 1");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Command(command);
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    protected static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    // SteamScript's own record of an achievement.
    protected static bool Achieved(SteamScript.Achievement id)
    {
        foreach (object a in Get<Array>(SteamScript.m_instance, "m_Achievements"))
        {
            if (Get<SteamScript.Achievement>(a, "m_eAchievementID") == id)
                return Get<bool>(a, "m_bAchieved");
        }
        return false;
    }

    static FieldInfo Field(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    public void Dispose()
    {
        Directory.Delete(m_dataPath, true);
    }
}

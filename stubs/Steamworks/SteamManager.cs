// Stand-in of Steamworks.NET's SteamManager helper script, written for this project: it starts the
// in-memory platform in Awake and runs its callbacks every frame.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return SteamAPI.s_started; } }

    void Awake()
    {
        SteamAPI.Init();
    }

    void Update()
    {
        SteamAPI.RunCallbacks();
    }
}

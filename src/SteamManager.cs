using Steamworks;
using UnityEngine;

/// <summary>
/// Starts the Steam API when the title scene wakes; everything that talks to Steam asks
/// Initialized first.
/// </summary>
public class SteamManager : MonoBehaviour
{
    private static bool s_Initialized = false;

    public static bool Initialized
    {
        get { return s_Initialized; }
    }

    void Awake()
    {
        if (!s_Initialized)
        {
            s_Initialized = SteamAPI.Init();
        }
    }
}

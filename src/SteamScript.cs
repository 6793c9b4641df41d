/*
 * A single scene component connects the game to Steam. Awake publishes the instance, and OnEnable,
 * which Unity runs before Start, registers the callbacks and call results and starts the
 * leaderboard lookup. Start loads the save file and the PlayerPrefs counters, then, when Steam is
 * up, chooses between the platform's music player and MusicManager. PostScore and GetScores both
 * use the leaderboard handle that OnLeaderboardFound stores, and downloaded rows are passed on to
 * LeaderboardManager. Coin and kill counters set their Steam stats and unlock achievements once
 * they pass their thresholds. Overlay callbacks freeze and restore Time.timeScale, and music
 * callbacks keep MusicManager in step with the platform player.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour
{
    // Declare Callback handlers
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    /// <summary>
    /// These handlers are created in OnEnable only when SteamManager.Initialized is true, so they
    /// stay null when Steam is unavailable.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
	/// <summary>
	/// The music events send changes in platform playback and volume to MusicManager.
	/// </summary>
	protected Callback<PlaybackStatusHasChanged_t> m_PlaybackStatusHasChanged;
	protected Callback<VolumeHasChanged_t> m_VolumeHasChanged;
	
	/// <summary>
	/// This holds the last known platform music volume. Start and GetVolume read it from Steam, and
	/// both ChangeVolume overloads write it.
	/// </summary>
	private float m_musicVolume;

    // Leaderboard handlers
    private CallResult<NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers;
    /// <summary>
    /// Each CallResult sends the result of the API handle given to its Set method to the handler
    /// bound in OnEnable.
    /// </summary>
    private CallResult<LeaderboardFindResult_t> m_FindLeaderboard;
    private CallResult<LeaderboardScoreUploaded_t> m_ScoreUploaded;
    private CallResult<LeaderboardScoresDownloaded_t> m_ScoreDownloaded;
    /// <summary>
    /// OnLeaderboardFound fills this handle, and every upload in PostScore and every download in
    /// GetScores passes it to Steam.
    /// </summary>
    private SteamLeaderboard_t m_leaderboardHandle;

    // flag for trying to input from user into leaderboard
    private bool m_tryingFromUser;

    // Game ID
    private int m_nTotalGamesPlayed;
    /// <summary>
    /// OnEnable builds this from the app ID, and the stats callbacks compare it with the callback's
    /// game ID to ignore results for other games.
    /// </summary>
    private CGameID m_GameID;

	// CSteamID
	private CSteamID m_steamId;
	
	// Data on user
	public SaveData m_saveInfo;
	
    // Did Steamworks initialise okay?
    private bool m_initialisedOk = false;

    // My storage of SteamScript object
    public static SteamScript m_instance;

	// old timescale	
	private float m_origTimeScale;	
	
	// data
	private int m_coinsCollected;
	/// <summary>
	/// Start seeds this counter from PlayerPrefs, and OnUserStatsReceived overwrites it with the
	/// "Enemies Destroyed" stat.
	/// </summary>
	public int m_enemiesShot;
	/// <summary>
	/// This field and the next are filled from the "Lasers Fired" and "Starfighters Lost" stats in
	/// OnUserStatsReceived.
	/// </summary>
	private int m_lasersFired;
	private int m_timesDestroyed;
	
    // Achievement information. We can add more here if we wish
    public enum Achievement : int
    {
		/// <summary>
		/// The member names are also the Steam API names, because OnUserStatsReceived passes each
		/// value's ToString() to GetAchievement. Renaming a member therefore changes which
		/// achievement is queried.
		/// </summary>
		NEW_ACHIEVEMENT_3_0 = 0,
		NEW_ACHIEVEMENT_3_1 = 1,
		NEW_ACHIEVEMENT_3_2 = 2,
		NEW_ACHIEVEMENT_3_3 = 3,
		NEW_ACHIEVEMENT_3_4 = 4,
		/// <summary>
		/// The numeric values only order the enum. UnlockAchievement compares enum values and never
		/// indexes m_Achievements by them.
		/// </summary>
		NEW_ACHIEVEMENT_3_6 = 5,
		NEW_ACHIEVEMENT_3_7 = 6,
		NEW_ACHIEVEMENT_3_8 = 7,
		NEW_ACHIEVEMENT_3_9 = 8,
		NEW_ACHIEVEMENT_3_10 = 9
    };

    // We have to also create strings to pass at the API. 
    // Both in name and description. And we should create a 
    // a structure to hold this type of data together	  	
	// For IOS, we also need IOS achievement names
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        /// <summary>
        /// The name and description begin as the constructor values and are replaced by Steam's
        /// display attributes when the stats arrive.
        /// </summary>
        public string m_strName;
        public string m_strDescription;
        /// <summary>
        /// UnlockAchievement sets this flag locally and OnUserStatsReceived overwrites it from
        /// Steam. Once it is true, UnlockAchievement skips the entry.
        /// </summary>
        public bool m_bAchieved;
		public string m_iosName;
	
        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievement">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
			m_iosName = name;	// assume same as achievement name if not specified
        }
		
		/// <summary>
		/// This overload takes a separate iOS name, and every entry in m_Achievements is built with
		/// it.
		/// </summary>
		public Achievement_t(Achievement achievementID, string name, string desc, string iosName)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
			m_iosName = iosName;	
        }
    }

    // Create an achievement array. This row of code does all the hard work.
    private Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_0, "Starfighter Training", string.Empty, "com.telvato.lorritor.a1"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_1, "The Clawfighter", string.Empty, "com.telvato.lorritor.a2"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_2, "The Wedge", string.Empty, "com.telvato.lorritor.a3"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_3, "The Skyfighter", string.Empty, "com.telvato.lorritor.a4"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_4, "Starfighter Neon", string.Empty, "com.telvato.lorritor.a5"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_6, "1000g", string.Empty, "com.telvato.lorritor.a6"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_7, "Smart Bomber", string.Empty, "com.telvato.lorritor.a7"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_8, "Good Shot", string.Empty, "com.telvato.lorritor.a8"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_9, "Blaster Master", string.Empty, "com.telvato.lorritor.a9"),
		new Achievement_t(Achievement.NEW_ACHIEVEMENT_3_10, "Starfighter Training", string.Empty, "com.telvato.lorritor.a10")
	};

	// name of leaderboard, this will not change unless we change the leaderboard id in the backend
	private string leaderboardID = "com.telvato.sfnios.scores";
	
	/// <summary>
	/// This sets the singleton before any Start runs, so other scripts can reach m_instance. A
	/// second instance in the scene would replace the first.
	/// </summary>
	void Awake()
	{
		m_instance = this;
	}
	
	/// <summary>
	/// This returns the live data object inside m_saveInfo, so it depends on Start having already
	/// created m_saveInfo.
	/// </summary>
	public SaveData.SaveGameData GetSaveData()
	{
		return m_saveInfo.m_saveData;
	}
	
	/// <summary>
	/// This writes through m_saveInfo to the save.dat path under persistentDataPath that Start
	/// chose.
	/// </summary>
	public void Save()
	{
		m_saveInfo.Save();
		// The stats set since the last store go up to Steam with the save.
		if (m_initialisedOk)
			StoreStats();
	}	
	
	// Use this for initialization
	void Start ()
	{
		// Load the data
		m_saveInfo = new SaveData(Application.persistentDataPath + "/save.dat");
		// Load runs before any Steam check, so the local save is available even when Steam did not
		// initialise.
		m_saveInfo.Load();
		
		// Missing keys give 0, so on a first run both counters start at zero.
		m_coinsCollected = PlayerPrefs.GetInt("coinscollected");
		m_enemiesShot = PlayerPrefs.GetInt("enemiesShot");
		
		// Every Steamworks call in Start sits behind this flag. When it is false, m_initialisedOk
		// stays false and PostScore does nothing.
		if (SteamManager.Initialized)
		{
			m_initialisedOk = true;
			string name = SteamFriends.GetPersonaName();
			Debug.Log("Steam initialised for user " + name);
			
			// OnScoreDownloaded compares each row with this ID to flag the local player's row.
			m_steamId = SteamUser.GetSteamID();
			
			Debug.Log("SteamID = " + m_steamId);
		
			// test listing friends
			int count = SteamFriends.GetFriendCount( EFriendFlags.k_EFriendFlagImmediate );
			Debug.Log("[STEAM-FRIENDS] Listing " + count + " Friends.");
			
			// This loop is diagnostic only: it logs the name and online state of each immediate
			// friend.
			for( int i = 0; i < count; ++i )
			{
				CSteamID friend = SteamFriends.GetFriendByIndex( i, EFriendFlags.k_EFriendFlagImmediate );
				string friend_name = SteamFriends.GetFriendPersonaName(friend);
					
				EPersonaState personState = SteamFriends.GetFriendPersonaState(friend);
				Debug.Log(friend_name + " is " + personState);
			}
			
			// set initial volume
				m_musicVolume = SteamMusic.GetVolume();
				Debug.Log("Music volume is " + m_musicVolume);

				// Game music stops only when the platform player is enabled and playing. Any other
				// state, including a disabled player, starts game music.
				if(SteamMusic.BIsEnabled() && SteamMusic.GetPlaybackStatus() == AudioPlayback_Status.k_EAudioPlaying) {
					Debug.Log("Think SteamMusic is playing");
					MusicManager.m_instance.Stop();
				} else {
					Debug.Log("Think SteamMusic is not playing");
					MusicManager.m_instance.Play();						
				}	
		}
		else
		{
			Debug.Log("Steam not initialised");			
		}
	}

    // OnEnable is called when the SteamScript object is set to active
    // We want to register for our callbacks here.
    void OnEnable()
    {
		// When Steam is down nothing is registered, so the CallResult fields stay null.
		if (SteamManager.Initialized)
		{
			Debug.Log("On activated callback set");
			m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
			m_GameID = new CGameID(SteamUtils.GetAppID());
			m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
			m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

			// Leaderboard Callbacks
			m_NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
			m_FindLeaderboard = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
			m_ScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnScoreUploaded);
			m_ScoreDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnScoreDownloaded);
			
			// music events
			m_PlaybackStatusHasChanged = Callback<PlaybackStatusHasChanged_t>.Create(OnPlaybackStatusHasChanged);
			m_VolumeHasChanged = Callback<VolumeHasChanged_t>.Create(OnVolumeHasChanged);
			
			// find leaderboard
			FindLeaderboard();
		}
    }
	
	// called when overlay toggles
	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
		// m_bActive is a byte flag that is nonzero while the overlay is open.
		if (pCallback.m_bActive != 0) 
		{
			// The current scale is saved before it is zeroed, so a non-default scale comes back on
			// close; for example, 0.5 is restored as 0.5.
			m_origTimeScale = Time.timeScale;
			Time.timeScale = 0.0f;
			Debug.Log("Steam Overlay has been activated");
		}
		else
		{
			// This restores the scale saved when the overlay opened.
			Time.timeScale = m_origTimeScale;
			Debug.Log("Steam Overlay has been closed");
		}
	}

    // Called when we get number of Current players callback
    void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
    {
        // A success value of 1 is required, and an I/O failure counts as an error whatever the
        // payload says.
        if (pCallback.m_bSuccess != 1 || bIOFailure)
        {
            Debug.Log("There was an error retrieving the NumberOfCurrentPlayers.");
        }
        else
        {
            Debug.Log("The number of players playing your game: " + pCallback.m_cPlayers);
        }
    }


	// update count on coin collection
	public void CoinCollected()
	{
		// Each coin updates the same PlayerPrefs key that Start reads back.
		m_coinsCollected++;
		PlayerPrefs.SetInt("coinscollected", m_coinsCollected);
		if (m_initialisedOk)
			SteamUserStats.SetStat("Coins Collected", m_coinsCollected);
		// This check runs again for every coin past 1000. UnlockAchievement skips entries already
		// achieved, so the repeats change nothing.
		if(m_coinsCollected >= 1000)
			UnlockAchievement(Achievement.NEW_ACHIEVEMENT_3_6);						
	}
	
	// update when enemy blown up
	public void EnemyDestroyed()
	{
		m_enemiesShot++;
		if (m_initialisedOk)
			SteamUserStats.SetStat("Enemies Destroyed", m_enemiesShot);
		// The two thresholds are checked separately, so at 10000 kills both calls run, and the
		// first one is skipped because that entry is already achieved.
		if(m_enemiesShot >= 5000)
			UnlockAchievement(Achievement.NEW_ACHIEVEMENT_3_9);					
		if(m_enemiesShot >= 10000)
			UnlockAchievement(Achievement.NEW_ACHIEVEMENT_3_10);					
	}
	
	public void PlayerDestroyed()
	{
		
	}
	
	public void LasersFired(int amount)
	{
		
	}


    // Called to store the users Stats and Achievements
    private void StoreStats()
    {
        // The bool only reports whether the request was sent; the server's outcome arrives later
        // in OnUserStatsStored.
        bool bSuccess = SteamUserStats.StoreStats();
        if (bSuccess)
        {
            Debug.Log("Store stats Ok");
        }
        else
        {
            Debug.Log("Store stats failed");
        }
    }

    // Called to Get the users Stats and Achievements
    private void GetStats()
    {
        // The requested data comes back through OnUserStatsReceived.
        bool bSuccess = SteamUserStats.RequestCurrentStats();
        if (bSuccess)
        {
            Debug.Log("Get stats Ok");
        }
        else
        {
            Debug.Log("Get stats failed");
        }
    }

    // Unlock this achievement
    private void UnlockAchievement(Achievement_t achievement)
    {
        // The entry is marked here and, while Steam is up, set and stored on Steam too, so the next
        // stats callback reads it back as achieved.
        achievement.m_bAchieved = true;
        if (m_initialisedOk)
        {
            SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
            StoreStats();
        }
    }

    // Achievement compatible method of unlocking an achievement so we can implement it from other scripts
    public void UnlockAchievement(Achievement achievementId)
    {

        // The loop scans all ten entries. A matching entry that is already achieved is skipped,
        // and an ID not in the table changes nothing.
        foreach (Achievement_t achievement in m_Achievements)
        {
            if (achievement.m_bAchieved)
            {
                continue;
            }

            if (achievementId == achievement.m_eAchievementID)
            {
                UnlockAchievement(achievement);
            }
        }
    }

    // Check some achievements supplied by the API
    private void EvaluateAchievements()
    {
    }

    void Update()
    {
    }

    private void FindLeaderboard()
    {
        Debug.Log("Finding leaderboard..");

        // The result of this lookup by name arrives in OnLeaderboardFound through
        // m_FindLeaderboard.
        string leaderBoardName = "High Scores";
        // We can also create leaderboards via the below function.
        SteamAPICall_t handle = SteamUserStats.FindLeaderboard(leaderBoardName);
        m_FindLeaderboard.Set(handle);
    }

    public void PostScore(int score)
    {
        if (m_initialisedOk)
        {
            Debug.Log("PostScore.." + score);
            // KeepBest keeps the player's best score by the board's sort order. The null and 0
            // arguments send no detail ints.
            SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(m_leaderboardHandle, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            m_ScoreUploaded.Set(handle);
        }
    }

    public void GetScores(bool fromUser)
    {
        if (!m_initialisedOk)
            return;

        Debug.Log("GetScores..");
        // The flag is remembered so OnScoreDownloaded can fall back to the global list when the
        // request around the user returns nothing.
        m_tryingFromUser = fromUser;
        SteamAPICall_t handle;

        if (!fromUser)
        {
            handle = SteamUserStats.DownloadLeaderboardEntries(m_leaderboardHandle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, 20);
        }
        else
        {
            // This range runs from five rows above the player to five below, so at most eleven
            // rows including the player.
            handle = SteamUserStats.DownloadLeaderboardEntries(m_leaderboardHandle, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -5, 5);
        }
        m_ScoreDownloaded.Set(handle);
    }

    private void OnScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        Debug.Log("OnScoreUploaded " + pCallback.m_bSuccess);
    }

    private void OnScoreDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
        // A zero count or an I/O failure means no data. If the failed request was the one around
        // the user, one global request follows. GetScores(false) clears the flag, so an empty
        // global result does not retry again.
        if (pCallback.m_cEntryCount == 0 || bIOFailure)
        {
            Debug.Log("Can't display lb scores.");

            if (m_tryingFromUser)
            {
                GetScores(false);
            }
        }
        else
        {
            LeaderboardEntry_t leaderboardEntry = new LeaderboardEntry_t();
            int i = 0;

            // Display the scores
            for (i = 0; i < pCallback.m_cEntryCount; i++)
            {
                // The buffer length of three matches the detail count passed to
                // GetDownloadedLeaderboardEntry.
                int[] pDetails = new int[3];
																
                SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out leaderboardEntry, pDetails, 3);

                string steamName = SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser);
                int score = leaderboardEntry.m_nScore;
                int rank = leaderboardEntry.m_nGlobalRank;

                // In the AddEntry call below, the last argument is true only for the row whose
                // user matches the ID stored in Start.
                Debug.Log("lb info: " + steamName + "   : " + score + "   : "  + rank);

                // Add values onto the corrent leaderboard
				LeaderboardManager.m_instance.AddEntry(rank, steamName, score, leaderboardEntry.m_steamIDUser == m_steamId);	// id for local
            }
        }
    }

    void OnLeaderboardFound(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // A zero found flag means no board has that name, and in that case the stored handle is
        // left unchanged.
        if (pCallback.m_bLeaderboardFound == 0 || bIOFailure)
        {
            Debug.Log("There was an error retrieving the leaderboard.");
        }
        else
        {
            Debug.Log("Found leaderboard");
            m_leaderboardHandle = pCallback.m_hSteamLeaderboard;
        }
    }

    void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // The callback may be for another game, so the CGameID is cast to its ulong value before
        // the comparison.
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                foreach (Achievement_t ach in m_Achievements)
                {
                    // The out argument writes straight into the entry's m_bAchieved, replacing any
                    // local unlock, and the enum member name serves as the API name.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        // The "name" and "desc" display attributes replace the names from the
                        // constructor.
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
						Debug.Log("found ach. " + ach.m_strName + ": achieved = " + ach.m_bAchieved);
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                // Load stats
                SteamUserStats.GetStat("Coins Collected", out m_coinsCollected);
                // These stat reads overwrite the counters that Start loaded from PlayerPrefs.
                SteamUserStats.GetStat("Enemies Destroyed", out m_enemiesShot);
                SteamUserStats.GetStat("Starfighters Lost", out m_timesDestroyed);
                SteamUserStats.GetStat("Lasers Fired", out m_lasersFired);
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //
    // Callback - we've stored the Stats and Achievements
    //
    void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // Results for other games are ignored.
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("StoreStats - success");
            }
            else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                Debug.Log("StoreStats - some failed to validate");
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // A made-up OK result for this game runs the read path again, reloading
                // achievements and stats from the client's copy after the server reverted values.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //
    // Callback - We've stored an achievement
    //
    void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A max progress of 0 means a full unlock, and a nonzero value is a progress notice,
            // logged for example as (3,10).
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
	
	// Called when SteamMusic state has changed 
	private void OnPlaybackStatusHasChanged(PlaybackStatusHasChanged_t pCallback)
	{
		Debug.Log("[" + PlaybackStatusHasChanged_t.k_iCallback + " - PlaybackStatusHasChanged]");
			
		// Is it playing
		if(SteamMusic.BIsEnabled() && SteamMusic.GetPlaybackStatus() == AudioPlayback_Status.k_EAudioPlaying) {
			Debug.Log("SteamMusic is playing");
			MusicManager.m_instance.Stop();
		} else {
			Debug.Log("SteamMusic is not playing");
			MusicManager.m_instance.Play();						
		}	

	}

	private void OnVolumeHasChanged(VolumeHasChanged_t pCallback)
	{
		// The new volume goes straight to MusicManager, and m_musicVolume catches up the next time
		// GetVolume runs.
		MusicManager.m_instance.ChangeVolumeTo(pCallback.m_flNewVolume);
	}
	
	public float GetVolume()
	{
		// The volume is read again on every call, so the cached field follows changes made outside
		// the game.
		m_musicVolume = SteamMusic.GetVolume();
		return m_musicVolume;
	}
	
	public void ChangeVolume(float vol)
	{
		m_musicVolume = vol;
		// Values are passed through unclamped.
		SteamMusic.SetVolume(m_musicVolume);
	}
	
	private void ChangeVolume(int direction)
	{
		// Each step is 0.1, clamped to the range 0 to 1. For example, 0.95 stepped up becomes 1.05
		// and is clamped to 1.0, and 0.05 stepped down becomes -0.05 and is clamped to 0.
		if(direction > 0)
		{
			if(m_musicVolume < 1.0f)
			m_musicVolume += 0.1f;
		
			if(m_musicVolume > 1.0f) 
				m_musicVolume = 1.0f;
		}
		else
		{
			if(m_musicVolume > 0.0f)
				m_musicVolume -= 0.1f;
		
			if(m_musicVolume < 0.0f) 
				m_musicVolume = 0.0f;		
		}
		
			// Both directions send the clamped value to the platform player.
			SteamMusic.SetVolume(m_musicVolume);
	}
}

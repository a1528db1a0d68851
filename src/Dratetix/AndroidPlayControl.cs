/*
 * Connects to Google Play Games services through the GooglePlayConnection and GooglePlayManager
 * singletons and reports results as game events. When already connected, initialize goes straight
 * to loading achievements, and a successful connection does the same. A successful load raises
 * AchievementsLoaded, after which getAchievementPercent reads progress from the manager's cached
 * achievements. Score uploads, unlocks and increments are sent only while connected and are
 * dropped otherwise. A finished connection attempt raises PlayServiceInitialized with its
 * success, connect while already connected with true, and a failed load with false.
 */
using UnityEngine;

namespace Dratetix {
	/**
	 * The Android implementation of IGameServiceControl.
	 **/
	public class AndroidPlayControl : SingletonBase<AndroidPlayControl>, IGameServiceControl
	{
		/** Flag for initialzation. **/
		private bool initialized;
		/** Flag for connectecting Google Play. **/
		private bool reachedPlayService;
		
		/** Flag for whether the game will automatically connect to play service at launch. **/
		private static string AUTO_CONNECT_KEY = "autoConnectPlayService";
		/// <summary>
		/// autoConnect starts true. disconnect clears it while connected and stores 0 under the
		/// key.
		/// </summary>
		private bool autoConnect = true;
		
		public void initialize(string service_id)
		{
			if (!initialized)
			{
				SA_Singleton<GooglePlayConnection>.instance.addEventListener(
					"player_connected", onPlayerConnected);
				SA_Singleton<GooglePlayConnection>.instance.addEventListener(
					"player_disconnected", onPlayerDisconnected);
				SA_Singleton<GooglePlayConnection>.instance.addEventListener(
					"connection_result_received", onConnectionResult);
				
				initialized = true;
			}
			
			// This check runs on every call, not only the first, so calling initialize after
			// connecting elsewhere still loads achievements.
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
			{
				onPlayerConnected();
			}
		}
		
		/**
		 * Adds a specific achievement.
		 * @param id The sevice id for the achievement.
		 **/
		public void addAchievement(string id)
		{
		}
		
		/**
		 * Connects to Google Player Service.
		 **/
		public void connect()
		{
			if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
			{
				// Connecting is asynchronous; the outcome arrives through the player_connected and
				// connection_result_received listeners.
				SA_Singleton<GooglePlayConnection>.instance.connect();
			}
			else
			{
				TitleControl.Events.trigger(EventName.PlayServiceInitialized, this, true);
			}
		}
		
		/**
		 * Disconnects from Google Play.
		 **/
		public void disconnect()
		{
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
			{
				SA_Singleton<GooglePlayConnection>.instance.disconnect();
				PlayerPrefs.SetInt(AUTO_CONNECT_KEY, 0);
				autoConnect = false;
			}
		}
		
		/**
		 * Shows the leaderboard from google play app.
		 **/
		public void showLeaderboard(string name)
		{
			// A null or empty name opens the list of all leaderboards; any other value opens that
			// single board.
			if (name == null || name.Length == 0)
			{
				SA_Singleton<GooglePlayManager>.instance.showLeaderBoardsUI();
			}
			else
			{
				SA_Singleton<GooglePlayManager>.instance.showLeaderBoard(name);
			}
		}
		
		/**
		 * Shows the achievement.
		 **/
		public void showAchievement()
		{
			SA_Singleton<GooglePlayManager>.instance.showAchievementsUI();
		}
		
		/**
		 * Loads all achievements from Google Play.
		 **/
		public void loadAchievements()
		{
			// The listener is added on each call and removed in onAchievementsLoaded, so each load
			// handles one result.
			SA_Singleton<GooglePlayManager>.instance.addEventListener("achievements_loaded",
				onAchievementsLoaded);
			SA_Singleton<GooglePlayManager>.instance.loadAchievements();
		}
		
		/**
		 * Retrives the pecentage progress of retrieving this achievement.
		 * @param id The id of this achievement in google play.
		 **/
		public float getAchievementPercent(string id)
		{
			if (SA_Singleton<GooglePlayManager>.instance.achievements.ContainsKey(id))
			{
				GPAchievement ach = SA_Singleton<GooglePlayManager>.instance.achievements[id];
				// Progress is in the range 0 to 1. Unlocked gives 1 and a locked standard
				// achievement gives 0. An incremental one gives its step ratio, so 3 of 10 steps
				// gives 0.3. An id not in the cache also gives 0.
				if (ach.state == GPAchievementState.STATE_UNLOCKED)
				{
					return 1f;
				}
				else if (ach.type == GPAchievementType.TYPE_STANDARD)
				{
					return 0f;
				}
				else
				{
					return ((float)ach.currentSteps) / ((float)ach.totalSteps);
				}
			}
			else
			{
				return 0f;
			}
		}

		/**
		 * Uploads a score to Google play.
		 * @param name The leaderboard name.
		 * @param score The actual score
		 **/
		public void uploadScore(string name, int score)
		{
			// When not connected, the score is dropped rather than queued.
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
			{
				SA_Singleton<GooglePlayManager>.instance.submitScore(name, score);
			}
		}
		
		/**
		 * Unlocks a particular achievement.
		 * @param name The achievement name.
		 **/
		public void unlock(string name)
		{
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
			{
				SA_Singleton<GooglePlayManager>.instance.reportAchievementById(name);
			}
		}
		
		/**
		 * Updates the progress of an achievement.
		 * @param name The name of the achievment.
		 * @param percent The progress
		 **/
		public void increment(string name, int percent)
		{
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
			{
				// The value is passed straight to incrementAchievementById as the increment
				// amount.
				SA_Singleton<GooglePlayManager>.instance.incrementAchievementById(name, percent);
			}
		}
		
		/** MonoBehavior Start(). **/
		private void Start()
		{
			GameObject.DontDestroyOnLoad(transform.gameObject);
		}
		
		/**
		 * Reads the config file for auto connecting.
		 **/
		private void readConnectionConfig()
		{
			if (PlayerPrefs.HasKey(AUTO_CONNECT_KEY))
			{
				// A stored 1 means on and any other value means off. A missing key is created as
				// 1, so auto-connect defaults to on.
				autoConnect = (PlayerPrefs.GetInt(AUTO_CONNECT_KEY) == 1);
			}
			else
			{
				autoConnect = true;
				PlayerPrefs.SetInt(AUTO_CONNECT_KEY, 1);
			}
		}
		
		/** Callback for connecting successfully to play service. **/
		private void onPlayerConnected()
		{
			loadAchievements();
		}
		
		/** Callback for losing connection to play service. **/
		private void onPlayerDisconnected()
		{
			// TitleControl.Events takes precedence; MainLogic.Events is used only when it is null.
			if (TitleControl.Events != null)
				TitleControl.Events.trigger(EventName.PlayServiceDisconnected, this, null);
			else if (MainLogic.Events != null)
				MainLogic.Events.trigger(EventName.PlayServiceDisconnected, this, null);
		}
		
		/**
		 * Callback for the result of connecting to the android play service.
		 * @param e The event holding the result received.
		 **/
		private void onConnectionResult(CEvent e)
		{
			GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
			TitleControl.Events.trigger(EventName.PlayServiceInitialized, this, result.isSuccess);
		}

		/**
		 * Callbakc for successfully loading achievements from Google Play.
		 **/
		private void onAchievementsLoaded(CEvent e)
		{
			// This flag is set before success is checked, so it records that a response arrived
			// even when the load failed.
			reachedPlayService = true;
			GooglePlayResult res = e.data as GooglePlayResult;
			SA_Singleton<GooglePlayManager>.instance.removeEventListener(
				"achievements_loaded", onAchievementsLoaded);
			if (res.isSuccess) {
				if (TitleControl.Events != null)
					TitleControl.Events.trigger(EventName.AchievementsLoaded, this, this);
				else if (MainLogic.Events != null)
					MainLogic.Events.trigger(EventName.AchievementsLoaded, this, this);
			} else {
				// On failure only TitleControl.Events is used, with no fallback to
				// MainLogic.Events, and only while the title is loaded.
				if (TitleControl.Events != null)
					TitleControl.Events.trigger(EventName.PlayServiceInitialized, this, false);
			}
		}
	}
}

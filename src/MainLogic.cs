using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Dratetix;

/// <summary>
/// The main application logic performing initialization and high-level update.
/// </summary>
public class MainLogic : MonoBehaviour
{
	#region Enums
	
	private const int FRUIT_TYPE_APPLE = 0;
	private const int FRUIT_TYPE_BANANA = 1;
	private const int FRUIT_TYPE_KIWI = 2;
	private const int FRUIT_TYPE_ORANGE = 3;
	private const int FRUIT_TYPE_PAPAYA = 4;
	private const int FRUIT_TYPE_PINEAPPLE = 5;
	private const int FRUIT_TYPE_WATERMELON = 6;
	
	#endregion
	
	#region Constants static fields

	protected static readonly float FRUIT_SCORE		= 15.0f;
	protected static readonly float BOX_SCORE		= 10.0f;
    protected static readonly float EXTRA_SCORE     = 15.0f;
	protected static readonly float ROTATE_SCORE	= 1.0f;
	
	#endregion
	
	#region Constants
	
	public string highscoreFormat = "I get {0} points in Kitty in the Box!";
	private bool adsEnabled = true;
	private bool hasSound = true;
	public bool inIntro = true;
	
	#endregion
	
	#region Component prefabs
	
	/// <summary>
	/// The cake prefab.
	/// </summary>
	public GameObject cakePrefab;
	
	/// <summary>
	/// The box prefab.
	/// </summary>
	public GameObject boxPrefab;
	
	/// <summary>
	/// The fruit prefab.
	/// </summary>
	public GameObject fruitPrefab;
	
	/// <summary>
	/// The course prefab.
	/// </summary>
	public GameObject coursePrefab;
	
	/// <summary>
	/// The text prompt prefab
	/// </summary>
	public GameObject promptPrefab;
	
	/// <summary>
	/// The score prompt prefab
	/// </summary>
	public GameObject scorePrefab;
	
	// Combo SFX, size should be large (i.e. 10)
	public AudioSource[] comboSfx;
	
	/// <summary>
	/// The game over sfx.
	/// </summary>
	public AudioSource gameOverSfx;

	#endregion
	
	#region Component instances
	
	/// <summary>
	/// The cake cache transform.
	/// </summary>
	public Transform cakeCacheTr;
	
	/// <summary>
	/// The fruit cache transform.
	/// </summary>
	public Transform fruitCacheTr;
	
	/// <summary>
	/// The course cache transform.
	/// </summary>
	public Transform courseCacheTr;

    // Game objects that control the background
    public GameObject cloudGroup;

    public GameObject recordBtn;

    // Background controller
    public SceneBGUpdate bgGroup;

    // Playback controller
    public Dratetix.PlaybackControl playbackControl;

    // Tutorial controller
    public TutorialPlayer tutorControl;
	
	#endregion
	
	#region Original data
	
	// A position where the caches are put
	public Vector3 inactiveSink;
	
	/// <summary>
	/// Game configuration
	/// </summary>
	public GameConfig config;
	
	/// <summary>
	/// Game statistics
	/// </summary>
	public GameStat gameStat;
	
	/// <summary>
	/// Session statistics (since started)
	/// </summary>
	public SessionStat sessionStat;
	
	/// <summary>
	/// Round/course statistics (since spwaned)
	/// </summary>
	public RoundStat roundStat;
	
	// Cameras
	public CameraControl mainCamera;
    public FireworkControl fireworks;
	
	// Caches
	private Dratetix.SimpleCache cakeCache;
	private Dratetix.SimpleCache fruitCache;
	private Dratetix.SimpleCache courseCache;
	private Dratetix.SimpleCache promptCache;
	private Dratetix.SimpleCache scoreCache;
	
	// Kitty types, including difficulty-enabled flag
	private List<KittyDesc> kittyTypes;
	private List<BoxDesc> boxTypes;
	
	// Course queue
	private Queue<Course> courseQueue;
	
	// Latest allocated course
	private Course latestCourse;
	
	// Singleton game logic instance
	private static MainLogic instance = null;
	
	// The Kitty :3
	private NeoKitty kitty;
	
	// Flags
	private bool initialized = false;
	private bool droppedKitty = false;
	private bool shouldShowAds = false;
	private bool firstJumpBox = false;
    private bool showSlideTutorial = true;
    private bool showJumpTutorial = true;
	
	// Text prompt and private stringbuilder
	private CatUnlockPrompt catUnlockPrompt;
	private StringBuilder stringBuilder;
	
	// Event and command managers
	private Dratetix.EventManager		eventMngr;
	private Dratetix.CommandManager	cmdMngr;
	private Dratetix.AchievementStore	achievements;
	
	// Platform control
	private Dratetix.IAdsControl			adsControl;
	private Dratetix.IGameServiceControl	serviceControl;
	private Dratetix.ISocialControl		socialControl;
    private EveryplayControl recordControl;
	
	// Maths...
	private int[] boxLandIdxShuffle;
	private int boxLandSfxIdx;
	
	// Starting wait
	private bool startWaiting = false;
	private float startWaitTimer = 0.2f;
	private float startWaitTicks = 0.0f;
	
	/// <summary>
	/// Game State
	/// </summary>
	public GameState state;
	
	#endregion
	
	#region Dynamically changing data
	
	/// <summary>
	/// The mid phase flag.
	/// </summary>
	private bool inMidPhase = false;
	private bool inLatePhase = false;
	private bool inRetry = false;
	public bool toLevelUp = false;

	public int boxIntroIndex = 0;
	private int retryCourseCount = 0;
	private float oldTimeScale;
	private float envUpdateStep;
    private int introCourseCount = 2;
	
	// Combo level and the score factor derived from it
	private float scoreFactor = 1.0f;
	private int comboLevel = 1;
	
	// A score for fail timing for ads
	private int failCount = 0;
	
	#endregion
	
	#region Unique ID generation
	
	// Private variables
	private static int boxId = 0;
	private static int fruitId = 0;
	private static int courseId = 0;
	
	#endregion
	
	#region Properties

	/// <value>
	/// The gravity.
	/// </value>
	public float Gravity
	{
		get { return config.gravity; }
	}
	
	/// <value>
	/// Whether the game is in GameState::PAUSED
	/// </value>
	public bool GamePaused
	{
		get { return state == GameState.Paused; }
	}
	
	/// <value>
	/// Whether the game is paused for the tutorial
	/// </value>
	public bool GamePausedForTutorial
	{
		get { return state == GameState.PausedForTutorial; }
	}
	
	/// <value>
	/// Whether the game is in GameState::RUNNING or GameState::GAMEOVER
	/// </value>
	public bool GameRunning
	{
		get { return state == GameState.Running || state == GameState.GameOver; }
	}
	
	/// <value>
	/// Whether the game is in GameState::INACTIVE
	/// </value>
	public bool NotStarted
	{
		get { return state == GameState.Inactive; }
	}
	
	/// <value>
	/// Whether the game is in GameState::GAMEOVER
	/// </value>
	public bool GameOver
	{
		get { return state == GameState.GameOver; }
	}
	
	/// <value>
	/// Whether Kitty is ready to be controlled
	/// </value>
	public bool CanControlKitty
	{
		get { return kitty.IsReady; }
	}
	
	/// <value>
	/// The next course in the queue
	/// </value>
	public Course NextCourse
	{
		get { return courseQueue.Count > 0 ? courseQueue.Peek() : null; }
	}
	
	/// <value>
	/// The latest course
	/// </value>
	public Course LatestCourse
	{
		get { return latestCourse; }
	}
	
	/// <value>
	/// The Kitty
	/// </value>
	public NeoKitty Kitty
	{
		get { return kitty; }
	}

	public bool InIntro
	{
		get { return inIntro; }
	}
	
	/// <value>
	/// Whether the game is in mid phase (faster) 
	/// </value>
	public bool InMidPhase
	{
		get { return inMidPhase; }
	}
	
	/// <value>
	/// Whether the game is in late phase (even faster)
	/// </value>
	public bool InLatePhase
	{
		get { return inLatePhase; }
	}
	
	/// <value>
	/// Whether the game is in retry mode
	/// </value>
	public bool InRetry
	{
		get { return inRetry; }
	}

    public bool ShowingTutorial
    {
        get { return showSlideTutorial || showJumpTutorial; }
    }
	
	/// <value>
	/// Whether ads should be shown
	/// </value>
	public bool ShouldShowAds
	{
		get { return shouldShowAds; }
	}
	
	/// <value>
	/// Whether ads is loaded
	/// </value>
	public bool CanShowAds
	{
		get { return adsControl.AdsLoaded; }
	}
	
	/// <summary>
	/// Gets the next box identifier.
	/// </summary>
	/// <value>
	/// The next box identifier.
	/// </value>
	public static int NextBoxId
	{
		get { return boxId += 1; }
	}
	
	/// <summary>
	/// Gets the next fruit identifier.
	/// </summary>
	/// <value>
	/// The next fruit identifier.
	/// </value>
	public static int NextFruitId
	{
		get { return fruitId += 1; }
	}
	
	/// <summary>
	/// Gets the next course identifier.
	/// </summary>
	/// <value>
	/// The next course identifier.
	/// </value>
	public static int NextCourseId
	{
		get { return courseId += 1; }
	}
	
	#endregion
	
	#region Class methods

	public static EventManager Events
	{
		get { return instance == null ? null : instance.eventMngr; }
	}

	public static AchievementStore Achievements
	{
		get { return instance.achievements; }
	}
	
	/// <summary>
	/// Trigger a command with its associated arguments.
	/// </summary>
	/// <param name='command'>
	/// Command.
	/// </param>
	/// <param name='arguments'>
	/// Arguments.
	/// </param>
	public void execute(Command command, object arguments = null)
	{
		cmdMngr.execute(command, arguments);
	}

    /// <summary>
    /// Probability that the next box is a winged box
    /// </summary>
    /// <returns>probability of appearance</returns>
    public float getWingedProb()
    {
        return config.wingedBoxProbBase;
    }
	
	// Get a jump interval
	public float getJumpInterval()
	{
		return config.jumpIntervalBaseInit + Random.value * config.jumpIntervalRangeInit;
	}
	
	// Get Kitty skin
	public Texture getKittySkin(int idx)
	{
		return config.kittyTextures[idx];
	}
	
	// Get cake skin
	public Texture getCakeSkin(int idx)
	{
		return config.cakeTextures[idx];
	}
	
	// Get fruit skin
	public Texture getFruitSkin(int idx)
	{
		return config.fruitTextures[idx];
	}
	
	// Get box skin
	public Texture getBoxSkin(int idx)
	{
		return config.boxTextures[idx];
	}
	
	// Get box landing sound
	public AudioSource getBoxLandSfx()
	{
		return config.boxLandSfx[boxLandIdxShuffle[boxLandSfxIdx++ % boxLandIdxShuffle.Length]];
	}
	
	// Get which anchor should provide
	// the pawing IK hint
	public int getPawAnchorIndex()
	{
		float cameraDelta = mainCamera.Angle;
		switch (courseQueue.Peek().DirectionIdx)
		{
		case 0:
		case 2:
			return cameraDelta > 250.0f? 0 : 1;
		case 1:
			return cameraDelta > 250.0f? 1 : 0;
		default:
			return 0;
		}
	}
	
	// Get float text sprite
	public Sprite getFloatText(int type)
	{
		return config.floatTextSprites[type];
	}

	/// <summary>
	/// Pick a length for course.
	/// </summary>
	/// <returns>
	/// The length.
	/// </returns>
	public int pickLength()
	{
		if (inIntro || showSlideTutorial || showJumpTutorial)
		{
			return config.minCourseLength + 2;
		}
		else if (inMidPhase)
		{
			return Mathf.FloorToInt(
				Random.Range(config.minCourseLength + 1, config.maxCourseLength - 1.5f)
			);
		}
		else
		{
			return Mathf.FloorToInt(
				Random.Range(config.minCourseLength, config.maxCourseLength + 0.5f)
			);
		}
	}
	
	/// <summary>
	/// Decide which type is the box.
	/// </summary>
	/// <returns>
	/// The box type.
	/// </returns>
	public BoxDesc decideBoxType()
	{
		int retIdx = 0;
		if (inIntro)
		{
			// If in intro
			retIdx = boxIntroIndex;
			
			if (showSlideTutorial && retIdx >= 2)
				return boxTypes[0];
			
			introCourseCount--;
			if (introCourseCount <= 0)
				toLevelUp = true;
		}
		else
		{
            if (showSlideTutorial)
            {
                retIdx = 0;
            }
            else if (showJumpTutorial)
            {
                retIdx = 2;
            }
			else if (sessionStat.score < 300.0f)
			{
				// If score < 300, at the beginning,
				// use normal jump and slide box only
				retIdx = (int)(Random.value * 100.0f) % (boxTypes.Count - 1);
			}
			else
			{
				// Otherwise if not in intro
				retIdx = (int)(Random.value * 100.0f) % boxTypes.Count;
			}
		}

		// Store box type to retry
		PlayerPrefs.SetInt("retryBoxIdx", retIdx);
		return boxTypes[retIdx];
	}
	
	/// <summary>
	/// Check whether it is the first time
	/// kitty enters a jump type box.
	/// </summary>
	public void checkFirstJumpBox()
	{
		if (!firstJumpBox)
		{
			firstJumpBox = true;
			eventMngr.trigger(Dratetix.EventName.FirstJumpBox, kitty, this);
		}
	}
	
	// Direction vect
	static readonly Vector3[] directions = { 
		new Vector3(-1, 0, 0),
		new Vector3( 0, 0, 1),
		new Vector3( 1, 0, 0)
	};
	
	/// <summary>
	/// Gets a vector containing the direction corresponding 
	/// to the specified integer value.
	/// </summary>
	/// <returns>
	/// A vector representing a direction.
	/// </returns>
	/// <param name='idx'>
	/// An integer value specifying the look up index
	/// </param>
	public static Vector3 getDirection(int idx)
	{
		return directions[idx];
	}

	/// <summary>
	/// Compute new score.
	/// </summary>
	/// <param name="hitBox">Whether a box was hit.</param>
	/// <param name="hitFruit">Whether a fruit was hit.</param>
	public static float computeScore(bool hitBox, bool hitFruit)
	{
		if (hitFruit)
			return FRUIT_SCORE;
		else if (hitBox)
			return BOX_SCORE;
		return 0.0f;
	}
	
	// Get extra score
	public static float getExtraScore()
	{
		return EXTRA_SCORE;
	}
	
	#region Singleton access
	
	/// <summary>
	/// Gets the current instance.
	/// 
	/// Create if not found
	/// </summary>
	/// <returns>
	/// The current main logic instance.
	/// </returns>
	public static MainLogic getInstance()
	{
		if (instance == null) 
		{
			GameObject go = GameObject.Find( GAMEOBJECT_NAME );
			
			if (go == null) 
			{
				go = new GameObject( GAMEOBJECT_NAME );
				go.AddComponent<MainLogic>();
			}
		
			instance = go.GetComponent<MainLogic>();
			if (!instance.initialized) { instance.initialize(); }
		}
		
		return instance;
	}
	
	#endregion
	
	#endregion
	
	#region Class startpoint
	
	static string GAMEOBJECT_NAME = "MainLogic";
	static string KITTY_OBJ_NAME = "Kitty";
	static string AD_UNIT_ID = "YOUR_AD_UNIT_ID";
	static string SERVICE_ID = "";
	
	// Leaderboard for game score
	static string LEADERBOARD_EASY = "leaderboard_kitty_in_the_box";
	
	void Awake()
	{
		if (!initialized)
		{
			instance = this;
			initialize();
		}
        AudioListener.volume = 0.0f;
	}
	
	void Start()
	{
		// Start Game
		cmdStartGame(null);

		if (PlayerPrefs.HasKey("hasSound"))
			cmdToggleSound(PlayerPrefs.GetInt("hasSound") == 1);
		else
			cmdToggleSound(true);

        // Start playing
        playbackControl.play();
	}

	void Update()
	{
		// Wait for a bit then cmdStart
		if (startWaiting)
		{
			startWaitTicks += Time.deltaTime;
			if (startWaitTicks >= startWaitTimer)
			{
				startWaiting = false;
				cmdStartGame(null);
			}
		}
	}
	
	#region Private methods
	
	void initialize()
	{
		// Setup managers
		eventMngr = new EventManager();
		registerEvents();
		cmdMngr = new CommandManager();
		registerCommands();
		
		// Setup achievements
		achievements = PersistentSingleton<AchievementStore>.Instance;
		achievements.initialize(config.achievementDescXml);
		achievements.registerEvents();
		
		// Setup game service
		initGameServiceController();
		
		// Setup social network control
		initSocialController();

		// Setup ads
		readAdsEnabledState();
		initAdsController();
		if (adsEnabled) adsControl.loadAds();

        // Get Everyplay
        recordControl = PersistentSingleton<EveryplayControl>.Instance;
        recordControl.initialize();

        // Update record button
        recordBtn.SetActive(recordControl.CanRecord);
		
		// Read kitty configurations
		readKittyDescription();
		readLocalKittyDesc();
		
		// Read box configurations
		readBoxDescription();
		
		// Locate the Kitty
		kitty = GameObject.Find(KITTY_OBJ_NAME).GetComponent<NeoKitty>();
		
		// Create caches
		cakeCache = new Dratetix.SimpleCache(new Dratetix.SimpleCache.Allocator(cakeAllocator), config.cakeCacheStep);
		fruitCache = new Dratetix.SimpleCache(new Dratetix.SimpleCache.Allocator(fruitAllocator), config.fruitCacheStep);
		courseCache = new Dratetix.SimpleCache(new Dratetix.SimpleCache.Allocator(courseAllocator), config.courseCacheStep);
		promptCache = new Dratetix.SimpleCache(new Dratetix.SimpleCache.Allocator(promptAllocator), config.promptCacheStep);
		scoreCache = new Dratetix.SimpleCache(new Dratetix.SimpleCache.Allocator(scoreAllocator), config.scoreCacheStep);
		
		// Initialize caches
		cakeCache.initialize(config.cakeCacheBase);
		fruitCache.initialize(config.fruitCacheBase);
		courseCache.initialize(config.courseCacheBase);
		promptCache.initialize(config.promptCacheBase);
		scoreCache.initialize(config.scoreCacheBase);
		
		// Pre-allocate course queue
		courseQueue = new Queue<Course>();

		// Setup data
		gameStat = new GameStat();
		gameStat.readLocal();
		sessionStat = new SessionStat();
		sessionStat.reset();
		roundStat = new RoundStat();
		roundStat.reset();
		
		// Pre-allocate a cat unlock prompt
		catUnlockPrompt = PersistentSingleton<CatUnlockPrompt>.Instance;
		catUnlockPrompt.images = config.catUnlockImages;
		catUnlockPrompt.labelImg = config.catUnlockLabel;
		catUnlockPrompt.initialize();
		catUnlockPrompt.setEventHandlers();
		
		// Set environment control
		envUpdateStep = config.baseEnvUpdateStep;
		
		// Initialize playback
		playbackControl.initialize(config.playbackDescXml);

		// Read Tutorial flags
		TutorialFlags.Start();

        // Preallocate string builder
		stringBuilder = new StringBuilder();
		
		// Retrieve fail count
		failCount = PlayerPrefs.GetInt("failCount");
		
		// Shuffle box landing sounds and indexes
		boxLandIdxShuffle = new int[config.boxLandSfx.Length];
		for (int i = 0; i < boxLandIdxShuffle.Length; i++)
			boxLandIdxShuffle[i] = i;
		for (int i = 0; i < boxLandIdxShuffle.Length; i++)
		{
			int j = (int)(Random.value*100.0f) % boxLandIdxShuffle.Length;
			int k = (int)(Random.value*100.0f) % boxLandIdxShuffle.Length;
			int temp = boxLandIdxShuffle[j];
			boxLandIdxShuffle[j] = boxLandIdxShuffle[k];
			boxLandIdxShuffle[k] = temp;
		}
		
		// Set initial state
		state = GameState.Inactive;
		
		// Initialization end
		initialized = true;
	}
	
	void reset()
	{
		droppedKitty = false;
		shouldShowAds = false;
		firstJumpBox = false;
		toLevelUp = false;
		inIntro = true;
		boxIntroIndex = 0;
        introCourseCount = (int)(Random.value * 100.0f) % 2 == 0 ? 2 : 3;
		
		// Reset dependent objects
		kitty.reset();
        tutorControl.reset();
		
		// Reset data
		sessionStat.reset();
		roundStat.reset();
		achievements.reset();
		achievements.readLocal();
		latestCourse = null;
		
		// Cache and reset pre-allocated stuff
		courseQueue.Clear();
		courseCache.reset();
		fruitCache.reset();
		cakeCache.reset();
		promptCache.reset();
		scoreCache.reset();
		
		// Reset camera
		mainCamera.reset();

        // Reset game world
        bgGroup.reset();
        cloudGroup.BroadcastMessage("reset");
		
		// Reset IDs
		boxId = fruitId = courseId = 0;
		
		// Reset caches
		comboLevel = 1;
		scoreFactor = 1.0f;
		envUpdateStep =  config.baseEnvUpdateStep;
		
		// Reset cat unlocked prompt
		catUnlockPrompt.reset();
		
		// Reset audio
		gameOverSfx.Stop();
		
		// Reset background modifier
		playbackControl.reset();
		playbackControl.play();
		
		// Call garbage collector
		System.GC.Collect();
		
		// Reset to stopped state
		state = GameState.Inactive;
	}

	void readKittyDescription()
	{
		TextAsset textAsset = (TextAsset)Resources.Load(config.kittyDescXml, typeof(TextAsset));
		XNode node = XmlParser.parse(textAsset.text, "kitties");
		
		kittyTypes = new List<KittyDesc>();
		foreach (XNode child in node.children)
		{
			kittyTypes.Add(new KittyDesc(child));
		}
		
		// Unload
		Resources.UnloadAsset(textAsset);
	}
	
	/// <summary>
	/// Read and set cat unlocked status
	/// </summary>
	void readLocalKittyDesc()
	{
		StringBuilder builder = new StringBuilder();
		string key = string.Empty;
		foreach (KittyDesc kitty in kittyTypes)
		{
			builder.Length = 0;
			builder.Append(kitty.name);
			builder.Append("_enabled");
			key = builder.ToString();
			if (PlayerPrefs.HasKey(key))
			{
				int value = PlayerPrefs.GetInt(key);
				kitty.locked = value != 1;     // 1 -> false, 0 -> true, -1 -> true
				
				// Unmask if unlocked already
				if (!kitty.locked)
					kitty.masked = false;
			}
		}
	}
	
	// Store cat desc to local storage
	void writeLocalKittyDesc(KittyDesc desc)
	{
		// Build key		
		string key = desc.name + "_enabled";
		PlayerPrefs.SetInt(key, desc.locked? 0 : 1);               // 1 -> false, 0 -> true, -1 -> true
	}
	
	// Read box description
	void readBoxDescription()
	{
		TextAsset textAsset = (TextAsset)Resources.Load(config.boxDescXml, typeof(TextAsset));
		XNode node = XmlParser.parse(textAsset.text, "boxes");
		
		boxTypes = new List<BoxDesc>();
		foreach (XNode child in node.children)
		{
			boxTypes.Add(new BoxDesc(child));
		}
	}

	// Read ads enabled status
	void readAdsEnabledState()
	{
		if (PlayerPrefs.HasKey("hasAds"))
		{
			int value = PlayerPrefs.GetInt("hasAds");
			adsEnabled = value == 1;
		}
		else
		{
			adsEnabled = true;
			PlayerPrefs.SetInt("hasAds", 1);
		}
	}
	
	void registerCommands()
	{
		cmdMngr.register(Command.StartGame, cmdStartGame);
		cmdMngr.register(Command.GameOver, cmdGameOver);
		cmdMngr.register(Command.RestartGame, cmdRestart);
		cmdMngr.register(Command.PauseGame, cmdPause);
        cmdMngr.register(Command.PauseForTutorial, cmdPauseForTutorial);
		cmdMngr.register(Command.ResumeGame, cmdResume);
		cmdMngr.register(Command.BackToTitle, cmdBackToTitle);
		cmdMngr.register(Command.ToggleSound, cmdToggleSound);
		
		// Register Kitty commands
		cmdMngr.register(Command.AppendCourse, appendCourse);
		cmdMngr.register(Command.MoveCameraForCourse, moveCamera);
		cmdMngr.register(Command.DropKitty, dropKitty);
		cmdMngr.register(Command.BeginKittyCharge, beginKittyCharge);
		cmdMngr.register(Command.BeginKittyRun, beginKittyRun);
        cmdMngr.register(Command.BeginKittySlide, beginKittySlide);
		
		// Register jump command and unlock command
		cmdMngr.register(Command.KittyJump, kittyJump);
		cmdMngr.register(Command.UnlockKitty, unlockKitty);
		
		// Ads related commands
		cmdMngr.register(Command.ShowAds, showAds);
		
		// Game service and achievement related
		cmdMngr.register(Command.ShowLeaderboard, showLeaderboard);
		cmdMngr.register(Command.ShowAchievement, showAchievement);
		cmdMngr.register(Command.UpdateAchievementProgress, updateAchievementProgress);
		cmdMngr.register(Command.ClaimAchievementReward, claimAchievementReward);
		cmdMngr.register(Command.ShareHighscore, shareHighscore);
        cmdMngr.register(Command.ShareVideo, shareVideo);
        cmdMngr.register(Command.PlayVideo, playVideo);
        cmdMngr.register(Command.ToggleRecording, toggleRecording);
	}
	
	void registerEvents()
	{
		eventMngr.register(EventName.ResetEnd, handleResetEnd);
		eventMngr.register(EventName.GainScore, gainScore);
		eventMngr.register(EventName.GainCombo, gainCombo);
		eventMngr.register(EventName.LoseCombo, loseCombo);
		eventMngr.register(EventName.CourseReady, onCourseReady);		
		eventMngr.register(EventName.CourseAssembled, onCourseAssembled);
		eventMngr.register(EventName.CakeFallen, onCakeFallen);		
		eventMngr.register(EventName.CourseFallen, onCourseFallen);
		eventMngr.register(EventName.KittyEatFruit, onKittyEatFruit);
		eventMngr.register(EventName.FruitReadyToRemove, onFruitReadyToRemove);
		eventMngr.register(EventName.KittySlideIntoBox, onKittyEnterBox);
		eventMngr.register(EventName.KittySlideThroughBox, onKittyLeaveBox);
		eventMngr.register(EventName.KittyHitBoxBegin, onKittyHitBoxBegin);
		eventMngr.register(EventName.KittyHitBoxEnd, onKittyHitBoxEnd);
		eventMngr.register(EventName.KittyFallen, onKittyFallen);
		eventMngr.register(EventName.KittyMissBox, onKittyMissBox);
		eventMngr.register(EventName.KittyPreTransitionBegin, onPreTransitBegin);
		eventMngr.register(EventName.KittyPreTransitionEnd, onPreTransitEnd);
		eventMngr.register(EventName.KittyTransitionBegin, onKittyTransition);
		eventMngr.register(EventName.KittyTransitionEnd, onKittyDoneCourse);
		eventMngr.register(EventName.KittyFallIntoBox, onKittyEnterBox);
		eventMngr.register(EventName.BoxCrashKittyBegin, onCrashBegin);
		eventMngr.register(EventName.BoxCrashKittyEnd, onCrashKitty);
		eventMngr.register(EventName.PreShowAds, onPreShowAds);
		eventMngr.register(EventName.RecorderReady, onRecorderReady);
		eventMngr.register(EventName.AchievementUnlocked, onAchievementUnlocked);
		eventMngr.register(EventName.RemoteAchievementUnlocked, onRemoteAchievementUnlocked);
		eventMngr.register(EventName.AchievementsLoaded, onAchievementsLoaded);
		eventMngr.register(EventName.FloatTextExpired, removeExpiredText);
		eventMngr.register(EventName.FloatScoreExpired, removeExpiredScore);
		eventMngr.register(EventName.KittyRotateFwdAngles, accumulateFwdRotation);
		eventMngr.register(EventName.KittyRotateBakAngles, accumulateBakRotation);
        eventMngr.register(EventName.SlideTutorShown, onSlideTutorShown);
        eventMngr.register(EventName.JumpTutorShown, onJumpTutorShown);
	}
	
	/// <summary>
	/// Gets the target description for the camera
	/// </summary>
	/// <returns>
	/// The target desc.
	/// </returns>
	/// <param name='course'>
	/// Course.
	/// </param>
	private CameraDesc getTargetDesc(Course course, bool isInit)
	{
		CameraDesc desc;
		
		desc = new CameraDesc();
		
		desc.pan = course.Origin + course.Length * config.cakeWidth * 0.5f * course.Direction;
		desc.pan.y = 0.0f;
		
		switch (course.DirectionIdx)
		{
		case 0: //DIR_HORIZ - Bottom
			desc.angle = 225.0f;
			break;
		case 1: //DIR_VERT - Right
			desc.angle = isInit? 225.0f : mainCamera.Angle;
			break;
		case 2: //DIR_HORIZ - Top
			desc.angle = 315.0f;
			break;
		}

		desc.zoom = -10.0f - course.Length * 1.5f;
		return desc;
	}
	
	void readLocalHighscore()
	{
		sessionStat.highscore = PlayerPrefs.GetFloat("Highscore");
	}

	void updateLocalHighscore()
	{
		// Compare with local highscore, write to PlayerPrefs
		if (sessionStat.score > sessionStat.highscore)
		{
			sessionStat.highscore = sessionStat.score;
			sessionStat.isNewHighscore = true;
			PlayerPrefs.SetFloat("Highscore", sessionStat.highscore);
		}
	}

	void levelUp()
	{
		boxIntroIndex += 1;
		if (boxIntroIndex >= boxTypes.Count)
		{
			inIntro = false;
			inMidPhase = true;
			TutorialFlags.setFieldF(TutorialFlags.TUT_SHOW_INTRO);
			eventMngr.trigger(EventName.IntroCompleted, this, null);
		}
		else
		{
			eventMngr.trigger(EventName.IntroLevelUp, this, boxIntroIndex);
		}
		PlayerPrefs.SetInt("boxIntroIndex", boxIntroIndex);
        introCourseCount = (int)(Random.value * 100.0f) % 2 == 0 ? 2 : 3;
	}
	
	void initAdsController()
	{
		adsControl = Dratetix.SingletonBase<AndroidAdsControl>.Instance;
	}
	
	void initGameServiceController()
	{
		serviceControl = Dratetix.SingletonBase<AndroidPlayControl>.Instance;
	}

	void initSocialController()
	{
		socialControl = Dratetix.PersistentSingleton<AndroidSocialControl>.Instance;
		socialControl.initialize();
	}
	
	// Cake allocator
	Dratetix.ICachable cakeAllocator()
	{
		GameObject go = (GameObject)Object.Instantiate(cakePrefab, inactiveSink, Quaternion.identity);
		go.transform.parent = cakeCacheTr; //get/set!
		
		return go.GetComponent<Cake>();
	}
	
	// Box allocator
	Dratetix.ICachable boxAllocator()
	{
		GameObject go = (GameObject)Object.Instantiate(boxPrefab, inactiveSink, Quaternion.identity);

		return go.GetComponent<SuperBox>();
	}
	
	// allocate new super box
	SuperBox newSuperBox(Vector3 dropPos)
	{
		GameObject go = (GameObject)Object.Instantiate(boxPrefab, dropPos, Quaternion.identity);
		return go.GetComponent<SuperBox>();
	}
	
	// Fruit allocator
	Dratetix.ICachable fruitAllocator()
	{
		GameObject go = (GameObject)Object.Instantiate(fruitPrefab, inactiveSink, Quaternion.identity);
		go.transform.parent = fruitCacheTr; //get/set!
		
		return go.GetComponent<Fruit>();
	}
	
	// Course allocator
	Dratetix.ICachable courseAllocator()
	{
		GameObject go = (GameObject)Object.Instantiate(coursePrefab, inactiveSink, Quaternion.identity);
		go.transform.parent = courseCacheTr; //get/set!
		
		return go.GetComponent<Course>();
	}
	
	// Text prompt allocator
	Dratetix.ICachable promptAllocator()
	{
		GameObject go = (GameObject)Object.Instantiate(promptPrefab, Vector3.forward * 3, Quaternion.identity);
		return go.GetComponent<FloatScore>();
	}
	
	// Float score allocator
	Dratetix.ICachable scoreAllocator()
	{
		GameObject go = (GameObject)Object.Instantiate(scorePrefab, Vector3.forward * 3, Quaternion.identity);
		return go.GetComponent<FloatScore>();
	}
	
	#endregion
	
	#region Command handler
	
	void cmdStartGame( object args )
	{
		state = GameState.Running;

		// Read highscore for current session
		readLocalHighscore();

		// Select Kitty and skin
		int kittyId = PlayerPrefs.GetInt("selectedKitty");
		kitty.setDesc(kittyTypes[kittyId]);
		achievements.update(Dratetix.PropertyName.KittyId, kittyId);

		// Level up flags
		inIntro = TutorialFlags.getField(TutorialFlags.TUT_SHOW_INTRO);
		inRetry = TutorialFlags.getField(TutorialFlags.TUT_RETRY_LAST);
        showSlideTutorial = TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE);
        showJumpTutorial = TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP);
        if (showSlideTutorial || showJumpTutorial)
        {
            inRetry = false;
        }
		inMidPhase = !inIntro;
		inLatePhase = false;
		
		if (PlayerPrefs.HasKey("boxIntroIndex"))
			boxIntroIndex = PlayerPrefs.GetInt("boxIntroIndex");
		else
		{
			boxIntroIndex = 0;
			PlayerPrefs.SetInt("boxIntroIndex", 0);
		}
        introCourseCount = (int)(Random.value * 100.0f) % 2 == 0 ? 2 : 3;

		// Retry
		retryCourseCount = PlayerPrefs.GetInt("retryCourseCount");
		
		// Prepare courses
		appendCourse(null);
		initCamera(latestCourse);
		latestCourse.activate();
		
		// Start recording
		recordControl.beginRecording();

		// Notify them
		eventMngr.trigger(EventName.GameStarted, this, this);
	}

	private void cmdGameOver( object args )
	{
		// Update score
		eventMngr.trigger(Dratetix.EventName.UpdateScore, true, 0.0f);
		
		// Set state to StateStopped
		state = GameState.GameOver;
		
		// Stop background music
		playbackControl.stop();
		
		// Play game over sfx
		gameOverSfx.Play();
		
		// Compare with local highscore, write to PlayerPrefs
		updateLocalHighscore();
		
		achievements.writeLocal();
		
		if (sessionStat.isNewHighscore)
		{
			serviceControl.uploadScore(LEADERBOARD_EASY, (int)sessionStat.highscore);
		}
		
		// Note player's death
		failCount++;
		PlayerPrefs.SetInt("failCount", failCount);
		
		if (adsEnabled && failCount % config.failsPerAds == 0)
		{
			shouldShowAds = true;
		}
		
		// TUT_RETRY_LAST, replay the last box type
		// for [minCourseLength - 1] courses
		if (!inIntro)
		{
			TutorialFlags.setFieldT(TutorialFlags.TUT_RETRY_LAST);
			retryCourseCount = 2;
			PlayerPrefs.SetInt("retryCourseCount", retryCourseCount);
		}
		
		// Fire event after game over
		eventMngr.trigger(EventName.GameOver, this, this);
        recordControl.setMeta("score", sessionStat.score);
	}

	private void cmdRestart( object args )
	{
        // Turn off record
        recordControl.stopRecording();
		// Jump back to reset state
		state = GameState.Restarting;

		// Signal ending to reset operation
		eventMngr.trigger(EventName.ResetEnd, this, this);
	}
	
	private void cmdPause( object args )
	{
		oldTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;
		
		state = GameState.Paused;

        // Pause recording
        recordControl.pauseRecording();
		
		eventMngr.trigger(EventName.GamePaused, this, this);
	}

    private void cmdPauseForTutorial(object args)
    {
        oldTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

        state = GameState.PausedForTutorial;

        eventMngr.trigger(EventName.GamePausedForTutorial, this, this);
    }
	
	private void cmdResume( object args )
	{
		Time.timeScale = oldTimeScale;
		
		state = GameState.Running;
		
		eventMngr.trigger(EventName.GameResumed, this, this);

        // Resume recording
        recordControl.resumeRecording();
	}

	private void cmdBackToTitle( object args )
	{
		if (state == GameState.Paused)
		{
			cmdResume(null);
		}

		// Clean up dirty stuff
		recordControl.stopRecording();
		
		// Back to the title scene
		Application.LoadLevel(0);
	}
	
	private void cmdToggleSound( object args )
	{
		if (args == null)
			hasSound = !hasSound;
		else
			hasSound = (bool)args;
		
		if (hasSound)
		{
			AudioListener.volume = 1.0f;
		}
		else
		{
			AudioListener.volume = 0.0f;
		}
		
		PlayerPrefs.SetInt("hasSound", hasSound ? 1 : 0);
		
		eventMngr.trigger(EventName.SoundToggled, this, hasSound);
	}

	#endregion

	#region Kitty Commands

	// Append
	private void appendCourse( object args )
	{
		// Create a course
		Course newCourse = (Course)courseCache.fetch();
		newCourse.id = NextCourseId;
		newCourse.setActive(true);

		if (inRetry)
		{
			newCourse.setRetryDesc(PlayerPrefs.GetInt("retryLength"), boxTypes[PlayerPrefs.GetInt("retryBoxIdx")]);
		}
		else
		{
			newCourse.determineDesc(0.0f);
		}

		if (latestCourse == null)
		{
			newCourse.pickType(-1, config.useDifferentCake);
			newCourse.pickDirection(-1);
			newCourse.Origin = config.startingPoint;

			Cake ck = (Cake)cakeCache.fetch();
			newCourse.addStartCake(ck);
		}
		else
		{
			newCourse.pickType(latestCourse.CakeType, config.useDifferentCake);
			newCourse.pickDirection(latestCourse.DirectionIdx);
			newCourse.Origin = latestCourse.EndPoint;
		}

		// Make the collider for nav control
		newCourse.adjustCollider();

		// Pick a cake, box type then give it a box
		if (inRetry)
		{
			newCourse.addRetryBox(boxPrefab);
		}
		else
		{
			newCourse.addBox(boxPrefab);
		}

		// Give a fruit then give cakes
		newCourse.addFruit( (Fruit)fruitCache.fetch() );
		
		for (int i = 0; i < newCourse.Length; i++)
		{
			Cake cake = (Cake)cakeCache.fetch();
			
			newCourse.addCake(cake);
		}

		// Enqueue it
		courseQueue.Enqueue(newCourse);

		// Keep latest
		latestCourse = newCourse;

		// Retry end
		if (inRetry)
		{
			retryCourseCount--;
			if (retryCourseCount <= 0)
			{
				inRetry = false;
				TutorialFlags.setFieldF(TutorialFlags.TUT_RETRY_LAST);
			}
			PlayerPrefs.SetInt("retryCourseCount", retryCourseCount);
		}
	}
		
	// Initialze camera view
	private void initCamera( object args )
	{
		CameraDesc camDesc = getTargetDesc((Course)args, true);
		mainCamera.panTo(camDesc.pan, config.cameraPanTime);
		mainCamera.rotateTo(camDesc.angle, config.cameraRotateTime);
		mainCamera.zoomTo(camDesc.zoom, config.cameraZoomTime);
		mainCamera.beginMoving();
	}

	// Camera targets
	private void moveCamera( object args )
	{
		CameraDesc camDesc = getTargetDesc((Course)args, false);
		mainCamera.panTo(camDesc.pan, config.cameraPanTime);
		mainCamera.rotateTo(camDesc.angle, config.cameraRotateTime);
		mainCamera.zoomTo(camDesc.zoom, config.cameraZoomTime);
		mainCamera.beginMoving();
	}

	// Show nice
	private void showPromptNice( object args )
	{
	}
	
	// Show sweet!
	private void showPromptSweet( object args )
	{
		FloatScore floatText = promptCache.fetch() as FloatScore;
		stringBuilder.Length = 0;
		stringBuilder.Append("Sweet!");
		floatText.display(kitty.transform.position + Vector3.up * 3, stringBuilder.ToString());
	}
	
	// Show float score
	private void showFloatScore( object args )
	{
		FloatScore score = scoreCache.fetch() as FloatScore;
		stringBuilder.Length = 0;
		stringBuilder.Append("+");
		stringBuilder.Append((float)args);
		score.display(kitty.transform.position, stringBuilder.ToString());
	}

	private void dropKitty( object args )
	{
		kitty.dropAt(courseQueue.Peek());
		droppedKitty = true;
	}

	private void beginKittyCharge( object args )
	{
		kitty.beginCharge();
	}

	private void beginKittyRun( object args )
	{
		if (kitty.IsIdle)
		{
			if (state == GameState.PausedForTutorial) cmdResume(null);
			kitty.beginRun();
		}
	}

    private void beginKittySlide(object args)
    {
        if (state == GameState.PausedForTutorial) cmdResume(null);
        kitty.beginSlide();
    }

	private void kittyJump( object args )
	{
        if (state == GameState.PausedForTutorial) cmdResume(null);
		kitty.jump();
	}
	
	private void moveKittyOverTime( object args )
	{
	}

	private void changeKittyFacing( object args )
	{
	}

	// Unlocks a cat
	private void unlockKitty( object args )
	{
		KittyDesc desc = args as KittyDesc;
		if (desc.locked)
		{
			desc.locked = false;
			desc.masked = false;
			
			// Store kitty's unlocked state
			writeLocalKittyDesc(desc);
			
			// Update game stat and unlock achievement
			updateCatUnlockedProperties(desc);
			
			// Fire cat unlocked event
			Events.trigger(EventName.KittyUnlocked, this, desc);
		}
	}
	
	#endregion

	#region Private methods
	
	/// <summary>
	/// Updates the achivements and game stat
	/// 
	/// Trigger things like CombinedEvent
	/// </summary>
	private void updateBoxRelated()
	{
		achievements.update(PropertyName.BoxEntered, 1, true);
		achievements.update(PropertyName.TotalBoxEntered, 1, true);
		
		// Generic property
		BoxDesc type = courseQueue.Peek().Box.Description;
		switch (type.type)
		{
		case BoxDesc.BoxType.Slide:
			achievements.update(PropertyName.SlideBoxEntered, 1, true);
			achievements.update(PropertyName.TotalSlideBoxEntered, 1, true);
			break;
		case BoxDesc.BoxType.Jump:
			achievements.update(PropertyName.JumpBoxEntered, 1, true);
			if (type.attachment == BoxDesc.Attachment.Wings)
				achievements.update(PropertyName.WingedJumpBoxEntered, 1, true);
			break;
		}

		if (type.attachment == BoxDesc.Attachment.Wings)
		{
			achievements.update(PropertyName.WingedBoxEntered, 1, true);
			achievements.update(PropertyName.TotalWingedBoxEntered, 1, true);
		}
	}

	// Update fruit related properties
	private void updateFruitProperties(Fruit fruit)
	{
		// Fruit eaten
		gameStat.totalFruitEaten++;
		achievements.update(PropertyName.TotalFruitEaten, 1, true);
		
		// Speific fruits
		switch (fruit.FruitType)
		{
		case FRUIT_TYPE_APPLE:
			gameStat.totalAppleEaten++;
			achievements.update(PropertyName.TotalAppleEaten, 1, true);
			break;
		case FRUIT_TYPE_BANANA:
			gameStat.totalBananaEaten++;
			achievements.update(PropertyName.TotalBananaEaten, 1, true);
			break;
		case FRUIT_TYPE_KIWI:
			gameStat.totalKiwiEaten++;
			achievements.update(PropertyName.TotalKiwiEaten, 1, true);
			break;
		case FRUIT_TYPE_ORANGE:
			gameStat.totalOrangeEaten++;
			achievements.update(PropertyName.TotalOrangeEaten, 1, true);
			break;
		case FRUIT_TYPE_PAPAYA:
			gameStat.totalPapayaEaten++;
			achievements.update(PropertyName.TotalPapayaEaten, 1, true);
			break;
		case FRUIT_TYPE_PINEAPPLE:
			gameStat.totalPineappleEaten++;
			achievements.update(PropertyName.TotalPineappleEaten, 1, true);
			break;
		case FRUIT_TYPE_WATERMELON:
			gameStat.totalWatermelonEaten++;
			achievements.update(PropertyName.TotalWatermelonEaten, 1, true);
			break;
		}
	}
	
	private void updateCatUnlockedProperties(KittyDesc desc)
	{
		// Cat unlocked
		gameStat.totalCatUnlocked++;
		achievements.update(PropertyName.TotalCatUnlocked, 1, true);
		
		// Specific cats
		switch ((KittyType)desc.index)
		{
		case KittyType.Choco:
			achievements.update(PropertyName.ChocoUnlocked, true);
			achievements.writeLocal(PropertyName.ChocoUnlocked);
			break;
		case KittyType.Vanilla:
			achievements.update(PropertyName.VanillaUnlocked, true);
			achievements.writeLocal(PropertyName.VanillaUnlocked);
			break;
		case KittyType.MrWhite:
			achievements.update(PropertyName.MrWhiteUnlocked, true);
			achievements.writeLocal(PropertyName.MrWhiteUnlocked);
			break;
		case KittyType.Hola:
			achievements.update(PropertyName.HolaUnlocked, true);
			achievements.writeLocal(PropertyName.HolaUnlocked);
			break;
		case KittyType.Puddin:
			achievements.update(PropertyName.PuddinUnlocked, true);
			achievements.writeLocal(PropertyName.PuddinUnlocked);
			break;
		case KittyType.Lucky:
			achievements.update(PropertyName.LuckyUnlocked, true);
			achievements.writeLocal(PropertyName.LuckyUnlocked);
			break;
		case KittyType.Sushi:
			achievements.update(PropertyName.SushiUnlocked, true);
			achievements.writeLocal(PropertyName.SushiUnlocked);
			break;
		case KittyType.Pan:
			achievements.update(PropertyName.PanUnlocked, true);
			achievements.writeLocal(PropertyName.PanUnlocked);
			break;
		case KittyType.Batcat:
			achievements.update(PropertyName.BatcatUnlocked, true);
			achievements.writeLocal(PropertyName.BatcatUnlocked);
			break;
		case KittyType.Ginger:
			achievements.update(PropertyName.GingerUnlocked, true);
			achievements.writeLocal(PropertyName.GingerUnlocked);
			break;
		case KittyType.Milton:
			achievements.update(PropertyName.MiltonUnlocked, true);
			achievements.writeLocal(PropertyName.MiltonUnlocked);
			break;
		}
	}
	
	// Show ads
	void showAds(object args)
	{
		shouldShowAds = false;
		adsControl.showAds();
	}
	
	// Show achievement
	void showAchievement(object args)
	{
		serviceControl.showAchievement();
	}
	
	// Show leaderboard
	void showLeaderboard(object args)
	{
		serviceControl.showLeaderboard(LEADERBOARD_EASY);
	}
	
	// Update achievement progress
	void updateAchievementProgress(object args)
	{
		// Set achivement progress
		Achievement achievement = args as Achievement;
		serviceControl.increment(achievement.service_id, (int)(achievement.delta * 10000.0f));
	}
	
	void claimAchievementReward(object args)
	{
		// Unlock reward
		Achievement achievement = args as Achievement;
		foreach (KittyDesc catDesc in kittyTypes)
		{
			if (catDesc.rewardFor == achievement.name)
			{
				unlockKitty(catDesc);
				break;
			}
		}
	}
	
	// Share high score
	void shareHighscore(object args)
	{
		StartCoroutine(postHighscore());
	}
	
	// Share video
	void shareVideo(object args)
	{
		recordControl.showSharingDlg();
	}
	
	// Show last video
	void playVideo(object args)
	{
		recordControl.stopRecording();
		recordControl.play();
	}
	
	// Turn recording on/off
	void toggleRecording(object args)
	{
		if (recordControl.RecordingTurnedOn)
			recordControl.turnOff();
		else
			recordControl.turnOn();
	}
	
	#endregion

	#region Coroutine
	
	private IEnumerator postHighscore()
	{
		// Wait for finish
		yield return new WaitForEndOfFrame();
	}
	#endregion
	
	#region Event handler
    
	/// <summary>
	/// Adds the score.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='args'>
	/// Arguments.
	/// </param>
	void gainScore(object sender, object args)
	{
		// Note score to session data
		sessionStat.score += (float)args * scoreFactor;
		
		// Note score to round data
		roundStat.score += (float)args * scoreFactor;
		
		// Update speed logic
		if (sessionStat.score >= envUpdateStep)
		{
			eventMngr.trigger(EventName.EnvironmentUpdate, this, sessionStat.score);
			envUpdateStep += envUpdateStep;
		}
		// For mid
		if (inMidPhase && sessionStat.score >= config.latePhaseScore)
		{
			inMidPhase = false;
			inLatePhase = true;
		}
		
		// show score
		if (sender != null)
		{
			showFloatScore((float)args * scoreFactor);
		}
		
		// Update HUD
		eventMngr.trigger(EventName.UpdateScore, false, roundStat.score);
		
		// Update achievement progress
		achievements.update(Dratetix.PropertyName.Score, (int)sessionStat.score);
	}

    /// <summary>
    /// Gains the combo.
    /// </summary>
    void gainCombo(object sender, object args)
    {
		sessionStat.combo += 1;
		comboSfx[sessionStat.combo % comboSfx.Length].Play();
		achievements.update(Dratetix.PropertyName.Combo, sessionStat.combo);


        if (sessionStat.combo > 1)
        {
            fireworks.showComboEffect();
        }

        if ((sessionStat.combo % config.comboPerLevel) == 0)
        {
            kitty.toggleTrail(true);
            fireworks.showGrandEffect();
        }

        comboLevel = sessionStat.combo / config.comboPerLevel;
        if (comboLevel > config.maxComboLevel)
        {
            comboLevel = config.maxComboLevel;
        }
    }

	void loseCombo(object sender, object args)
	{
		if (sessionStat.combo > sessionStat.maxCombo)
		{
			sessionStat.maxCombo = sessionStat.combo;
		}
		
        // Reset
		sessionStat.combo = 0;

        comboLevel = 0;
        scoreFactor = 1.0f;
	}

	// When restarting
	void handleResetEnd(object sender, object args)
	{
		reset();

		// Perform actions after reset
		startWaiting = true;
		startWaitTicks = 0.0f;
	}

	void onCourseReady(object sender, object args)
	{
		if (courseQueue.Count < config.minCourseCount)
		{
			appendCourse(null);
		}
		
		kitty.IsReady = true;

		// Delegate course event
		Course nextCourse = courseQueue.Peek();

		if (nextCourse.Box.Description.type == BoxDesc.BoxType.Jump)
		{
			checkFirstJumpBox();
		}
	}
	
	void onCourseAssembled(object sender, object args)
	{
		// Assemble for new course
		if (!droppedKitty) dropKitty(null);
        else if (!showSlideTutorial && !showJumpTutorial)
        {
            kitty.IsReady = true;
        }
	}
	
	/// <summary>
	/// When the cake falls.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='args'>
	/// Arguments.
	/// </param>
	void onCakeFallen(object sender, object args)
	{
		// Push back to cache
		cakeCache.pushBack((Cake)sender);
	}
	
	/// <summary>
	/// Reposition a course when it has fallen off.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='args'>
	/// Arguments.
	/// </param>
	void onCourseFallen(object sender, object args)
	{
		Course course = courseQueue.Dequeue();
		
		courseCache.pushBack(course);
		
		if (courseQueue.Count < config.minCourseCount)
		{
			appendCourse(null);
		}
	}
	
	// Kitty eats fruit
	void onKittyEatFruit(object sender, object args)
	{
		Fruit fruit = args as Fruit;
		
		roundStat.ateFruit = true;

		if (roundStat.enterBox)
		{
			showPromptSweet(((NeoKitty)sender).transform.position);
		}
		
		fruit.eat();
		
		// Update achievement progress, will trigger FruitEaten
		achievements.update(PropertyName.FruitEaten, 1, true);
		
		// Update fruit properties, as required
		updateFruitProperties(fruit);
	}
	
	// Fruit ready to be removed and returned to cache
	void onFruitReadyToRemove(object sender, object args)
	{
		fruitCache.pushBack((Fruit)sender);
	}
	
	// Kitty entered a box
	void onKittyEnterBox(object sender, object args)
	{
		roundStat.enterBox = true;
		
		if (roundStat.ateFruit)
		{
			showPromptSweet(((NeoKitty)sender).transform.position);
		}
	}

	// Kitty left a box
	void onKittyLeaveBox(object sender, object args)
	{
		roundStat.throughBox = true;
	}

	// Kitty hit a box
	void onKittyHitBoxBegin(object sender, object args)
	{
		roundStat.hitBox = true;
	}

	// Kitty stops hitting a box
	void onKittyHitBoxEnd(object sender, object args)
	{
		cmdGameOver(null);
	}

	// Kitty hit the floor
	void onKittyFallen(object sender, object args)
	{
		cmdGameOver(null);
	}

	// Kitty missed a box
	void onKittyMissBox(object sender, object args)
	{
		cmdGameOver(null);
	}

	void onPreTransitBegin(object sender, object args)
	{
		if (roundStat.enterBox)
		{
			updateBoxRelated();
		}
	}

	void onPreTransitEnd(object sender, object args)
	{
		// Remove box
		Course course = courseQueue.Peek();
		course.removeBox();
		
		// If time to level up
		if (toLevelUp)
		{
			toLevelUp = false;
			levelUp();
		}

		// Update HUD
		eventMngr.trigger(EventName.UpdateScore, true, 0.0f);
	}
	
	void onKittyTransition(object sender, object args)
	{
		Course course = courseQueue.Peek();
		
		if (!roundStat.ateFruit)
		{
			// Remove fruit
			fruitCache.pushBack(course.Fruit);
			
			// Lose combo
			eventMngr.trigger(EventName.LoseCombo, this, kitty);
			
			// Turn off particle trail
			kitty.toggleTrail(false);
		}
	}
	
	void onKittyDoneCourse(object sender, object args)
	{
		// Update game session
		Course doneCourse = courseQueue.Dequeue();

		// Level up stat
		sessionStat.course++;
		
		// Calculate achievements
		gameStat.totalCakePassed += doneCourse.Length;
		achievements.update(PropertyName.TotalCakePassed, gameStat.totalCakePassed);
		
		// Push back to cache
		courseCache.pushBack(doneCourse);
		
		// Update courses
		if (courseQueue.Count < config.minCourseCount)
		{
			appendCourse(null);
		}
			
		// Reset round status
		roundStat.reset();

		// Prepare kitty
		kitty.prepare(courseQueue.Peek());
		courseQueue.Peek().activate();

        // Update score factor
        scoreFactor = 1.0f + comboLevel;

		// Move camera to show next course
		moveCamera(courseQueue.Peek());
	}
	
	// Box crashes Kitty
	void onCrashBegin(object sender, object args)
	{
	}
	
	void onCrashKitty(object sender, object args)
	{
		cmdGameOver(null);
	}
	
	void onPreShowAds(object sender, object args)
	{
		shouldShowAds = false;
	}

	void onRecorderReady(object sender, object args)
	{
        recordControl.beginRecording();
	}

	void onAchievementUnlocked(object sender, object args)
	{
		Achievement achievement = args as Achievement;
		
		// Achieved, write local
		achievements.writeLocal(achievement.Id);
		
		// Report unlocked
		serviceControl.unlock(achievement.service_id);
		
		// Level up overall achivement stat
		gameStat.achievements++;
		achievements.update(PropertyName.Achievements, 1, true);
		achievements.writeLocal(PropertyName.Achievements);
		
		// Claim reward for the achivement
		claimAchievementReward(args);
	}
	
	void onRemoteAchievementUnlocked(object sender, object args)
	{
		Achievement achievement = args as Achievement;
		
		// Level up overall achivement stat
		gameStat.achievements++;
		achievements.update(PropertyName.Achievements, 1, true);
		achievements.writeLocal(PropertyName.Achievements);
		
		// Claim reward for the achivement
		claimAchievementReward(args);
	}
	
	void onAchievementsLoaded(object sender, object args)
	{
		// A request to load unlocked achievements
		achievements.loadAchievements(serviceControl);
	}

	#region Text prompt - Remove expired text

	// The event handler that will remove expired text prompt from 
	// the main logic scene, then back to the text prompt cache.
	void removeExpiredText(object sender, object args)
	{
		promptCache.pushBack((ICachable)sender);
	}

	// Remove expired score
	void removeExpiredScore(object sender, object args)
	{
		scoreCache.pushBack((ICachable)sender);
	}

	#endregion
	
	// Accumulate forward rotate angle
	void accumulateFwdRotation(object sender, object args)
	{
		roundStat.rotateFwdStepCount += (int)args;
		gainScore(null, (float)((int)args/config.stepPerScore));
	}
	
	// Accumulate backward rotate angle
	void accumulateBakRotation(object sender, object args)
	{
		roundStat.rotateBakStepCount += (int)args;
		gainScore(null, (float)((int)args/config.stepPerScore));
	}

    void onSlideTutorShown(object sender, object args)
    {
        TutorialFlags.setFieldF(TutorialFlags.TUT_SHOW_SLIDE);
        showSlideTutorial = TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE);
    }

    void onJumpTutorShown(object sender, object args)
    {
        TutorialFlags.setFieldF(TutorialFlags.TUT_SHOW_JUMP);
        showJumpTutorial = TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP);
    }

	#endregion
	
	#endregion
}

using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Dratetix;

public class TitleControl : MonoBehaviour {

	public static EventManager Events
	{
		get
		{
			if (instance == null)
				return null;
			else
				return instance.eventMngr;
		}
	}
	
	private const int VERSION_NUM = 10101;	// 1.1.1

	private static readonly string GAMEOBJECT_NAME = "TitleControl";
	private static readonly string MAXKITTY_KEY = "TitleControl";
	private static readonly string AD_UNIT_ID = "YOUR_AD_UNIT_ID";
	private static readonly string SERVICE_ID = string.Empty;
	private static readonly string LEADERBOARD_EASY = "leaderboard_kitty_in_the_box";
	
	public bool SoundOn
	{
		get
		{
			return PlayerPrefs.GetInt("hasSound") == 1;
		}
	}
	
	public bool RecordingOn
	{
		get
		{
			return recordControl.RecordingTurnedOn;
		}
	}
	
	public bool TutorialOn
	{
		get
		{
			return TutorialFlags.getField(TutorialFlags.TUT_SHOW_SLIDE) || TutorialFlags.getField(TutorialFlags.TUT_SHOW_JUMP);
		}
	}

	public GameConfig config;
	
	public Material cloudMaterial;

	public KittySwitch kittySwitch;
	
	public GameObject removeAdsBtn;
	public GameObject adsRemovedLabel;

	// masker to remove kittyswitch and UI before app is initialized.
	public GameObject initMask;
	
	// theme music
	public AudioSource themeMusic;

	private bool initialized = false;
	private bool localLoaded = false;
	private bool needSyncing = false;
	
	// component managers
	private EventManager eventMngr;
	private CommandManager cmdMngr;
	private AchievementStore achievements;
	private CatUnlockPrompt catUnlockPrompt;
	private IPurchaseAdsRemoval adsRemover;
	private IAdsControl adsControl;
	private IGameServiceControl serviceControl;
	private EveryplayControl recordControl;

	// description of cat types below ;
	private List<KittyDesc> kittyTypes;
	
	// state
	private bool canSwitch = true;
	private bool hasSound = true;	// sound option

	private int currentKitty;		// selected cat type. NOT to be confused with KittyDesc.index.
	private int maxKittyNum = 9;

	// singleton instance
	private static TitleControl instance;
	
	// sync with prev status
	private bool iapReady = false;
	private bool playSvcReady = false;
	private bool canPlayNow = false;
	
	void Awake () {
		AudioListener.volume = 0f;
		if (!initialized) {
			instance = this;
			initialize ();
		}
		cloudMaterial.color = Color.white;
	}

	void Update ()
	{
		if (!canPlayNow && iapReady && playSvcReady)
		{
			canPlayNow = true;
			initMask.SetActive(false);
			if (PlayerPrefs.HasKey("hasSound"))
				cmdToggleSound(PlayerPrefs.GetInt("hasSound")==1);
			else
				cmdToggleSound(true);

			themeMusic.Play();
		}
	}

	#region command utilities
	public void execute(Command command, object args = null)
	{
		cmdMngr.execute(command, args);
	}

	public Texture getKittySkin(int idx)
	{
		return config.kittyTextures[idx];
	}

	public string getKittyName(int idx)
	{
		return kittyTypes[idx].name;
	}

	public KittyDesc getKittyDesc(int idx)
	{
		return kittyTypes[idx];
	}

	public static TitleControl getInstance()
	{
		if (instance == null)
		{
			GameObject titleGO = GameObject.Find(GAMEOBJECT_NAME);
			if (titleGO == null)
			{
				titleGO = new GameObject(GAMEOBJECT_NAME);
				titleGO.AddComponent<TitleControl>();
			}
			
			instance = titleGO.GetComponent<TitleControl>();
			if (!instance.initialized) { instance.initialize(); }
		}
		
		return instance;
	}
	#endregion
	
	#region local initialization and callback facility

	private void initialize ()
	{
		#region componet initalization
		// recordControl and ads control
		recordControl = PersistentSingleton<EveryplayControl>.Instance;
		recordControl.initialize();

		// init event management
		eventMngr = new EventManager();
		registerEvents ();

		// init command management
		cmdMngr = new CommandManager();
		registerCommands ();

		updateOldVersion ();

		// postpone other initializations
		initAdsController ();
		
		// achievement stuff
		achievements = PersistentSingleton<AchievementStore>.Instance;
		achievements.initialize(config.achievementDescXml);
		// to read achievements from local
		achievements.readLocal();

		// cat unlocked prompt
		catUnlockPrompt = PersistentSingleton<CatUnlockPrompt>.Instance;
		catUnlockPrompt.images = config.catUnlockImages;
		catUnlockPrompt.labelImg = config.catUnlockLabel;
		catUnlockPrompt.initialize ();
		catUnlockPrompt.setEventHandlers();
		#endregion
		
		// check status from intro, lateInit can only be possible after intro is over
		if (PersistentSingleton<IntroLogoFlag>.Instance.shown)
		{
			lateInit();
		}
	}

	private void lateInit ()
	{
		// init ads remover
		allocateAdsRemover ();
		adsRemover.initialize ();
		
		// to connect to gamesnchronus
		initGameServiceController ();

		#region game service connection
		achievements.registerAchievementIds(serviceControl);
		serviceControl.initialize (SERVICE_ID);
		serviceControl.connect ();
		#endregion

		// read cat description
		readKittyDescription ();
		// overwrite save files
		readLocalKittyDesc ();
		
		// check selectedKitty status
		currentKitty = PlayerPrefs.GetInt("selectedKitty");
		kittySwitch.setInitKitty (kittyTypes[currentKitty]);
		
		initialized = true;
		
		// at the end, init the prompt, so th-e game will not increment change
		catUnlockPrompt.reset ();
		
		// this event is to set up all popups along with other initialization.
		eventMngr.trigger(EventName.TitleLateInit, this, null);
	}
	
	// register events for later screen updates since each command has not know each other
	private void registerEvents ()
	{
		eventMngr.register (EventName.LogoDisplayed, onLogoShown);
		eventMngr.register (EventName.SwitchKittyEnd, onSwitchEnd);
		
		eventMngr.register (EventName.AchievementsLoaded, onAchievementsLoaded);
		eventMngr.register (EventName.RemoteAchievementUnlocked, onRemoteAchievementUnlocked);
		
		eventMngr.register (EventName.IAPInitialized, onIAPInitialized);
		eventMngr.register (EventName.AdsRemovalChecked, onAdsRemovalChecked);

		eventMngr.register (EventName.PlayServiceInitialized, onPlayServiceInitialized);
	}
	
	// register command handlers with binding to particular commands
	private void registerCommands ()
	{
		cmdMngr.register (Command.ToggleSound, cmdToggleSound);
		cmdMngr.register (Command.ToggleRecording, toggleRecording);
		cmdMngr.register (Command.cmdToggleSettingsPnl, cmdToggleSettingsPnl);
		cmdMngr.register (Command.cmdToggleTutPnl, cmdToggleTutPnl);
		cmdMngr.register (Command.cmdToggleTutorial, cmdToggleTutorial);
		
		cmdMngr.register (Command.NextKitty, cmdNextKitty);
		cmdMngr.register (Command.PrevKitty, cmdPrevKitty);
		cmdMngr.register (Command.UnlockKitty, unlockKitty);
		
		// gamesync commands
		cmdMngr.register (Command.ShowLeaderboard, cmdShowLeaderboard);
		cmdMngr.register (Command.ShowAchievement, showAchievement);
		cmdMngr.register (Command.ClaimAchievementReward, claimAchievementReward);

		// ads remove commands
		cmdMngr.register (Command.TurnOnOffAdsRemoval, cmdShowHideAdsRemoval);
		cmdMngr.register (Command.PurchaseAdsRemoval, cmdPurchaseAdsRemoval);
		cmdMngr.register (Command.DisableAds, cmdDisableAds);
		
		// play service connection control
		cmdMngr.register (Command.ConnectPlayService, cmdConnectPlayService);
		cmdMngr.register (Command.DisconnectPlayService, cmdDisconnectPlayService);
		
	}

	private void updateOldVersion ()
	{
		if (!PlayerPrefs.HasKey("version") || PlayerPrefs.GetInt("version") < VERSION_NUM)
		{
			// replace current config with bare game version
			writeBareConfig ();
			// migrate data between key set convension
			migrateOldData ();
		}
	}
	
	private void writeBareConfig ()
	{
		PlayerPrefs.SetInt("version", VERSION_NUM);
	}
	
	private void migrateOldData ()
	{
	}

	// only write initial settings once at the app start
	private void readKittyDescription ()
	{
		TextAsset textAsset = (TextAsset)Resources.Load (config.kittyDescXml, typeof (TextAsset));
		XNode rootNode = XmlParser.parse (textAsset.text, "kitties");

		kittyTypes = new List<KittyDesc>();

		foreach (XNode node in rootNode.children)
		{
			kittyTypes.Add(new KittyDesc(node));
		}

		maxKittyNum = kittyTypes.Count;

		Resources.UnloadAsset(textAsset);
	}

	// assumption is that achievemnt local read should be done prior to calling this.
	private void readLocalKittyDesc ()
	{
		StringBuilder strBuf = new StringBuilder ();
		string keyName = string.Empty;
		
		foreach (KittyDesc desc in kittyTypes)
		{
			strBuf.Length = 0;
			strBuf.Append (desc.name);
			strBuf.Append ("_enabled");
			keyName = strBuf.ToString ();
			
			if (PlayerPrefs.HasKey(keyName))
			{
				desc.locked = !(PlayerPrefs.GetInt(keyName)==1);
				if (!desc.locked)
				{
					desc.masked = false;
				}
			}
		}
	}

	// update and write kitty description locked 
	private void writeLocalKittyDesc (KittyDesc desc)
	{
		// no need to loop thru
		string keyEnabled = desc.name + "_enabled";
		if (desc.locked)
			PlayerPrefs.SetInt (keyEnabled, 0);
		else
			PlayerPrefs.SetInt (keyEnabled, 1);
	}

	private void updateCatUnlockedProperties (KittyDesc desc)
	{
		achievements.update (PropertyName.TotalCatUnlocked, 1, true);
		switch ((KittyType)desc.index)
		{
		case KittyType.Choco:
			achievements.update (PropertyName.ChocoUnlocked, true);
			achievements.writeLocal (PropertyName.ChocoUnlocked);
			break;

		case KittyType.Vanilla:
			achievements.update (PropertyName.VanillaUnlocked, true);
			achievements.writeLocal (PropertyName.VanillaUnlocked);
			break;

		case KittyType.MrWhite:
			achievements.update (PropertyName.MrWhiteUnlocked, true);
			achievements.writeLocal (PropertyName.MrWhiteUnlocked);
			break;

		case KittyType.Hola:
			achievements.update (PropertyName.HolaUnlocked, true);
			achievements.writeLocal (PropertyName.HolaUnlocked);
			break;

		case KittyType.Puddin:
			achievements.update (PropertyName.PuddinUnlocked, true);
			achievements.writeLocal (PropertyName.PuddinUnlocked);
			break;

		case KittyType.Lucky:
			achievements.update (PropertyName.LuckyUnlocked, true);
			achievements.writeLocal (PropertyName.LuckyUnlocked);
			break;

		case KittyType.Sushi:
			achievements.update (PropertyName.SushiUnlocked, true);
			achievements.writeLocal (PropertyName.SushiUnlocked);
			break;

		case KittyType.Pan:
			achievements.update (PropertyName.PanUnlocked, true);
			achievements.writeLocal (PropertyName.PanUnlocked);
			break;

		case KittyType.Batcat:
			achievements.update (PropertyName.BatcatUnlocked, true);
			achievements.writeLocal (PropertyName.BatcatUnlocked);
			break;

		case KittyType.Ginger:
			achievements.update (PropertyName.GingerUnlocked, true);
			achievements.writeLocal (PropertyName.GingerUnlocked);
			break;

		case KittyType.Milton:
			achievements.update (PropertyName.MiltonUnlocked, true);
			achievements.writeLocal (PropertyName.MiltonUnlocked);
			break;
		}
	}

	private void allocateAdsRemover ()
	{
		adsRemover = PersistentSingleton<AndroidAdsRemover>.Instance;
	}

	private void initAdsController ()
	{
		adsControl = SingletonBase<AndroidAdsControl>.Instance;
		adsControl.initialize (AD_UNIT_ID);
	}
	
	private void initGameServiceController ()
	{
		serviceControl = SingletonBase<AndroidPlayControl>.Instance;
	}

	#endregion
	
	#region commands

	// turn sound on/off
	private void cmdToggleSound (object args)
	{
		if (args == null)
		{
			hasSound = !hasSound;
		}
		else
		{
			hasSound = (bool)args;
		}
		
		if (hasSound)
			AudioListener.volume = 1f;
		else
			AudioListener.volume = 0f;
		
		PlayerPrefs.SetInt ("hasSound", hasSound?1:0);
		eventMngr.trigger(EventName.SoundToggled, this, hasSound);
	}

	// turn recording on/off
	private void toggleRecording(object args)
	{
		if (recordControl.RecordingTurnedOn)
			recordControl.turnOff();
		else
			recordControl.turnOn();
	}

	// trigger events for update settings panel state
	private void cmdToggleSettingsPnl (object args)
	{
		eventMngr.trigger(EventName.onSettingsPnlToggled, this, null);
		// update setting panel status
		eventMngr.trigger(EventName.onSettingsPnlUpdated, this, null);
	}

	// trigger events for update settings panel state
	private void cmdToggleTutPnl (object args)
	{
		eventMngr.trigger(EventName.onTutPnlToggled, this, null);
		// update setting panel status
		eventMngr.trigger(EventName.onTutPnlUpdated, this, null);
	}

	// turn tutorial slide/jump on/off
	private void cmdToggleTutorial (object args)
	{
		if ((bool)args)
		{
			TutorialFlags.setFieldT(TutorialFlags.TUT_SHOW_SLIDE);
			TutorialFlags.setFieldT(TutorialFlags.TUT_SHOW_JUMP);
		}
		else
		{
			TutorialFlags.setFieldF(TutorialFlags.TUT_SHOW_SLIDE);
			TutorialFlags.setFieldF(TutorialFlags.TUT_SHOW_JUMP);
		}
	}
	
	// change to next cat in the list
	private void cmdNextKitty (object args)
	{
		if (canSwitch)
		{
			canSwitch = false;
			currentKitty = (currentKitty+1)%maxKittyNum;
			kittySwitch.nextKitty(currentKitty);
			
			eventMngr.trigger(EventName.SwitchKittyBegin, this, currentKitty);
		}
	}
	
	private void cmdPrevKitty (object args)
	{
		if (canSwitch)
		{
			canSwitch = false;
			currentKitty = (currentKitty+maxKittyNum-1)%maxKittyNum;
			kittySwitch.prevKitty(currentKitty);
			
			eventMngr.trigger(EventName.SwitchKittyBegin, this, currentKitty);
		}
	}
	
	private void unlockKitty (object args)
	{
		KittyDesc desc = args as KittyDesc;
		
		if (desc.locked)
		{
			desc.locked = false;
			desc.masked = false;
			
			// write to savedata
			writeLocalKittyDesc(desc);
			// write achievement that matches this event
			updateCatUnlockedProperties(desc);
			
			Events.trigger(EventName.KittyUnlocked, this, desc);
		}
	}
	
	// show achievements
	private void showAchievement (object args)
	{
		serviceControl.showAchievement ();
	}
	
	private void cmdShowLeaderboard (object args)
	{
		serviceControl.showLeaderboard(LEADERBOARD_EASY);
	}

	// GPGS callback when unlocking a achievement
	private void claimAchievementReward (object args)
	{
		Achievement achievement = (args as Achievement);

		foreach (KittyDesc desc in kittyTypes)
		{
			if (desc.rewardFor == achievement.name)
			{
				unlockKitty(desc);
				break;
			}
		}
	}

	private void cmdShowHideAdsRemoval (object args)
	{
		removeAdsBtn.SetActive ((bool)args);
		adsRemovedLabel.SetActive (!(bool)args);
	}
	
	private void cmdDisableAds (object args)
	{
		PlayerPrefs.SetInt("hasAds", 0);
	}
	
	// allow user-led connection
	private void cmdConnectPlayService (object args)
	{
		string keyVal = "autoConnectPlayService";
		PlayerPrefs.SetInt(keyVal, 1);
		
		// call off to naitive service
		serviceControl.connect();
	}
	
	// disconnect from sync services
	private void cmdDisconnectPlayService (object args)
	{
		serviceControl.disconnect();
	}
	
	// purchase or connect needed initialization
	private void cmdPurchaseAdsRemoval (object args)
	{
		adsRemover.purchase ();
	}

	#endregion
	
	#region events

	private void onLogoShown (object sender, object args)
	{
		lateInit ();
	}

	private void onSwitchEnd (object sender, object args)
	{
		canSwitch = true;

		// gets called only user input, and no need for local save
		PlayerPrefs.SetInt("selectedKitty", currentKitty);
	}

	private void onAchievementsLoaded (object sender, object args)
	{
		// now, local version has been checked out, go ahead with remote connection
		achievements.loadAchievements (serviceControl);
		playSvcReady = true;
	}
	
	private void onRemoteAchievementUnlocked (object sender, object args)
	{
		Achievement ach = args as Achievement;

		// this is triggered only anytime new unlocked acheivements.
		achievements.update (PropertyName.Achievements, 1, true);
		achievements.writeLocal (PropertyName.Achievements);

		claimAchievementReward (args);
	}

	private void onIAPInitialized (object sender, object args)
	{
		// first call from intro
		if ((bool)args)
		{
			if (!PlayerPrefs.HasKey("hasAds"))
			{
				// never purchased version
				PlayerPrefs.SetInt("hasAds", 1);
			}
			
			// activate remote check upon aoutomatic purchase
			// hide removeads button while checking
			if (PlayerPrefs.GetInt("hasAds") == 1)
			{
				adsRemover.restorePurchase();
			}
			else
			{
				execute(Command.TurnOnOffAdsRemoval, false);
				iapReady = true;
			}
		}
		// onQueryInventoryFailed case;
		else
		{
			execute(Command.TurnOnOffAdsRemoval, true);
			iapReady = true;
		}

		initAdsController ();
	}

	// check status of app (purchased or not, anything else?)
	private void onAdsRemovalChecked (object sender, object args)
	{
		// once the purchase status is restored
		if ((bool)args)
		{
			execute(Command.TurnOnOffAdsRemoval, false);
		}
		else
		{
			execute(Command.TurnOnOffAdsRemoval, true);
		}

		iapReady = true;
	}

	private void onPlayServiceInitialized (object sender, object args)
	{
		playSvcReady = true;
	}

	#endregion
}

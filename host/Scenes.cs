// The host example's scenes: builds in code what Unity's scene files would hold for the title
// (level 0), the game (level 1) and the test bench (level 2), only the objects and fields the
// scripts use. Art, sound and texts are blank placeholders named for what they stand for; sizes
// and rigidbody values are chosen so that the plain physics stand-in gives the contacts meant.
using System;
using Dratetix;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Unity's built-in UI layer, given to the pause button's collider.
	/// </summary>
	const int UI_LAYER = 5;
	/// <summary>
	/// The first user layer, given to cakes.
	/// </summary>
	const int CAKE_LAYER = 8;

	public static void Register()
	{
		// Maps each level number to the method that builds it.
		Player.levels[0] = Title;
		Player.levels[1] = Game;
		Player.levels[2] = Bench;
	}

	#region Level 0: title

	static void Title()
	{
		// Tagged MainCamera, the tag Camera.main looks for; Where needs it to project colliders
		// such as KittyTouchArea.
		Obj("Main Camera", null, new Vector3(0f, 1f, -10f)).AddComponent<Camera>().tag = "MainCamera";
		GameConfig config = Config();

		// The left model starts at the origin, matching leftKittyPos Center, and the right one at
		// x 8, matching rightAnchor and rightKittyPos Right.
		GameObject left = TitleKitty("KittyLeft", Vector3.zero);
		GameObject right = TitleKitty("KittyRight", new Vector3(8f, 0f, 0f));
		KittySwitch kittySwitch = Obj("KittySwitch").AddComponent<KittySwitch>();
		kittySwitch.leftAnchor = new Vector3(-8f, 0f, 0f);
		kittySwitch.rightAnchor = new Vector3(8f, 0f, 0f);
		kittySwitch.kittyModels = new GameObject[] { left, right };
		kittySwitch.leftModel = left;
		kittySwitch.rightModel = right;
		kittySwitch.leftKittyTr = left.transform;
		kittySwitch.rightKittyTr = right.transform;
		kittySwitch.leftKittyPos = KittySwitch.PosType.Center;
		kittySwitch.rightKittyPos = KittySwitch.PosType.Right;
		GameObject grip = Obj("KittyTouchArea", null, new Vector3(0f, 0.5f, 0f));
		// A 3-unit cube centred half a unit up, over the centred kitty; having a collider is what
		// lets tap reach it through the camera.
		grip.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
		KittyGripping gripping = grip.AddComponent<KittyGripping>();
		gripping.cat01 = left.transform;
		gripping.cat02 = right.transform;

		// At z 10 the mask covers the title UI (z 1 to 6) but lies below the intro logo (20 and
		// 21) and the start fade mask (30).
		GameObject initMask = Image("InitMask", null, new Rect(0f, 0f, 1024f, 768f), 10f, "loading mask").gameObject;
		InitMaskPrompt prompt = initMask.AddComponent<InitMaskPrompt>();
		// The label starts with the first of promptTexts.
		prompt.prompt = Label("InitMaskPrompt", initMask.transform, 512f, 384f, 11f, "Loading", 32);
		prompt.promptTexts = new string[] { "Loading", "Loading.", "Loading..", "Loading..." };

		TitleControl title = Obj("TitleControl").AddComponent<TitleControl>();
		title.config = config;
		title.cloudMaterial = new Material { name = "cloud" };
		title.kittySwitch = kittySwitch;
		title.initMask = initMask;
		// 120 seconds, over Screen's 10-second threshold, so it is reported as music while it
		// plays.
		title.themeMusic = Sound(title.gameObject, "theme music", 120f);
		title.removeAdsBtn = Button<AdsRemoveButton>("AdsRemoveButton", null, new Rect(20f, 20f, 140f, 50f), 1f, "remove ads button").gameObject;
		// Both ads items start inactive, and Screen lists neither until something activates one.
		title.removeAdsBtn.SetActive(false);
		title.adsRemovedLabel = Image("AdsRemovedLabel", null, new Rect(20f, 20f, 140f, 50f), 1f, "ads removed label").gameObject;
		title.adsRemovedLabel.SetActive(false);

		IntroLogo logo = Obj("IntroLogo").AddComponent<IntroLogo>();
		logo.bg = Image("IntroBackground", logo.transform, new Rect(0f, 0f, 1024f, 768f), 20f, "intro background");
		logo.logo = Image("IntroLogoImage", logo.transform, new Rect(312f, 234f, 400f, 300f), 21f, "studio logo");

		NameGroup names = Obj("NameGroup").AddComponent<NameGroup>();
		names.nameCard = Image("NameCard", names.transform, new Rect(412f, 190f, 200f, 50f), 2f, "name card");
		// The name text starts empty, so Screen omits it until it is set.
		names.nameText = Label("NameText", names.transform, 512f, 215f, 3f, "", 28);

		KittyCondition condition = Obj("KittyCondition").AddComponent<KittyCondition>();
		condition.lockedGroup = Obj("LockedGroup", condition.transform);
		condition.lockIcon = Image("LockIcon", condition.lockedGroup.transform, new Rect(380f, 130f, 40f, 40f), 2f, "lock icon");
		condition.conditionBG = Image("ConditionBG", condition.lockedGroup.transform, new Rect(420f, 130f, 300f, 40f), 2f, "condition background");
		condition.conditionText = Label("ConditionText", condition.lockedGroup.transform, 512f, 150f, 3f, "", 20);
		condition.unlockedGroup = Image("UnlockedBadge", condition.transform, new Rect(462f, 130f, 100f, 40f), 2f, "unlocked badge").gameObject;
		condition.ksGroup = Image("KickstarterBadge", condition.transform, new Rect(412f, 130f, 200f, 40f), 2f, "kickstarter badge").gameObject;
		// All three condition groups start inactive.
		condition.lockedGroup.SetActive(false);
		condition.unlockedGroup.SetActive(false);
		condition.ksGroup.SetActive(false);

		TitleUI ui = Obj("TitleUI").AddComponent<TitleUI>();
		ui.images = new GUITexture[] { Image("TitleLogo", ui.transform, new Rect(312f, 560f, 400f, 150f), 1f, "title logo") };
		// Empty arrays rather than null for the lists TitleUI is given.
		ui.uniformImages = new GUITexture[0];
		ui.texts = new GUIText[0];
		ui.uniformTexts = new GUIText[0];

		StartButton start = Button<StartButton>("StartButton", null, new Rect(412f, 40f, 200f, 80f), 1f, "start button");
		start.fadeoutMask = Image("StartFadeMask", null, new Rect(0f, 0f, 1024f, 768f), 30f, "white mask");
		// The fade mask has the highest z on the title and starts inactive.
		start.fadeoutMask.gameObject.SetActive(false);
		Button<PrevCatButton>("PrevCatButton", null, new Rect(120f, 330f, 80f, 80f), 1f, "previous kitty button");
		Button<NextCatButton>("NextCatButton", null, new Rect(824f, 330f, 80f, 80f), 1f, "next kitty button");
		Button<AchievementButton>("AchievementButton", null, new Rect(780f, 680f, 64f, 64f), 1f, "achievements button");
		Button<LeaderboardButton>("LeaderboardButton", null, new Rect(860f, 680f, 64f, 64f), 1f, "leaderboard button");
		GooglePlayButton play = Button<GooglePlayButton>("GooglePlayButton", null, new Rect(940f, 680f, 64f, 64f), 1f, "play games connect");
		// Three icon textures, in the order connect, disconnect, waiting.
		play.icons = new Texture2D[] { new Texture2D { name = "play games connect" }, new Texture2D { name = "play games disconnect" }, new Texture2D { name = "play games waiting" } };
		Button<KickstarterLink>("KickstarterLink", null, new Rect(864f, 20f, 140f, 50f), 1f, "kickstarter button").url = "https://www.kickstarter.com/";

		// The panels are built last; each is deactivated only after all its children and links
		// exist.
		SettingsPanel();
		TipsPanel();
		CreditsPanel();
	}

	static GameObject TitleKitty(string name, Vector3 position)
	{
		GameObject kitty = Obj(name, null, position);
		// The material has no main texture here, so Screen prints "blank" for the model until
		// something sets one.
		kitty.AddComponent<Renderer>().sharedMaterial = new Material { name = "title kitty" };
		kitty.AddComponent<KittySelfRotate>();
		return kitty;
	}

	static void SettingsPanel()
	{
		GameObject panel = Obj("SettingsPanel");
		Image("SettingsPanelBG", panel.transform, new Rect(262f, 184f, 500f, 400f), 5f, "settings panel");
		SettingsPanelOKButton ok = Button<SettingsPanelOKButton>("SettingsPanelOKButton", panel.transform, new Rect(462f, 200f, 100f, 50f), 6f, "ok button");
		// Down and up colours are the same half-grey, so pressing does not change the tint.
		ok.downColor = ok.upColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		// The toggle has no parent, so it stays outside the panel it shows and hides, and it is
		// given the panel's OK button and sliders.
		ToggleSettingsPanelButton toggle = Button<ToggleSettingsPanelButton>("ToggleSettingsPanelButton", null, new Rect(20f, 680f, 64f, 64f), 1f, "settings button");
		toggle.panelRef = panel;
		toggle.panelButtons = new GUIButton[] { ok };
		toggle.panelSliders = new DratetixSlideToggleButton[] {
			Slider<ToggleSoundButton>("ToggleSoundButton", panel.transform, 480f, "Sound"),
			Slider<ToggleRecordingButton>("ToggleRecordingButton", panel.transform, 400f, "Recording"),
			Slider<ToggleTutorialButton>("ToggleTutorialButton", panel.transform, 320f, "Tutorial")
		};
		panel.SetActive(false);
	}

	static T Slider<T>(string name, Transform panel, float y, string label) where T : DratetixSlideToggleButton
	{
		// The three sliders share x 562 and a 100 by 40 rectangle, stacked 80 pixels apart at y
		// 480, 400 and 320.
		Rect rect = new Rect(562f, y, 100f, 40f);
		T slider = Image(name, panel, rect, 6f, "slider").gameObject.AddComponent<T>();
		// below the slider (z relative to it), so a press reaches the slider itself
		slider.slot = Image(name + "Slot", slider.transform, rect, -0.5f, "slider slot");
		// At local z -0.4 under the slider's 6, that is 5.6: above the slot's 5.5 and the panel
		// background's 5, still below the slider.
		slider.onSlider = Image(name + "On", slider.transform, rect, -0.4f, label + " on");
		slider.offSlider = Image(name + "Off", slider.transform, rect, -0.4f, label + " off");
		// The label sits at x 400, 20 pixels above the slider's bottom edge, halfway up its
		// 40-pixel height.
		Label(name + "Label", panel, 400f, y + 20f, 6f, label, 24);
		return slider;
	}

	static void TipsPanel()
	{
		GameObject panel = Obj("TutPanel");
		Image("TutPanelBG", panel.transform, new Rect(262f, 184f, 500f, 400f), 5f, "tips panel");
		TipSwitch tips = Obj("TipSwitch", panel.transform).AddComponent<TipSwitch>();
		// The three tips share one rectangle at z 5.5, between the background at 5 and the buttons
		// at 6.
		tips.tipObjs = new GameObject[3];
		for (int i = 0; i < 3; i++)
			tips.tipObjs[i] = Image("Tip" + (i + 1), tips.transform, new Rect(312f, 300f, 400f, 200f), 5.5f, "tip " + (i + 1)).gameObject;
		TutPanelOKButton ok = Button<TutPanelOKButton>("TutPanelOKButton", panel.transform, new Rect(462f, 200f, 100f, 50f), 6f, "ok button");
		ok.downColor = ok.upColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		ToggleTutPanelButton toggle = Button<ToggleTutPanelButton>("ToggleTutPanelButton", null, new Rect(100f, 680f, 64f, 64f), 1f, "tips button");
		toggle.panelRef = panel;
		// The toggle holds every button inside the panel, the tip arrows as well as OK; the tips
		// panel has no sliders.
		toggle.panelButtons = new GUIButton[] {
			ok,
			Button<NextTipButton>("NextTipButton", panel.transform, new Rect(700f, 370f, 50f, 50f), 6f, "next tip button"),
			Button<PreviousTipButton>("PreviousTipButton", panel.transform, new Rect(274f, 370f, 50f, 50f), 6f, "previous tip button")
		};
		toggle.panelSliders = new DratetixSlideToggleButton[0];
		panel.SetActive(false);
	}

	static void CreditsPanel()
	{
		GameObject panel = Obj("CreditsPanel");
		// CreditsDisplay sits on the panel object itself, not on a child.
		CreditsDisplay credits = panel.AddComponent<CreditsDisplay>();
		credits.panel = Image("CreditsPanelBG", panel.transform, new Rect(262f, 184f, 500f, 400f), 5f, "credits panel");
		credits.pages = new GUITexture[3];
		for (int i = 0; i < 3; i++)
			credits.pages[i] = Image("CreditsPage" + (i + 1), panel.transform, new Rect(312f, 300f, 400f, 200f), 5.5f, "credits page " + (i + 1));
		NextCreditButton next = Button<NextCreditButton>("NextCreditButton", panel.transform, new Rect(700f, 370f, 50f, 50f), 6f, "next credit button");
		PreviousCreditButton previous = Button<PreviousCreditButton>("PreviousCreditButton", panel.transform, new Rect(274f, 370f, 50f, 50f), 6f, "previous credit button");
		// The link runs both ways: both arrow buttons point at the display, and the display holds
		// both buttons' objects.
		next.credits = previous.credits = credits;
		credits.nextBtn = next.gameObject;
		credits.prevBtn = previous.gameObject;
		CloseCreditsButton close = Button<CloseCreditsButton>("CloseCreditsButton", panel.transform, new Rect(462f, 200f, 100f, 50f), 6f, "close button");
		close.creditsPanel = panel;
		close.downColor = close.upColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		// The show button has no parent, so it stays outside the panel it shows.
		Button<ShowCreditsButton>("ShowCreditsButton", null, new Rect(180f, 680f, 64f, 64f), 1f, "credits button").creditsPanel = panel;
		panel.SetActive(false);
	}

	#endregion

	#region Level 1: game

	/// <summary>
	/// Kept apart from GameScene because Bench needs its MainLogic as a return value.
	/// </summary>
	static void Game() { GameScene(); }

	static MainLogic GameScene()
	{
		GameObject pivot = Obj("CameraPivot");
		// The camera sits 2 units up on the pivot, tilted 35 degrees down; CameraControl is given
		// the pivot to move.
		GameObject cam = Obj("Main Camera", pivot.transform, new Vector3(0f, 2f, 0f));
		cam.transform.localRotation = Quaternion.Euler(35f, 0f, 0f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		CameraControl cameraControl = cam.AddComponent<CameraControl>();
		cameraControl.pivotTr = pivot.transform;
		// A child of the camera, carrying both a collider, which lets tap reach it, and a sprite,
		// which lets Screen list it.
		GameObject pause = Obj("PauseButton", cam.transform);
		pause.layer = UI_LAYER;
		pause.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
		PauseButton pauseButton = pause.AddComponent<PauseButton>();
		pauseButton.img = pause.AddComponent<SpriteRenderer>();
		pauseButton.scrnPosRatio = new Vector2(0.94f, 0.9f);

		// Built before MainLogic because the tutorial needs the kitty.
		NeoKitty kitty = Kitty();

		MainLogic main = Obj("MainLogic").AddComponent<MainLogic>();
		main.config = Config();
		// inactiveSink is set from config.cakeStartAltitude, which Config leaves at GameConfig's
		// own value.
		main.inactiveSink = new Vector3(0f, main.config.cakeStartAltitude, 0f);
		main.cakePrefab = CakePrefab();
		main.boxPrefab = BoxPrefab();
		main.fruitPrefab = FruitPrefab();
		main.coursePrefab = CoursePrefab();
		main.promptPrefab = TextPrefab("SweetPrompt", 36);
		main.scorePrefab = TextPrefab("FloatScore", 28);
		main.comboSfx = Sounds(main.gameObject, "combo", 10);
		// Two seconds, under Screen's 10-second threshold, so it is never listed as music.
		main.gameOverSfx = Sound(main.gameObject, "game over", 2f);
		// Empty parent objects for the copies MainLogic makes.
		main.cakeCacheTr = Obj("CakeCache").transform;
		main.fruitCacheTr = Obj("FruitCache").transform;
		main.courseCacheTr = Obj("CourseCache").transform;
		main.mainCamera = cameraControl;
		main.bgGroup = Backgrounds();
		main.cloudGroup = Clouds();
		main.playbackControl = Music();
		main.fireworks = Fireworks();
		main.tutorControl = Tutorial(kitty);
		main.recordBtn = Hud();

		Obj("TestDriver").AddComponent<TestDriver>();
		return main;
	}

	static GameConfig Config()
	{
		GameConfig config = new GameConfig();
		config.startingPoint = Vector3.zero;
		config.cakeInitVelocity = new Vector3(0f, 10f, 0f);
		config.fruitStartAltitude = 5f;
		// Eleven skins; the nine unlock images below follow the same names from the third skin on.
		config.kittyTextures = Textures("kitty skin ", new string[] { "Choco", "Vanilla", "MrWhite", "Hola", "Puddin", "Lucky", "Sushi", "Pan", "Batcat", "Ginger", "Milton" });
		// The counts come from GameConfig's own cakeTypesNum and fruitTypesNum, giving names like
		// "cake 1" up to "cake N".
		config.cakeTextures = Textures("cake ", Numbers(config.cakeTypesNum));
		config.fruitTextures = Textures("fruit ", Numbers(config.fruitTypesNum));
		config.boxTextures = Textures("box ", new string[] { "plain", "winged" });
		config.catUnlockImages = Textures("unlocked ", new string[] { "MrWhite", "Hola", "Puddin", "Lucky", "Sushi", "Pan", "Batcat", "Ginger", "Milton" });
		config.catUnlockLabel = new Texture { name = "new kitty label" };
		config.floatTextSprites = new Sprite[] { new Sprite { name = "nice" }, new Sprite { name = "sweet" } };
		// Box landing sounds live on an object of their own.
		config.boxLandSfx = Sounds(Obj("BoxLandSounds"), "box land", 3);
		return config;
	}

	static NeoKitty Kitty()
	{
		GameObject go = Obj("Kitty");
		go.tag = "Kitty";
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 10f;
		body.drag = 1f;
		NeoKitty kitty = go.AddComponent<NeoKitty>();
		kitty.frontCollider = go.AddComponent<SphereCollider>();
		kitty.backCollider = go.AddComponent<SphereCollider>();
		// The kitty starts 20 units below the origin.
		kitty.startPos = new Vector3(0f, -20f, 0f);
		kitty.regularScale = Vector3.one;
		kitty.slidingScale = new Vector3(1f, 0.5f, 1f);
		// The front and back spheres stay 0.4 units ahead of and behind the body, half a unit up,
		// in both poses; only the radius changes, from 0.5 to 0.25, while slidingScale halves the
		// height.
		kitty.frontCenterRegular = kitty.frontCenterSliding = new Vector3(0f, 0.5f, 0.4f);
		kitty.backCenterRegular = kitty.backCenterSliding = new Vector3(0f, 0.5f, -0.4f);
		kitty.frontRadiusRegular = kitty.backRadiusRegular = 0.5f;
		kitty.frontRadiusSliding = kitty.backRadiusSliding = 0.25f;
		// The colliders start in the regular pose.
		kitty.frontCollider.center = kitty.frontCenterRegular;
		kitty.backCollider.center = kitty.backCenterRegular;
		kitty.rainbowTrail = Obj("RainbowTrail", go.transform).AddComponent<TrailRenderer>();
		kitty.rainbowTrail.enabled = false;
		// Effect prefabs are bare named objects.
		kitty.smokePrefab = Player.MakePrefab(new GameObject("Smoke"));
		kitty.firePrefab = Player.MakePrefab(new GameObject("Fire"));
		kitty.batPrefab = Player.MakePrefab(new GameObject("Bat"));

		KittyVisual visual = go.AddComponent<KittyVisual>();
		visual.catGeo = Obj("KittyModel", go.transform);
		visual.catGeo.AddComponent<Renderer>().sharedMaterial = new Material { name = "kitty" };
		visual.animControl = go.AddComponent<Animator>();

		KittySound sound = go.AddComponent<KittySound>();
		// All of these are 0.5-second clips, numbered from 1.
		sound.sounds = Sounds(go, "meow", 8);
		sound.fallSfx = Sounds(go, "fall", 2);
		sound.failSfx = Sounds(go, "fail", 2);
		sound.runSfx = Sounds(go, "run", 2);
		sound.jumpSfx = Sounds(go, "jump", 2);
		sound.slideSfx = Sounds(go, "slide", 2);
		sound.winSfx = Sounds(go, "win", 2);
		sound.hitSfx = Sounds(go, "hit", 2);
		return kitty;
	}

	// Prefabs: templates outside the scene that MainLogic's caches and courses copy.
	static GameObject CakePrefab()
	{
		GameObject go = Obj("Cake");
		go.tag = "Cake";
		go.layer = CAKE_LAYER;
		BoxCollider box = go.AddComponent<BoxCollider>();
		// A 3-unit box centred 1.5 below the origin spans y -3 to 0, so a cake's position marks
		// its top surface.
		box.center = new Vector3(0f, -1.5f, 0f);
		box.size = new Vector3(3f, 3f, 3f);
		Cake cake = go.AddComponent<Cake>();
		cake.acceleration = new Vector3(0f, -5f, 0f);
		cake.modelObj = Model("CakeModel", go.transform, "cake");
		return Player.MakePrefab(go);
	}

	static GameObject FruitPrefab()
	{
		GameObject go = Obj("Fruit");
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		// A trigger of radius 0.6, so fruit is passed through rather than landed on.
		sphere.radius = 0.6f;
		sphere.isTrigger = true;
		Fruit fruit = go.AddComponent<Fruit>();
		fruit.floatTr = Obj("Float", go.transform).transform;
		fruit.fruitObj = fruit.modelObj = Model("FruitModel", fruit.floatTr, "fruit");
		fruit.pickupObj = Player.MakePrefab(new GameObject("Pickup"));
		// Anchors 0.8, 1 and 3 units below the fruit; the lowest is used at first.
		fruit.downAnchors = new Transform[] {
			Obj("AnchorLow", go.transform, new Vector3(0f, -0.8f, 0f)).transform,
			Obj("AnchorMed", go.transform, new Vector3(0f, -1f, 0f)).transform,
			Obj("AnchorHigh", go.transform, new Vector3(0f, -3f, 0f)).transform
		};
		fruit.downAnchor = fruit.downAnchors[0];
		fruit.minHeight = 0f;
		fruit.maxHeight = 0.5f;
		fruit.rotateSpeed = 30f;
		return Player.MakePrefab(go);
	}

	// A box whose local -z side faces the kitty: a slide box's solid front wall turns into a
	// trigger once the kitty slides, the back trigger inside tells it slid in, and the back flaps
	// stop it; a jump box is walled front and back, open on top. Side rails keep it on the cakes.
	static GameObject BoxPrefab()
	{
		GameObject go = Obj("Box");
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 10f;
		body.drag = 3f;
		SuperBox box = go.AddComponent<SuperBox>();
		box.jumpForce = 10f;
		box.hopSfx = Sound(go, "box hop", 0.3f);
		box.boxMaterial = new Material { name = "box" };
		box.flapGroups = new GameObject[0];
		GameObject rails = Obj("Rails", go.transform);
		rails.tag = "Box";
		// Two solid rails at x ±1.25, each 0.3 wide and 0.2 high along the box's 2.8 depth,
		// sharing the Box tag.
		Solid(rails, new Vector3(-1.25f, 0.1f, 0f), new Vector3(0.3f, 0.2f, 2.8f), false);
		Solid(rails, new Vector3(1.25f, 0.1f, 0f), new Vector3(0.3f, 0.2f, 2.8f), false);
		// Front and back walls at z -1.35 and 1.35, spanning y 0 to 1.2; the lid spans y 1.8 to
		// 2.0.
		box.frontPanel = Part("FrontPanel", go, "Box", new Vector3(0f, 0.6f, -1.35f), new Vector3(2.8f, 1.2f, 0.1f), false);
		box.backPanel = Part("BackPanel", go, "Box", new Vector3(0f, 0.6f, 1.35f), new Vector3(2.8f, 1.2f, 0.1f), false);
		box.topPanel = Part("TopPanel", go, "Box", new Vector3(0f, 1.9f, 0f), new Vector3(2.8f, 0.2f, 2.8f), false);
		// The top trigger fills y 1.0 to 1.4, just under the lid.
		box.topTrigger = Part("TopTrigger", go, "Untagged", new Vector3(0f, 1.2f, 0f), new Vector3(2.4f, 0.4f, 2.4f), true).AddComponent<BoxTopTrigger>();
		// Solid at first, 2 units high in the same plane as the front panel, and tagged
		// FrontTrigger.
		box.frontTrigger = Part("FrontTrigger", go, "FrontTrigger", new Vector3(0f, 1f, -1.35f), new Vector3(2.8f, 2f, 0.1f), false).AddComponent<BoxFrontTrigger>();
		// This trigger spans z -1.0 to -0.6, just inside the front wall.
		box.backTrigger = Part("BackTrigger", go, "Untagged", new Vector3(0f, 0.5f, -0.8f), new Vector3(2.4f, 1f, 0.4f), true).AddComponent<BoxBackTrigger>();
		// The bottom trigger lies under the box's floor, from y -0.6 to 0.
		box.bottomCollider = Part("BottomTrigger", go, "Untagged", new Vector3(0f, -0.3f, 0f), new Vector3(2.4f, 0.6f, 2.4f), true).AddComponent<BoxBottomTrigger>();
		// EdgeCollider is only a tagged object; no collider is added to it.
		box.edgeColliderObj = Obj("EdgeCollider", go.transform);
		box.edgeColliderObj.tag = "EdgeCollider";
		box.topFlaps = Obj("TopFlaps", go.transform);
		box.frontFlaps = Obj("FrontFlaps", go.transform);
		// The back flaps are solid at z 1.35 and rise to 1.8, above the 1.2-high back panel.
		box.backFlaps = Part("BackFlaps", go, "Box", new Vector3(0f, 0.9f, 1.35f), new Vector3(2.8f, 1.8f, 0.1f), false);
		box.wingsGroup = Obj("Wings", go.transform);
		box.wingAnims = new Animator[] {
			Obj("LeftWing", box.wingsGroup.transform).AddComponent<Animator>(),
			Obj("RightWing", box.wingsGroup.transform).AddComponent<Animator>()
		};
		return Player.MakePrefab(go);
	}

	static GameObject Part(string name, GameObject box, string tag, Vector3 center, Vector3 size, bool trigger)
	{
		// A tagged child holding a single box collider.
		GameObject go = Obj(name, box.transform);
		go.tag = tag;
		Solid(go, center, size, trigger);
		return go;
	}

	static void Solid(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		// Several calls on one object give it several colliders, as the two rails show.
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	static GameObject CoursePrefab()
	{
		GameObject go = Obj("Course");
		// Layer 2 is Unity's Ignore Raycast; the trigger keeps its default collider size.
		go.layer = 2;
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<Course>();
		return Player.MakePrefab(go);
	}

	static GameObject TextPrefab(string name, int fontSize)
	{
		GameObject go = Obj(name);
		go.AddComponent<GUIText>().fontSize = fontSize;
		// Both the prompt prefab and the score prefab carry FloatScore.
		go.AddComponent<FloatScore>();
		return Player.MakePrefab(go);
	}

	static SceneBGUpdate Backgrounds()
	{
		SceneBGUpdate bg = Obj("Backgrounds").AddComponent<SceneBGUpdate>();
		bg.backgrounds = new GameObject[3];
		string[] names = { "day", "dusk", "night" };
		for (int i = 0; i < 3; i++) bg.backgrounds[i] = Model("Background" + (i + 1), bg.transform, "background " + names[i]);
		// as SceneBGUpdate.reset leaves them: the day shown, the others clear
		bg.backgrounds[1].renderer.sharedMaterial.color = bg.backgrounds[2].renderer.sharedMaterial.color = bg.clearColor;
		return bg;
	}

	static GameObject Clouds()
	{
		GameObject clouds = Obj("Clouds");
		for (int i = 0; i < 2; i++)
		{
			// The clouds start at x -30 and -20, y 12 and 16, 40 units deep, each drifting 1.5
			// units along x.
			Vector3 start = new Vector3(-30f + 10f * i, 12f + 4f * i, 40f);
			CloudDecorate cloud = Obj("Cloud" + (i + 1), clouds.transform, start).AddComponent<CloudDecorate>();
			// One material per time of day; Screen lists each one that is not fully transparent.
			cloud.decorates = new Material[] { new Material { name = "cloud day" }, new Material { name = "cloud dusk" }, new Material { name = "cloud night" } };
			cloud.speed = new Vector3(1.5f, 0f, 0f);
			cloud.oldPos = start;
			cloud.buffer = 100f;
		}
		return clouds;
	}

	static PlaybackControl Music()
	{
		GameObject go = Obj("Music");
		PlaybackControl music = go.AddComponent<PlaybackControl>();
		// 60 seconds, long enough for Screen to report it as music.
		music.music = Sound(go, "game music", 60f);
		return music;
	}

	static FireworkControl Fireworks()
	{
		FireworkControl fireworks = Obj("Fireworks").AddComponent<FireworkControl>();
		fireworks.grandEffect = new ParticleEmitter[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject effect = Obj("GrandFirework" + (i + 1), fireworks.transform);
			fireworks.grandEffect[i] = effect.AddComponent<ParticleEmitter>();
			// Each grand effect has its own 1-second sound; the combo effect has none.
			Sound(effect, "firework", 1f);
		}
		fireworks.comboEffect = Obj("ComboFirework", fireworks.transform).AddComponent<ParticleEmitter>();
		return fireworks;
	}

	static TutorialPlayer Tutorial(NeoKitty kitty)
	{
		TouchPaw paw = Obj("TouchPaw").AddComponent<TouchPaw>();
		paw.pawTr = Obj("Paw", paw.transform).transform;
		paw.ringTr = Obj("Ring", paw.transform).transform;
		paw.paw = paw.pawTr.gameObject.AddComponent<SpriteRenderer>();
		paw.ring = paw.ringTr.gameObject.AddComponent<SpriteRenderer>();
		paw.moveUpOffset = Vector3.up;
		paw.baseScale = Vector3.one;
		// Pressed, the paw shrinks to 0.8 of its base size.
		paw.pushedScale = new Vector3(0.8f, 0.8f, 0.8f);

		TutorialPlayer tutor = Obj("TutorialPlayer").AddComponent<TutorialPlayer>();
		tutor.cat = kitty;
		tutor.paw = paw;
		// An empty texture name leaves the texture unset, so once active these show as "blank".
		tutor.tutorImg = Image("TutorialImage", tutor.transform, new Rect(312f, 450f, 400f, 200f), 6f, "");
		tutor.goalImg = Image("GoalImage", tutor.transform, new Rect(312f, 450f, 400f, 200f), 6f, "");
		tutor.tutorImg.gameObject.SetActive(false);
		tutor.goalImg.gameObject.SetActive(false);
		tutor.instructions = Textures("tutorial ", new string[] { "run: tap", "slide: hold, then release", "jump: swipe up" });
		tutor.goals = Textures("goal ", new string[] { "of a round: get into the box", "of the game: go as far as you can" });
		// Paw anchors at x 0.4 and 0.6, both at y 0.3.
		tutor.pawAnchors = new Vector3[] { new Vector3(0.4f, 0.3f, 0f), new Vector3(0.6f, 0.3f, 0f) };
		tutor.slideTriggerSpeed = 14f;
		tutor.jumpTriggerSpeed = 18f;
		return tutor;
	}

	// The HUD; returns the record buttons' group (MainLogic.recordBtn).
	static GameObject Hud()
	{
		ScoreDisplay score = Obj("ScoreDisplay").AddComponent<ScoreDisplay>();
		Image("ScoreBG", score.transform, new Rect(412f, 690f, 200f, 70f), 1f, "score background");
		score.scoreText = Label("ScoreText", score.transform, 512f, 725f, 2f, "0", 40);
		// Starts at "+0", under the total at 725.
		score.roundScoreText = Label("RoundScoreText", score.transform, 512f, 670f, 2f, "+0", 28);

		ComboDisplay combo = Obj("ComboDisplay").AddComponent<ComboDisplay>();
		combo.countImg = Image("ComboBadge", combo.transform, new Rect(40f, 600f, 100f, 100f), 1f, "");
		combo.factorImg = Image("ComboFactor", combo.transform, new Rect(150f, 620f, 60f, 60f), 1f, "");
		combo.countText = Label("ComboCount", combo.transform, 90f, 650f, 2f, "", 32);
		combo.countImages = Textures("combo badge ", Numbers(5));
		// Six factor images, x1 to x6, and five numbered badges.
		combo.factorImages = Textures("score x", new string[] { "1", "2", "3", "4", "5", "6" });

		HighscoreDisplay highscore = Obj("HighscoreDisplay").AddComponent<HighscoreDisplay>();
		Image("HighscoreBG", highscore.transform, new Rect(312f, 400f, 400f, 150f), 3f, "highscore panel");
		highscore.scoreText = Label("HighscoreText", highscore.transform, 512f, 460f, 4f, "0", 36);
		highscore.newHighscore = Image("NewHighscoreBadge", highscore.transform, new Rect(600f, 500f, 120f, 60f), 4f, "new highscore badge").gameObject;

		LowerDisplay lower = Obj("LowerDisplay").AddComponent<LowerDisplay>();
		Transform t = lower.transform;
		// below the kitty unlock prompt's image and label, which stay active once faded
		RestartButton restart = Button<RestartButton>("RestartButton", t, new Rect(412f, 215f, 200f, 60f), 4f, "restart button");
		// Restart and title buttons are flagged isAdsTrigger; resume is not.
		restart.isAdsTrigger = true;
		lower.restartButton = restart.gameObject;
		// Resume shares restart's rectangle and z.
		lower.resumeButton = Button<ResumeButton>("ResumeButton", t, new Rect(412f, 215f, 200f, 60f), 4f, "resume button").gameObject;
		Button<TitleButton>("TitleButton", t, new Rect(200f, 250f, 150f, 70f), 4f, "title button").isAdsTrigger = true;
		// forTitle false marks these copies apart from the title's buttons of the same name.
		Button<LeaderboardButton>("LeaderboardButton", t, new Rect(674f, 250f, 80f, 70f), 4f, "leaderboard button").forTitle = false;
		Button<AchievementButton>("AchievementButton", t, new Rect(764f, 250f, 80f, 70f), 4f, "achievements button").forTitle = false;
		Button<ShareButton>("ShareButton", t, new Rect(200f, 150f, 150f, 60f), 4f, "recording toggle button");
		// This group, holding the play-video button and the button after it, is what Hud returns
		// for recordBtn.
		GameObject record = Obj("RecordButtons", t);
		Button<PlayVideoButton>("PlayVideoButton", record.transform, new Rect(412f, 150f, 200f, 60f), 4f, "play video button");
		Button<EveryplayButton>("EveryplayButton", record.transform, new Rect(674f, 150f, 170f, 60f), 4f, "everyplay button");

		IntroLevelUpPrompt intro = Obj("IntroLevelUpPrompt").AddComponent<IntroLevelUpPrompt>();
		GameObject text = Obj("IntroLevelUpText", intro.transform);
		GUIText guiText = text.AddComponent<GUIText>();
		guiText.pixelOffset = new Vector2(512f, 520f);
		guiText.fontSize = 36;
		intro.promptText = text.AddComponent<IntroLevelUpPromptText>();
		// Four messages, each a line of text.
		intro.messages = new string[] { "Intro complete!", "Level up: winged slide box", "Level up: jump box", "Level up: winged jump box" };
		return record;
	}

	#endregion

	#region Level 2: test bench

	// The bench: the game scene (SuperBox reads MainLogic), then TestControl's box on a floor
	// away from the courses, a cat body carrying TestCat beside it, and SuperBoxTest.
	static void Bench()
	{
		MainLogic main = GameScene();
		// 60 units behind the origin.
		Vector3 at = new Vector3(0f, 0f, -60f);
		GameObject floor = Obj("BenchFloor", null, at);
		floor.tag = "Cake";
		// A floor tagged Cake, 40 wide and 10 deep, whose top is at y 0 like a cake's.
		Solid(floor, new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 10f), false);

		// Turned 90 degrees about y, so the box's local -z front faces -x, toward the cat 6 units
		// along that side.
		GameObject box = UnityEngine.Object.Instantiate(main.boxPrefab, at, Quaternion.Euler(0f, 90f, 0f)) as GameObject;
		box.name = "SuperBox";
		GameObject cat = Obj("Cat", null, at + new Vector3(-6f, 0.6f, 0f));
		// The cat sits 0.6 up, on the floor's side of the box, with drag 0.5.
		cat.AddComponent<Rigidbody>().drag = 0.5f;
		cat.AddComponent<SphereCollider>();
		cat.AddComponent<TestCat>();

		TestControl control = Obj("TestControl").AddComponent<TestControl>();
		control.superBox = box.GetComponent<SuperBox>();
		control.cat = cat.rigidbody;
		// SuperBoxTest shares TestControl's box.
		Obj("SuperBoxTest").AddComponent<SuperBoxTest>().superBox = control.superBox;
	}

	#endregion

	#region Building blocks

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// With no parent, the local position is the world position; it defaults to the origin.
		go.transform.localPosition = position;
		return go;
	}

	static GameObject Model(string name, Transform parent, string material)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Renderer>().sharedMaterial = new Material { name = material };
		return go;
	}

	// A GUI image: its rect in pixels of the 1024 x 768 screen, drawn above lower z.
	static GUITexture Image(string name, Transform parent, Rect inset, float z, string texture)
	{
		// The z set here decides Screen's order and which image draws on top.
		GUITexture image = Obj(name, parent, new Vector3(0f, 0f, z)).AddComponent<GUITexture>();
		image.pixelInset = inset;
		// An empty name leaves the texture unset, which Screen prints as "blank".
		if (texture != "") image.texture = new Texture { name = texture };
		return image;
	}

	static GUIText Label(string name, Transform parent, float x, float y, float z, string text, int fontSize)
	{
		GUIText label = Obj(name, parent, new Vector3(0f, 0f, z)).AddComponent<GUIText>();
		// pixelOffset is the text's point on the 1024 by 768 screen.
		label.pixelOffset = new Vector2(x, y);
		label.text = text;
		label.fontSize = fontSize;
		return label;
	}

	static T Button<T>(string name, Transform parent, Rect inset, float z, string texture) where T : GUIButton
	{
		// The button shares its image's object, so Where finds it as a GUI element.
		return Image(name, parent, inset, z, texture).gameObject.AddComponent<T>();
	}

	static AudioSource Sound(GameObject on, string clip, float length)
	{
		AudioSource source = on.AddComponent<AudioSource>();
		// The length matters: Screen treats clips of 10 seconds or more as music.
		source.clip = new AudioClip { name = clip, length = length };
		return source;
	}

	static AudioSource[] Sounds(GameObject on, string clip, int count)
	{
		AudioSource[] sounds = new AudioSource[count];
		// Names are numbered from 1, "combo 1" onward, each 0.5 seconds long.
		for (int i = 0; i < count; i++) sounds[i] = Sound(on, clip + " " + (i + 1), 0.5f);
		return sounds;
	}

	static Texture[] Textures(string prefix, string[] names)
	{
		Texture[] textures = new Texture[names.Length];
		for (int i = 0; i < names.Length; i++) textures[i] = new Texture { name = prefix + names[i] };
		return textures;
	}

	static string[] Numbers(int count)
	{
		string[] numbers = new string[count];
		// "1" up to count; a count of 0 gives an empty array.
		for (int i = 0; i < count; i++) numbers[i] = (i + 1).ToString();
		return numbers;
	}

	#endregion
}

/*
 * Builds the whole game scene in code and returns its root. Two roots are made inactive first:
 * Prefabs, which stays off so the templates under it never wake, and Scene, under which the
 * managers, world, power-ups, UI, cameras and both directors are created and wired. Scene is
 * switched on only after every reference is set, so its components wake onto a complete graph, and
 * one EngineHost.Step follows. GameData is built before GameDirector, and the UI before the
 * cameras and directors that take its screens. The helpers below make named nodes and fill the
 * data with fixed values.
 */
using System;
using UnityEngine;

/// <summary>
/// The host's part: what the .unity scene and its prefabs would hold, built in code under an
/// inactive root and then activated. Plain values; blank placeholders stand for the art.
/// </summary>
public static partial class Scene
{
	/// <summary>
	/// Layer indices start at 8, past the layers Unity reserves for itself.
	/// </summary>
	public const int GroundLayer = 8, TriggerLayer = 9, ForkLayer = 10, CoinLayer = 11;
	/// <summary>
	/// Order matters: index 0 is the free character, and each later one costs 500 times its index
	/// in coins, so Momo at index 4 costs 2000.
	/// </summary>
	public static readonly string[] CharacterNames = { "Kiko", "Lulu", "Tiko", "Pepe", "Momo" };

	/// <summary>
	/// Top object of the game scene, switched on only at the end of Build.
	/// </summary>
	public static GameObject root;
	/// <summary>Prefabs live under this inactive object, so they never wake.</summary>
	public static GameObject prefabs;

	public static GameObject Build()
	{
		// The host is reset before any object is made.
		EngineHost.Reset();
		prefabs = new GameObject("Prefabs");
		// Both roots stay off while they are built, so nothing added under them wakes before the
		// wiring is done.
		prefabs.SetActive(false);
		root = new GameObject("Scene");
		root.SetActive(false);

		GameObject[] characters = new GameObject[CharacterNames.Length];
		for (int i = 0; i < characters.Length; i++)
			characters[i] = CharacterPrefab(CharacterNames[i], i == 0 ? SellMode.Free : SellMode.BuyableWithInGameCoins, 500 * i);

		// GameData first: its Start loads the saved data that GameDirector's Start uses.
		GameDataObject();
		GameDirector gameDirector = Add<GameDirector>(root, "GameDirector");
		gameDirector.characters = characters;
		gameDirector.skyDome = Add<SkyDome>(root, "SkyDome");
		// Clips of 60 seconds made by Sound.
		gameDirector.menuMusic = Sound("MenuMusic", 60);
		gameDirector.inGameMusic = Sound("InGameMusic", 60);

		Add<Localization>(root, "Localization");
		BuildManagers();
		WorldDirector world = BuildWorld();
		PowerUpManager powerUps = BuildPowerUpManager();
		// The UI is built before the cameras and directors, because BuildCameras and the single
		// director take its objects.
		UIManager ui = BuildUI();

		GameObject directors = Node("Directors", root);
		// ActiveDirector sits on the Directors node itself, and the single and race directors are
		// its children.
		ActiveDirector active = directors.AddComponent<ActiveDirector>();
		active.camera_director = BuildCameras(ui);
		active.single_director = Add<SingleDirector>(directors, "SingleDirector");
		active.multi_director = Add<MultiDirector>(directors, "MultiDirector");
		// Both directors share one world and one power-up manager; each gets its own AudioGroup
		// with a fresh AudioSource.
		foreach (XDirector director in new XDirector[] { active.single_director, active.multi_director })
		{
			director.world = world;
			director.powerupManager = powerUps;
			director.REBORN_AUTODRIVE_TIME = 3f;
			director.audioGroup = Add<AudioGroup>(director.gameObject, "AudioGroup");
			director.audioGroup.source = director.audioGroup.gameObject.AddComponent<AudioSource>();
		}
		active.single_director.menu = ui.mainMenuUIState;
		// One bottom-left container, with the arrow keys for moving and Space as fire.
		active.single_director.playerContainers = new PlayerContainer[] { Container(directors, "SinglePlayer", PlayerContainer.Position.BottomLeft, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Space) };
		BuildRace(active, ui);
		Extras(ui);

		// Switching root on wakes everything beneath it at once; the Step that follows gives the
		// scene a frame before any command runs.
		root.SetActive(true);
		EngineHost.Step();
		return root;
	}

	/// <summary>The other components: touch, RandomRotate, the debug helpers (SceneExtras.cs).</summary>
	static partial void Extras(UIManager ui);

	// ---- building blocks ----

	public static GameObject Node(string name, GameObject parent)
	{
		// A null parent leaves the node at the top of the hierarchy.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		// Each component gets its own child node, and that node's name is the one FindActive and
		// Screen match on.
		return Node(name, parent).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>An NGUI button: a collider and the relay that sends functionName to target.</summary>
	public static GameObject Button(GameObject parent, string name, GameObject target, string functionName)
	{
		// The BoxCollider is what a GUI camera hits; UIButtonMessage then relays the click to
		// functionName on target, the same path Runner's click command drives through OnClick.
		GameObject go = Node(name, parent);
		go.AddComponent<BoxCollider>();
		UIButtonMessage relay = go.AddComponent<UIButtonMessage>();
		relay.target = target;
		relay.functionName = functionName;
		return go;
	}

	/// <summary>Buttons sending NAMEButtonPressed to their screen.</summary>
	static void ScreenButtons(GameObject screen, params string[] names)
	{
		// For example, ScreenButtons(shop, "Back") makes a "Back" button that sends
		// BackButtonPressed to the shop.
		foreach (string name in names)
			Button(screen, name, screen, name + "ButtonPressed");
	}

	public static AudioClip Sound(string name, float seconds = 0.5f)
	{
		// One channel at 100 samples a second, so 60 seconds gives 6000 samples; the int cast
		// truncates any fraction of a sample.
		return AudioClip.Create(name, (int)(seconds * 100), 1, 100, false, false);
	}

	/// <summary>A clip of that length sending (function, time) events.</summary>
	public static AnimationClip Clip(string name, float length, WrapMode wrap, params object[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.wrapMode = wrap;
		// Events alternate name and time, and a trailing name with no time is dropped: ("Jump",
		// 0.2f, "Land") adds only Jump at 0.2.
		for (int i = 0; i + 1 < events.Length; i += 2)
		{
			AnimationEvent e = new AnimationEvent();
			e.functionName = (string)events[i];
			e.time = Convert.ToSingle(events[i + 1]);
			clip.AddEvent(e);
		}
		return clip;
	}

	static ParticleSystem Particles(GameObject parent, string name)
	{
		ParticleSystem ps = Add<ParticleSystem>(parent, name);
		// Particles start only when the game plays them.
		ps.playOnAwake = false;
		return ps;
	}

	static Camera CameraNode(GameObject parent, string name)
	{
		return Add<Camera>(parent, name);
	}

	static T Screen<T>(GameObject parent, string name) where T : UIState
	{
		// The screen's node is switched off before its component is added, so the screen starts
		// closed and its OnEnable runs only when the UI opens it.
		GameObject go = Node(name, parent);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// ---- managers ----

	static void GameDataObject()
	{
		GameObject go = Node("GameData", root);
		GameData data = go.AddComponent<GameData>();
		// RollingStartBonus looks up upgrades by (int)Upgrade.Types, and ShopUIState maps row i to
		// upgrades[i], so this order must follow that enum; a mismatch makes RollingStartBonus's
		// as-cast null. Each level table has four entries, one more than the maxLevel of 3,
		// matching the four prices.
		data.upgrades = new Upgrade[]
		{
			Upgrade<NewFruitsUpgrade>(go, "NewFruits", 3, u => u.probabilities = new[] { Prob(1, 0, 0, 0), Prob(6, 3, 1, 0), Prob(6, 3, 2, 1) }),
			Upgrade<ShieldDurationUpgrade>(go, "ShieldDuration", 3, u => u.durations = new float[] { 0, 2, 4, 6 }),
			Upgrade<MangoSaladDurationUpgrade>(go, "BananaSplitDuration", 3, u => u.durations = new float[] { 0, 2, 4, 6 }),
			Upgrade<MagnetDurationUpgrade>(go, "MagnetDuration", 3, u => u.durations = new float[] { 0, 2, 4, 6 }),
			Upgrade<BurstDurationUpgrade>(go, "BurstDuration", 3, u => u.durations = new float[] { 0, 1, 2, 3 }),
			Upgrade<SuperRollingUpgrade>(go, "SuperRolling", 3, u => u.distanceBonus = new float[] { 0, 100, 200, 300 }),
			Upgrade<PowerUpsProbabilityUpgrade>(go, "PowerUpsProbability", 3, u => u.probabilities = new float[] { 0.5f, 0.6f, 0.7f, 0.8f }),
			Upgrade<ExtraLifeDiscountUpgrade>(go, "ExtraLifeDiscount", 3, u => u.discountsPercentage = new float[] { 0, 10, 20, 30 }),
			Upgrade<RollingStartDiscountUpgrade>(go, "RollingStartDiscount", 3, u => u.discountsPercentage = new float[] { 0, 10, 20, 30 }),
			Upgrade<FruitsDistancesUpgrade>(go, "FruitsDistances", 3, u => u.probabilities = new[] { Dist(0, 500, 1000, 2000), Dist(0, 400, 800, 1500), Dist(0, 300, 600, 1000), Dist(0, 200, 400, 800) }),
		};
		// Its sprint distance is 200 plus SuperRolling's current bonus, which comes from the 0–300
		// table above: with a bonus of 100, the sprint covers 300.
		RollingStartBonus rolling = Bonus<RollingStartBonus>(go, "RollingStart", 300, 10);
		rolling.distance = 200;
		rolling.speedMultiplier = 3;
		MangoSaladBonus salad = Bonus<MangoSaladBonus>(go, "MangoSalad", 200, 10);
		salad.baseDuration = 10;
		SlowMotionBonus slow = Bonus<SlowMotionBonus>(go, "SlowMotion", 200, 10);
		slow.duration = 5;
		// Shop rows follow this order: rolling start, extra life, mango salad, slow motion.
		data.bonuses = new Bonus[] { rolling, Bonus<ExtraLifeBonus>(go, "ExtraLife", 400, 10), salad, slow };
	}

	/// <summary>
	/// The keys come from id: "NewFruits" gives NewFruitsDescription and NewFruitsIcon. The prices
	/// sit on an UpgradePrices component on the same node.
	/// </summary>
	static T Upgrade<T>(GameObject parent, string id, int maxLevel, Action<T> levels) where T : Upgrade
	{
		GameObject go = Node(id, parent);
		T upgrade = go.AddComponent<T>();
		upgrade.nameID = id;
		upgrade.descriptionID = id + "Description";
		upgrade.iconNameID = id + "Icon";
		upgrade.maxLevel = maxLevel;
		upgrade.prices = go.AddComponent<UpgradePrices>();
		// Every upgrade gets the same four prices, cheapest first.
		upgrade.prices.prices = new float[] { 250, 1000, 2500, 5000 };
		// levels runs last, so it can override anything set above.
		levels(upgrade);
		return upgrade;
	}

	static NewFruitsUpgrade.Prob Prob(params float[] p)
	{
		NewFruitsUpgrade.Prob prob = new NewFruitsUpgrade.Prob();
		prob.probability = p;
		return prob;
	}

	static FruitsDistancesUpgrade.Dist Dist(params float[] d)
	{
		FruitsDistancesUpgrade.Dist dist = new FruitsDistancesUpgrade.Dist();
		dist.distance = d;
		return dist;
	}

	static T Bonus<T>(GameObject parent, string id, float price, int max) where T : Bonus
	{
		// Uses the same key pattern as Upgrade; max becomes maxPermitted.
		T bonus = Add<T>(parent, id);
		bonus.nameID = id;
		bonus.descriptionID = id + "Description";
		bonus.iconNameID = id + "Icon";
		bonus.basePrice = price;
		bonus.maxPermitted = max;
		return bonus;
	}

	static void BuildManagers()
	{
		StoreManager store = Add<StoreManager>(root, "StoreManager");
		// Each pack grants its coins when bought, and its store id is the lower-cased local id, so
		// PackBig gives packbig.
		store.storeItemInfos = new StoreItemInfo[]
		{
			Pack("PackSmall", 1000), Pack("PackMedium", 5000), Pack("PackBig", 12000),
		};

		SocialManager social = Add<SocialManager>(root, "SocialManager");
		social.achievementReward = 0.1f;
		// Thresholds are kept as text, e.g. "1000" for total distance.
		social.achievementInfos = new AchievementInfos[]
		{
			Achievement("AchRun1000", AchievementData.Types.TotalDistance, "1000"),
			Achievement("AchFruits500", AchievementData.Types.TotalFruits, "500"),
			Achievement("AchPlay10", AchievementData.Types.GamesPlayed, "10"),
		};

		GameObject misc = Node("MiscManagers", root);
		// The three managers and VersionNumber are all added to the one MiscManagers node.
		MiscManagers managers = misc.AddComponent<MiscManagers>();
		managers.p_langManager = misc.AddComponent<Lang>();
		managers.p_fontSwapper = misc.AddComponent<FontSwapper>();
		managers.p_Metro = misc.AddComponent<Metro>();
		misc.AddComponent<VersionNumber>();

		MaterialImpactManager impacts = Add<MaterialImpactManager>(root, "MaterialImpactManager");
		// The only ground entry, keyed by the physic material name "Grass".
		MaterialImpactManager.GroundImpact ground = new MaterialImpactManager.GroundImpact();
		ground.physicMaterialName = "Grass";
		ground.footstepSound = Sound("Step");
		ground.landingSound = Sound("Land");
		ground.slideSound = Sound("Slide");
		ground.footstepParticleMaterial = new Material((Shader)null);
		impacts.grounds = new[] { ground };

		TouchInputFromDLL touch = Add<TouchInputFromDLL>(root, "TouchInput");
		// activeTouches starts as an empty list, not null.
		touch.activeTouches = new System.Collections.Generic.List<MyTouch>();
	}

	static StoreItemInfo Pack(string id, int coins)
	{
		StoreItemInfo info = new StoreItemInfo();
		info.localID = id;
		info.nameID = id;
		info.descriptionID = id + "Description";
		info.iconNameID = id + "Icon";
		info.metroStoreID = id.ToLowerInvariant();
		info.maxOwnable = 0;
		info.coinToAssignWhenPurchased = coins;
		return info;
	}

	static AchievementInfos Achievement(string id, AchievementData.Types type, string amount)
	{
		AchievementInfos info = new AchievementInfos();
		info.localID = id;
		info.type = type;
		info.numericValue = amount;
		return info;
	}

	static PowerUpManager BuildPowerUpManager()
	{
		PowerUpManager p = Add<PowerUpManager>(root, "PowerUpManager");
		p.magniteAttractionMultiplier = 1.5f;
		p.shieldBaseDuration = 5; p.shieldMultiplayerDuration = 5;
		p.doubleCoinsBaseDuration = 10; p.burstBaseDuration = 3; p.magnetBaseDuration = 8;
		p.speedMin = 0.6f; p.speedMax = 1.6f; p.speedFinish = 1f;
		p.speedUp = 1.5f; p.speedUpStepAmount = 0.1f; p.speedUpStepDuration = 0.5f; p.speedUpStepMin = 1f;
		p.speedDown = 0.6f; p.speedDownStepAmount = 0.1f; p.speedDownStepDuration = 0.5f; p.speedDownStepMin = 1f;
		p.chargeUp = 0.1f; p.chargeDownPerSec = 0.2f; p.chargeTime = 3f; p.chargeTimeScale = 1f; p.chargeCooldown = 0.1f;
		p.chargeMin = 0.8f; p.chargeMax1from = 0.8f; p.chargeMax1to = 1.2f; p.chargeMax2from = 0.9f; p.chargeMax2to = 1.4f;
		p.packCollectCooldown = 1f;
		p.multiAutoChangeLaneModifier = 1f;
		return p;
	}

	static CameraDirector BuildCameras(UIManager ui)
	{
		CameraDirector cameras = Add<CameraDirector>(root, "CameraDirector");
		// The single and multi sets each hold one Camera; the multi set starts off, so the single
		// view is the one active at start.
		cameras.single = Node("SingleCameras", cameras.gameObject);
		CameraNode(cameras.single, "Camera");
		cameras.multi = Node("MultiCameras", cameras.gameObject);
		CameraNode(cameras.multi, "Camera");
		cameras.multi.SetActive(false);
		// general_gui is the UI root itself, and it gets its own GUICamera.
		cameras.general_gui = ui.gameObject;
		CameraNode(ui.gameObject, "GUICamera");
		cameras.sideBars = Node("SideBars", cameras.gameObject);
		return cameras;
	}

	/// <summary>
	/// A player's container (outside the camera sets, which CameraDirector switches off): its camera rig (FollowCharacterSpline with the MainCameraManager and
	/// its camera), GUI camera and the Player with its keys.
	/// </summary>
	public static PlayerContainer Container(GameObject parent, string name, PlayerContainer.Position position, KeyCode up, KeyCode down, KeyCode left, KeyCode right, KeyCode fire)
	{
		// The rig: CameraPath follows the spline, MainCameraManager sits 3 up and 6 back from it,
		// and the Camera sits below that. The camera's CameraManager is shared by the container
		// and the MainCameraManager.
		GameObject go = Node(name, parent);
		PlayerContainer pc = go.AddComponent<PlayerContainer>();
		pc.screenPosition = position;
		GameObject rig = Node("CameraPath", go);
		FollowCharacterSpline follow = rig.AddComponent<FollowCharacterSpline>();
		GameObject cameraManager = Node("MainCameraManager", rig);
		cameraManager.transform.localPosition = new Vector3(0, 3, -6);
		MainCameraManager mcm = cameraManager.AddComponent<MainCameraManager>();
		// The curve rises from 0 to 1 at 0.5 and falls back to 0 at 1.
		mcm.bouncingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		mcm.cameraTarget = Node("CameraTarget", rig).transform;
		GameObject cam = Node("Camera", cameraManager);
		cam.AddComponent<Camera>();
		pc.playerCamera = cam.AddComponent<CameraManager>();
		mcm.mainCamera = pc.playerCamera;
		GameObject gui = Node("GUICamera", go);
		gui.AddComponent<Camera>();
		pc.guiCamera = gui.AddComponent<UICamera>();
		Player player = Add<Player>(go, "Player");
		// The Player follows the same spline rig that carries its camera.
		player.followCharacterSpline = follow;
		player.KeyUp = up; player.KeyDown = down; player.KeyLeft = left; player.KeyRight = right;
		// Both fire actions use the one fire key.
		player.KeyFire = fire; player.KeyFire2 = fire;
		return pc;
	}
}

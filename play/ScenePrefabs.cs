using UnityEngine;

/// <summary>
/// The prefabs of the scene: characters, track segments, fruits and power-ups. Each is kept
/// under the inactive Prefabs object.
/// </summary>
public static partial class Scene
{
	public const float SegmentLength = 60f;

	static GameObject Prefab(string name)
	{
		return Node(name, prefabs);
	}

	/// <summary>
	/// A runner: controller, mover, effects and sounds on the root, the graphic child with the
	/// clips (and their animation events), the coin collector and the magnet.
	/// </summary>
	static GameObject CharacterPrefab(string name, SellMode sellMode, int price)
	{
		GameObject go = Prefab(name);
		CharacterInfos infos = go.AddComponent<CharacterInfos>();
		infos.nameID = name;
		infos.sellMode = sellMode;
		infos.storeItemID = name.ToLowerInvariant();
		infos.coinMangos = price;

		MegaMovePlayer mover = go.AddComponent<MegaMovePlayer>();
		mover.raycastMask = 1 << GroundLayer;
		go.AddComponent<MegaShapeFollow>();
		go.AddComponent<SwipeDetector>();

		GameObject gfx = Node("gfx", go);
		Add<SkinnedMeshRenderer>(gfx, "body").sharedMaterial = new Material((Shader)null) { name = name + "Skin" };
		Animation animation = gfx.AddComponent<Animation>();
		Animations clips = new Animations();
		clips.idleMenu = Clip("idleMenu", 2f, WrapMode.Loop);
		clips.startRun = Clip("startRun", 0.5f, WrapMode.Once, "OnStartAnimationEnd", 0.5f);
		clips.run = Clip("run", 0.6f, WrapMode.Loop, "EmitLeftStepParticle", 0.1f, "EmitRightStepParticle", 0.4f);
		clips.jump = new[] { Clip("jump", 0.8f, WrapMode.ClampForever) };
		clips.jumpLand = new[] { Clip("jumpLand", 0.2f, WrapMode.Once, "EmitLandingParticle", 0f, "JumpLandAnimationEnded", 0.2f) };
		clips.crouch = Clip("crouch", 0.8f, WrapMode.Once, "OnCrouchAnimationEnded", 0.8f);
		clips.liana = Clip("liana", 1f, WrapMode.Loop);
		clips.death = Clip("death", 1f, WrapMode.ClampForever, "OnDeadAnimationEnded", 1f);
		clips.deathStumble = Clip("deathStumble", 1f, WrapMode.ClampForever, "OnDeadAnimationEnded", 1f);
		clips.deathFall = Clip("deathFall", 1f, WrapMode.ClampForever, "OnDeadAnimationEnded", 1f);
		clips.selectionIn = Clip("selectionIn", 0.5f, WrapMode.Once, "OnSelectionInAnimationEnd", 0.5f);
		clips.selectionOut = Clip("selectionOut", 0.5f, WrapMode.Once, "OnSelectionOutAnimationEnd", 0.5f);
		clips.win = Clip("win", 1f, WrapMode.Loop);
		clips.lose = Clip("lose", 1f, WrapMode.Loop);
		foreach (AnimationClip clip in new[] { clips.idleMenu, clips.startRun, clips.run, clips.jump[0], clips.jumpLand[0], clips.crouch, clips.liana, clips.death, clips.deathStumble, clips.deathFall, clips.selectionIn, clips.selectionOut, clips.win, clips.lose })
			animation.AddClip(clip, clip.name);

		MainCharacterSounds sounds = go.AddComponent<MainCharacterSounds>();
		sounds.audioSource = go.AddComponent<AudioSource>();
		sounds.coinAudioSource = Add<AudioSource>(go, "coinAudio");
		sounds.changeLaneSounds = new[] { Sound("ChangeLane") };
		sounds.jumpSounds = new[] { Sound("Jump") };
		sounds.hitSounds = new[] { Sound("Hit") };
		sounds.tripSounds = new[] { Sound("Trip") };
		sounds.splashSounds = new[] { Sound("Splash") };
		sounds.fallSounds = new[] { Sound("Fall") };
		sounds.coinCollected = Sound("Coin");
		sounds.startingSound = Sound("Start");

		MainCharacterParticles particles = go.AddComponent<MainCharacterParticles>();
		particles.rightDirtParticle = Particles(go, "rightDirt");
		particles.leftDirtParticle = Particles(go, "leftDirt");
		particles.landingParticle = Particles(go, "landing");
		particles.waterSplashParticle = Particles(go, "waterSplash");
		particles.eyeCollisionParticle = Particles(go, "eyeCollision");
		particles.footCollisionParticle = Particles(go, "footCollision");
		go.AddComponent<MainCharacterAchievement>();

		MainCharacterController controller = go.AddComponent<MainCharacterController>();
		controller.jumpSpeed = 12f;
		controller.fromJumpToCrouchSpeed = -20f;
		controller.gfx = gfx;
		controller.animations = clips;
		controller.lianaAnchor = Node("lianaAnchor", go).transform;
		controller.lianaAnchor.localPosition = new Vector3(0, 2.2f, 0);
		controller.cameraTarget = Node("cameraTarget", go).transform;
		controller.terrainTriggerLayer = 1 << TriggerLayer;
		controller.forkTriggerLayer = 1 << ForkLayer;
		controller.coinTriggerLayer = 1 << CoinLayer;
		controller.autoDrivingObstacleCollisionMask = 1 << TriggerLayer;

		GameObject collector = Node("coinCollector", go);
		collector.tag = "CoinCollector";
		collector.layer = CoinLayer;
		SphereCollider collect = collector.AddComponent<SphereCollider>();
		collect.isTrigger = true;
		collect.radius = 1f;
		collect.center = new Vector3(0, 1, 0);
		GameObject magnet = Node("magnet", go);
		SphereCollider magnetCollider = magnet.AddComponent<SphereCollider>();
		magnetCollider.isTrigger = true;
		magnetCollider.radius = 12f;
		magnetCollider.enabled = false;
		controller.magnetCollider = magnetCollider;

		MainCharacterGraphicAnimationEventBroadcaster broadcaster = gfx.AddComponent<MainCharacterGraphicAnimationEventBroadcaster>();
		broadcaster.mainCharController = controller;
		broadcaster.mainCharParticle = particles;
		broadcaster.mainCharacterSounds = sounds;

		MainCharacterPowerUpEffects powerUps = go.AddComponent<MainCharacterPowerUpEffects>();
		powerUps.magnetFeedbackEffect = Particles(go, "magnetFeedback");
		powerUps.doubleCoinsFeedbackEffect = Particles(go, "doubleCoinsFeedback");
		powerUps.shieldFeedbackEffect = new Material((Shader)null) { name = "Shield" };
		powerUps.burstFeedbackEffect = new Material((Shader)null) { name = "Burst" };
		powerUps.stunnedStars = Node("stunnedStars", go);
		powerUps.speedFx = Node("speedFx", go);
		GameObject invulnerability = Node("invulnerabilityFx", go);
		Particles(invulnerability, "sparks");
		powerUps.invulnerabilityFx = invulnerability.AddComponent<CharacterFX>();

		MainCharacterBonusEffects bonuses = go.AddComponent<MainCharacterBonusEffects>();
		bonuses.rollingStartFeedbackEffect = new Material((Shader)null) { name = "RollingStart" };
		bonuses.extraLifeFeedbackEffect = new Material((Shader)null) { name = "ExtraLife" };
		bonuses.mangoSaladFeedbackEffect = Particles(go, "mangoSaladFeedback");
		return go;
	}

	/// <summary>A pickup with its trigger and a particle child, as GameItem expects.</summary>
	static T Item<T>(string name, int layer) where T : Component
	{
		GameObject go = Prefab(name);
		go.layer = layer;
		SphereCollider trigger = go.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 0.5f;
		Add<MeshRenderer>(go, "mesh");
		Particles(go, "particles");
		T item = go.AddComponent<T>();
		GameItem gameItem = item as GameItem;
		if (gameItem != null)
		{
			gameItem.gfx = go.GetComponentsInChildren<Renderer>(true);
			gameItem.other = new Component[0];
		}
		return item;
	}

	static WorldDirector BuildWorld()
	{
		CoinManager coins = Add<CoinManager>(root, "CoinManager");
		coins.gameObject.AddComponent<MegaShapeFollow>();
		Coin.Types[] fruitTypes = { Coin.Types.Mango, Coin.Types.Banana, Coin.Types.Papaya, Coin.Types.Pineapple };
		coins.coinPrefabs = new Coin[fruitTypes.Length];
		for (int i = 0; i < fruitTypes.Length; i++)
		{
			coins.coinPrefabs[i] = Item<Coin>(fruitTypes[i].ToString(), CoinLayer);
			coins.coinPrefabs[i].type = fruitTypes[i];
		}
		PowerUp.Types[] powerUpTypes = (PowerUp.Types[])System.Enum.GetValues(typeof(PowerUp.Types));
		coins.bonusPrefabs = new PowerUp[powerUpTypes.Length];
		for (int i = 0; i < powerUpTypes.Length; i++)
		{
			coins.bonusPrefabs[i] = Item<PowerUp>(powerUpTypes[i].ToString(), CoinLayer);
			coins.bonusPrefabs[i].type = powerUpTypes[i];
		}
		coins.elementPrefabs = new Element[0];
		coins.packPrefabs = new Pack[0];
		RacePrefabs(coins);

		GameObject worldObject = Node("World", root);
		WorldDirector world = worldObject.AddComponent<WorldDirector>();
		world.lanesOffsets = new float[] { -2f, 0f, 2f };
		world.environments = new[] { Environment(world, "Jungle"), Environment(world, "Beach") };
		return world;
	}

	static Environment Environment(WorldDirector world, string name)
	{
		Environment environment = Add<Environment>(world.gameObject, name);
		environment.ambience = environment.gameObject.AddComponent<AudioSource>();
		environment.ambience.clip = Sound(name + "Ambience", 30);
		environment.minEnvironmentSegments = 4;
		environment.maxEnvironmentSegments = 6;
		environment.segments = new[] { Segment(name + "Straight") };
		environment.lastSegment = Segment(name + "Last");
		environment.tutorialSegments = new Segment[0];
		RaceEnvironment(environment);
		return environment;
	}

	/// <summary>
	/// A straight piece of track: its spline, the ground under the three lanes, a coin pattern and
	/// a power-up place.
	/// </summary>
	static Segment Segment(string name)
	{
		GameObject go = Prefab(name);
		Segment segment = go.AddComponent<Segment>();
		segment.spline = Add<MegaShape>(go, "spline");
		segment.spline.knots = new[] { Vector3.zero, new Vector3(0, 0, SegmentLength) };
		segment.cameraDummy = Node("cameraDummy", go).transform;
		GameObject ground = Node("ground", go);
		ground.layer = GroundLayer;
		BoxCollider box = ground.AddComponent<BoxCollider>();
		box.center = new Vector3(0, -0.5f, SegmentLength / 2);
		box.size = new Vector3(8, 1, SegmentLength);
		box.sharedMaterial = new PhysicMaterial("Grass");

		CoinSpawner spawner = go.AddComponent<CoinSpawner>();
		spawner.coinPatterns = new[] { Pattern(Line(10, 30, 1, false)), Pattern(Line(15, 35, 0, false), Line(40, 50, 2, false)) };
		PowerUpPlacer place = new PowerUpPlacer();
		place.lane = 1;
		place.dist = 45;
		place.height = 1;
		spawner.powerUpPlacers = new[] { place };
		spawner.elementPlacers = new ElementPlacer[0];
		spawner.packPlacers = new PackPlacer[0];
		return segment;
	}

	/// <summary>Packs, elements and their spawns (SceneRace.cs).</summary>
	static partial void RacePrefabs(CoinManager coins);
	/// <summary>What a race meets on an environment's segments: pack and element places, the finish line.</summary>
	static partial void RaceEnvironment(Environment environment);

	static CoinPattern Pattern(params CoinLine[] lines)
	{
		CoinPattern pattern = new CoinPattern();
		pattern.coinLines = lines;
		return pattern;
	}

	static CoinLine Line(float start, float end, int lane, bool jump)
	{
		CoinLine line = new CoinLine();
		line.start = start;
		line.end = end;
		line.lane = lane;
		line.jumpLine = jump;
		return line;
	}
}

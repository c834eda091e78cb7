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
		controller.speedIncrement = 0.5f;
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
		// The power-ups of a single-player run (the race has packs instead).
		PowerUp.Types[] powerUpTypes = { PowerUp.Types.Shield, PowerUp.Types.Magnet, PowerUp.Types.DoublesCoins, PowerUp.Types.Burst };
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

	/// <summary>
	/// An environment opens with a straight segment, then random ones of its kinds (straight,
	/// low and high obstacle, hole, fork, liana), and closes with its last segment. The first run
	/// starts with the tutorial segments (change lane, jump, slide).
	/// </summary>
	static Environment Environment(WorldDirector world, string name)
	{
		Environment environment = Add<Environment>(world.gameObject, name);
		environment.ambience = environment.gameObject.AddComponent<AudioSource>();
		environment.ambience.clip = Sound(name + "Ambience", 30);
		environment.minEnvironmentSegments = 4;
		environment.maxEnvironmentSegments = 6;
		environment.segments = new[] { Straight(name + "Straight"), Straight(name + "Straight2"), LowObstacle(name + "Low"), HighObstacle(name + "High"), Hole(name + "Hole"), ForkSegment(name + "Fork"), LianaSegment(name + "Liana") };
		environment.lastSegment = Straight(name + "Last");
		environment.tutorialSegments = new[]
		{
			Tutorial(LaneBlock(Track<Segment>(name + "TutorialLane")), "TutorialLane"),
			Tutorial(LowObstacle(name + "TutorialJump"), "TutorialJump"),
			Tutorial(HighObstacle(name + "TutorialSlide"), "TutorialSlide"),
		};
		RaceEnvironment(environment);
		return environment;
	}

	/// <summary>
	/// A piece of track of type T: its straight spline along local z, the camera dummy and a coin
	/// spawner with the patterns and power-up places given.
	/// </summary>
	static T Track<T>(string name, params CoinPattern[] patterns) where T : Segment
	{
		GameObject go = Prefab(name);
		T segment = go.AddComponent<T>();
		segment.spline = Spline(go, "spline", Vector3.zero, new Vector3(0, 0, SegmentLength));
		segment.cameraDummy = Node("cameraDummy", go).transform;
		CoinSpawner spawner = go.AddComponent<CoinSpawner>();
		spawner.coinPatterns = patterns;
		spawner.powerUpPlacers = new PowerUpPlacer[0];
		spawner.elementPlacers = new ElementPlacer[0];
		spawner.packPlacers = new PackPlacer[0];
		return segment;
	}

	static MegaShape Spline(GameObject segment, string name, params Vector3[] knots)
	{
		MegaShape shape = Add<MegaShape>(segment, name);
		shape.knots = knots;
		return shape;
	}

	/// <summary>A box of the segment (centre and size in its space) on a layer.</summary>
	static BoxCollider Box(GameObject segment, string name, int layer, Vector3 center, Vector3 size, bool trigger)
	{
		GameObject go = Node(name, segment);
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>Grass ground under the three lanes from one distance to another.</summary>
	static void Ground(GameObject segment, float from, float to)
	{
		Box(segment, "ground", GroundLayer, new Vector3(0, -0.5f, (from + to) / 2), new Vector3(8, 1, to - from), false).sharedMaterial = new PhysicMaterial("Grass");
	}

	/// <summary>A terrain trigger across the lanes, from one height to another, at a distance.</summary>
	static GameObject Trigger(GameObject segment, string name, float z, float bottom, float top, float width = 8, float depth = 1)
	{
		return Box(segment, name, TriggerLayer, new Vector3(0, (bottom + top) / 2, z), new Vector3(width, top - bottom, depth), true).gameObject;
	}

	/// <summary>
	/// Ground all along, fruit lines in the lanes, a jump arc and a power-up place.
	/// </summary>
	static Segment Straight(string name)
	{
		Segment segment = Track<Segment>(name, Pattern(Line(10, 30, 1, false)), Pattern(Line(15, 35, 0, false), Line(40, 50, 2, false)), Pattern(Line(20, 34, 1, true)));
		Ground(segment.gameObject, 0, SegmentLength);
		PowerUpPlacer place = new PowerUpPlacer();
		place.lane = 1;
		place.dist = 45;
		place.height = 1;
		segment.GetComponent<CoinSpawner>().powerUpPlacers = new[] { place };
		return segment;
	}

	/// <summary>A low obstacle across the lanes at 30 (jump over it), fruits in a jump arc over it.</summary>
	static Segment LowObstacle(string name)
	{
		Segment segment = Track<Segment>(name, Pattern(Line(26, 38, 1, true)), Pattern(Line(10, 20, 0, false)));
		Ground(segment.gameObject, 0, SegmentLength);
		Trigger(segment.gameObject, "obstacleTrigger", 30, -0.5f, 0.8f);
		return segment;
	}

	/// <summary>A high obstacle across the lanes at 30 (slide under it), fruits under it.</summary>
	static Segment HighObstacle(string name)
	{
		Segment segment = Track<Segment>(name, Pattern(Line(24, 36, 1, false)));
		Ground(segment.gameObject, 0, SegmentLength);
		Trigger(segment.gameObject, "obstacleTrigger", 30, 1f, 3.5f);
		return segment;
	}

	/// <summary>A short hole with water from 27 to 33 (jump over it), fruits in a jump arc over it.</summary>
	static Segment Hole(string name)
	{
		Segment segment = Track<Segment>(name, Pattern(Line(22, 34, 1, true)));
		Ground(segment.gameObject, 0, 27);
		Ground(segment.gameObject, 33, SegmentLength);
		Water(Trigger(segment.gameObject, "holeTrigger", 30, -3f, 0.3f, 8, 6));
		return segment;
	}

	static void Water(GameObject hole)
	{
		hole.GetComponent<BoxCollider>().sharedMaterial = new PhysicMaterial("Water");
	}

	/// <summary>
	/// A T fork: the trunk runs 30 to a wall; the left lane turns left and the right lane turns
	/// right at 25 ("forkIn"), the middle lane hits the wall. "forkOut" lies on each branch past
	/// the turn.
	/// </summary>
	static Fork ForkSegment(string name)
	{
		Fork fork = Track<Fork>(name, Pattern(Line(5, 20, 0, false)), Pattern(Line(5, 20, 2, false)));
		GameObject go = fork.gameObject;
		fork.spline.knots = new[] { Vector3.zero, new Vector3(0, 0, 30) };
		fork.splines = new[] { Spline(go, "splineLeft", Vector3.zero, new Vector3(0, 0, 30), new Vector3(-30, 0, 30)), null, Spline(go, "splineRight", Vector3.zero, new Vector3(0, 0, 30), new Vector3(30, 0, 30)) };
		fork.directions = new[] { Fork.Directions.Left, Fork.Directions.Nothing, Fork.Directions.Right };
		Box(go, "ground", GroundLayer, new Vector3(0, -0.5f, 17), new Vector3(8, 1, 34), false);
		Box(go, "ground", GroundLayer, new Vector3(-17, -0.5f, 30), new Vector3(26, 1, 8), false);
		Box(go, "ground", GroundLayer, new Vector3(17, -0.5f, 30), new Vector3(26, 1, 8), false);
		Box(go, "forkIn", ForkLayer, new Vector3(0, 1.5f, 25), new Vector3(8, 3, 1), true);
		Box(go, "forkOut", ForkLayer, new Vector3(-10, 1.5f, 30), new Vector3(1, 3, 8), true);
		Box(go, "forkOut", ForkLayer, new Vector3(10, 1.5f, 30), new Vector3(1, 3, 8), true);
		return fork;
	}

	/// <summary>
	/// A water hole from 20 to 40 that only the liana of the middle lane crosses: "lianaIn" at 8
	/// (slow motion), the liana hanging at 18 (jump off before it swings too far), "lianaOut" at 55.
	/// </summary>
	static Segment LianaSegment(string name)
	{
		Segment segment = Track<Segment>(name, Pattern(Line(8, 16, 1, false)));
		GameObject go = segment.gameObject;
		Ground(go, 0, 20);
		Ground(go, 40, SegmentLength);
		Water(Trigger(go, "holeTrigger", 30, -3f, 0.3f, 8, 20));
		Trigger(go, "lianaIn", 8, 0, 3).AddComponent<LianaInTrigger>().lianaLane = 1;
		Trigger(go, "lianaOut", 55, 0, 6);
		Liana liana = Trigger(go, "liana", 18, 1.7f, 2.7f, 2).AddComponent<Liana>();
		liana.pivot = Node("pivot", liana.gameObject).transform;
		liana.pivot.localPosition = new Vector3(0, 8, 18);
		liana.anchorPoint = Node("anchorPoint", liana.pivot.gameObject).transform;
		liana.anchorPoint.localPosition = new Vector3(0, -7, 0);
		return segment;
	}

	/// <summary>A tall block in the middle lane at 40: change lane.</summary>
	static Segment LaneBlock(Segment segment)
	{
		segment.GetComponent<CoinSpawner>().coinPatterns = new[] { Pattern(Line(30, 50, 0, false), Line(30, 50, 2, false)) };
		Ground(segment.gameObject, 0, SegmentLength);
		Trigger(segment.gameObject, "obstacleTrigger", 40, -0.5f, 3.5f, 2);
		return segment;
	}

	/// <summary>The lesson shown when the runner passes 10.</summary>
	static Segment Tutorial(Segment segment, string textID)
	{
		Trigger(segment.gameObject, "tutorialTrigger", 10, 0, 3).AddComponent<TutorialTrigger>().textID = textID;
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

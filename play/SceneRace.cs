/*
 * Builds the race mode at startup: four player containers, each bound to a row of RaceKeys, and
 * one set of race screens and HUDs per player under a UIMulti object. It also registers the race
 * pickups on the CoinManager and adds race placements to every environment segment. BuildRace
 * fills the MultiDirector held by ActiveDirector and links its containers to the UI. RacePrefabs
 * and RaceEnvironment are the partial methods that BuildWorld and Environment call. Pack contents
 * point at the effect and item prefabs made earlier in RacePrefabs, so those must exist before the
 * Content calls.
 */
using UnityEngine;

/// <summary>
/// The race: four player containers with their keys, UIMulti with one MultiUIManager a player,
/// its screens and HUDs.
/// </summary>
public static partial class Scene
{
	/// <summary>Up, down, left, right, fire for players 1 to 4.</summary>
	public static readonly KeyCode[][] RaceKeys =
	{
		new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.Q },
		new[] { KeyCode.T, KeyCode.G, KeyCode.F, KeyCode.H, KeyCode.R },
		new[] { KeyCode.I, KeyCode.K, KeyCode.J, KeyCode.L, KeyCode.U },
		new[] { KeyCode.Keypad8, KeyCode.Keypad5, KeyCode.Keypad4, KeyCode.Keypad6, KeyCode.Keypad7 },
	};

	static void BuildRace(ActiveDirector active, UIManager ui)
	{
		MultiDirector multi = active.multi_director;
		multi.matchLaps = 2;
		// The race's speed rules: a speed change eases back to 1 until it is 0.05 off; the charge
		// runs in slow motion and its curve has its three parts (up to 0.8 charge, to 1.2, to 2).
		PowerUpManager p = multi.powerupManager;
		p.speedUpStepMin = p.speedDownStepMin = 0.05f;
		p.chargeTimeScale = 0.1f;
		p.chargeMax1from = 1.2f;
		p.chargeMax2from = 2f;
		// Player i takes positions[i] and RaceKeys[i]; for example, player 1 (i = 0) sits bottom
		// left and plays with W, S, A, D and Q.
		PlayerContainer.Position[] positions = { PlayerContainer.Position.BottomLeft, PlayerContainer.Position.TopLeft, PlayerContainer.Position.TopRight, PlayerContainer.Position.BottomRight };
		multi.playerContainers = new PlayerContainer[4];
		for (int i = 0; i < 4; i++)
		{
			KeyCode[] k = RaceKeys[i];
			// The five keys go to Container in RaceKeys order: up, down, left, right, fire.
			multi.playerContainers[i] = Container(multi.gameObject, "RacePlayer" + (i + 1), positions[i], k[0], k[1], k[2], k[3], k[4]);
		}

		Lobby(ui.multiplayerUIState);
		// This needs each container's playerCamera, so it has to come after the loop that fills
		// playerContainers.
		foreach (PlayerContainer pc in multi.playerContainers)
			pc.playerCamera.gameObject.AddComponent<PlayerTransparencyBasedOnCamera>();
		// The UI hierarchy must already have a GUICamera child under the UIManager for this lookup
		// to find.
		ui.transform.FindChild("GUICamera").gameObject.AddComponent<UIRotation>();

		GameObject go = Node("UIMulti", root);
		UIMulti uiMulti = go.AddComponent<UIMulti>();
		uiMulti.multi_state = ui.multiplayerUIState;
		uiMulti.COUNTDOWN = C.COUNTDOWN;
		multi.ui_multi = uiMulti;
		// Each player gets its own MultiUIManager; Player1 is paired with playerContainers[0], and
		// so on.
		for (int i = 0; i < 4; i++)
			RaceScreens(go, "Player" + (i + 1), uiMulti, multi.playerContainers[i]);
	}

	/// <summary>
	/// Wraps Screen and stores the owning MultiUIManager on the state, so each screen knows which
	/// player's manager it belongs to.
	/// </summary>
	static T State<T>(GameObject parent, string name, MultiUIManager manager) where T : MultiState
	{
		T state = Screen<T>(parent, name);
		state.manager = manager;
		return state;
	}

	static void RaceScreens(GameObject parent, string name, UIMulti master, PlayerContainer pc)
	{
		GameObject go = Node(name, parent);
		MultiUIManager m = go.AddComponent<MultiUIManager>();
		m.master = master;
		m.playerContainer = pc;
		m.debugLabel = Label(go, "debug");
		go.AddComponent<UIRotation>();

		m.menuMultiUIState = State<MenuMultiUIState>(go, "Menu", m);
		m.insertcoinMultiUIState = State<InsertcoinMultiUIState>(go, "InsertCoin", m);
		Label(m.insertcoinMultiUIState.gameObject, "text", "PressFire");
		m.selectMultiUIState = State<SelectMultiUIState>(go, "Select", m);
		GameObject select = m.selectMultiUIState.gameObject;
		// The select screen's internalPanel is an Animation on a "panel" child, and the charName
		// label is made as a child of that panel.
		m.selectMultiUIState.internalPanel = Add<Animation>(select, "panel");
		m.selectMultiUIState.charName = Label(m.selectMultiUIState.internalPanel.gameObject, "charName");
		// The character select button uses the sprite "select" normally and "taken" when disabled.
		FooSimpleImageButton selectChar = Add<FooSimpleImageButton>(select, "selectChar");
		selectChar.gameObject.AddComponent<BoxCollider>();
		selectChar.target = selectChar.gameObject.AddComponent<UISprite>();
		selectChar.normalSprite = "select";
		selectChar.disabledSprite = "taken";
		m.selectMultiUIState.selectChar = selectChar;
		m.readyMultiUIState = State<ReadyMultiUIState>(go, "Ready", m);
		Label(m.readyMultiUIState.gameObject, "text", "Ready");
		m.waitMultiUIState = State<WaitMultiUIState>(go, "Wait", m);
		m.runningMultiUIState = State<RunningMultiUIState>(go, "Running", m);
		GameObject running = m.runningMultiUIState.gameObject;
		PowerPanel power = Add<PowerPanel>(running, "powerPanel");
		UIImageButton powerButton = Add<UIImageButton>(power.gameObject, "powerButton");
		powerButton.target = powerButton.gameObject.AddComponent<UISprite>();
		power.powerButton = powerButton.gameObject;
		power.powerLabel = Label(power.gameObject, "power");
		power.layerX = Add<UISprite>(power.gameObject, "layerX");
		m.runningMultiUIState.powerPanel = power;
		// The charge panel is a child of the Running screen and is not made through State, so its
		// manager link is set by hand here.
		ChargeMultiUIState charge = Add<ChargeMultiUIState>(running, "chargePanel");
		charge.manager = m;
		charge.sphere = Node("sphere", charge.gameObject);
		m.runningMultiUIState.chargePanel = charge;
		m.rankingsMultiUIState = State<RankingsMultiUIState>(go, "Rankings", m);
		m.rankingsMultiUIState.title = Label(m.rankingsMultiUIState.gameObject, "title");
		m.rankingsMultiUIState.ranking = Ranking(m.rankingsMultiUIState);
		m.nothingMultiUIState = State<NothingMultiUIState>(go, "Nothing", m);
		m.diedMultiUIState = State<DiedMultiUIState>(go, "Died", m);
		m.endRunMultiUIState = State<EndRunMultiUIState>(go, "EndRun", m);
		m.endRunMultiUIState.title = Label(m.endRunMultiUIState.gameObject, "title");
		m.endRunMultiUIState.ranking = Ranking(m.endRunMultiUIState);
		// Each player's UI starts on the Menu screen.
		m.startingState = m.menuMultiUIState;

		GameObject hud = Node("HUD", go);
		MultiHUDpoints points = hud.AddComponent<MultiHUDpoints>();
		points.points = Label(hud, "points");
		MultiHUDposition position = hud.AddComponent<MultiHUDposition>();
		position.postot = Label(hud, "speed");
		MultiHUDrace race = hud.AddComponent<MultiHUDrace>();
		race.distance = Label(hud, "distance");
		race.posrace = Label(hud, "place");
		race.countdown = Label(hud, "countdown");
		// The HUD order is points, position, race; note that the position HUD's label is the child
		// named "speed".
		m.HUDs = new MultiHUD[] { points, position, race };
	}

	/// <summary>
	/// Builds four RankLine rows, line1 to line4, one per racer, under a "ranking" child. Each row
	/// has rank, time, points and name labels, and the ranking keeps a reference back to its
	/// screen.
	/// </summary>
	static Ranking Ranking(MultiState container)
	{
		Ranking ranking = Add<Ranking>(container.gameObject, "ranking");
		ranking.container = container;
		ranking.line = new RankLine[4];
		for (int i = 0; i < 4; i++)
		{
			RankLine line = Add<RankLine>(ranking.gameObject, "line" + (i + 1));
			line.rank = Label(line.gameObject, "rank");
			line.timeDistance = Label(line.gameObject, "time");
			line.pointsTot = Label(line.gameObject, "points");
			line.name = Label(line.gameObject, "name");
			ranking.line[i] = line;
		}
		return ranking;
	}

	/// <summary>The race lobby's laps choice: laps, rotation, start and back.</summary>
	static void Lobby(MultiplayerUIState lobby)
	{
		GameObject go = lobby.gameObject;
		lobby.rotationLabel = Label(go, "rotation");
		lobby.lapsChoice = Node("lapsChoice", go);
		// The buttons are children of lapsChoice, but their messages go to the lobby object.
		// Rotation and Start are named "RaceRotation" and "RaceStart" while their handlers stay
		// "RotationButtonPressed" and "StartButtonPressed"; "LapsLess" keeps its name and calls
		// "LapsLessButtonPressed".
		foreach (string button in new[] { "LapsLess", "LapsMore", "Rotation", "Start", "Back" })
			Button(lobby.lapsChoice, button == "Rotation" || button == "Start" ? "Race" + button : button, go, button + "ButtonPressed");
	}

	/// <summary>
	/// The race pack (every content, as children) and its spawns: the bomb and lightning effects,
	/// the coconut, the sand, the mimic's fake pack (a bomb its owner cannot pick up); the slow and
	/// fast elements placed on the track.
	/// </summary>
	static partial void RacePrefabs(CoinManager coins)
	{
		// Slow and Fast are placed on the track with duration 0. Sand (SLOW_MAX, 8) is kept out of
		// elementPrefabs and is reached only as the spawn of the PackSand content.
		coins.elementPrefabs = new[] { RaceElement("Slow", Element.Types.SLOW, 0), RaceElement("Fast", Element.Types.FAST, 0) };
		Element sand = RaceElement("Sand", Element.Types.SLOW_MAX, 8);
		EffectBomb bomb = RaceEffect<EffectBomb>("Bomb");
		EffectLightningBolt bolt = RaceEffect<EffectLightningBolt>("LightningBolt");
		bolt.radius = 10;
		Bullet coconut = Item<Bullet>("Coconut", CoinLayer);
		Pack mimic = Item<Pack>("MimicPack", CoinLayer);
		// The mimic pack holds a single Bomb content available to anyone, and it shares the bomb
		// effect prefab with the regular pack's Bomb.
		mimic.contents = new PackContent[] { Content<PackBomb>(mimic, "Bomb", PackContent.AvailableFor.ANYONE, bomb) };
		Pack pack = Item<Pack>("Pack", CoinLayer);
		// Nine contents, each with its own availability rule; Edges is the only one limited to the
		// last racer.
		pack.contents = new PackContent[]
		{
			Content<PackBomb>(pack, "Bomb", PackContent.AvailableFor.NO_LAST, bomb),
			Content<PackBoost>(pack, "Boost", PackContent.AvailableFor.NO_FIRST, null),
			Content<PackCoconut>(pack, "Coconut", PackContent.AvailableFor.NO_FIRST, coconut),
			Content<PackEdges>(pack, "Edges", PackContent.AvailableFor.LAST_ONLY, null),
			Content<PackLightningBolt>(pack, "LightningBolt", PackContent.AvailableFor.NO_FIRST, bolt),
			Content<PackMimic>(pack, "Mimic", PackContent.AvailableFor.ANYONE, mimic),
			Content<PackSand>(pack, "Sand", PackContent.AvailableFor.ANYONE, sand),
			Content<PackShield>(pack, "Shield", PackContent.AvailableFor.ANYONE, null),
			Content<PackSlow>(pack, "Slow", PackContent.AvailableFor.NO_FIRST, null),
		};
		// This replaces the empty pack array that BuildWorld set before calling RacePrefabs, so
		// the race has exactly one pack prefab.
		coins.packPrefabs = new[] { pack };
	}

	static Element RaceElement(string name, Element.Types type, float duration)
	{
		Element element = Item<Element>(name, CoinLayer);
		element.type = type;
		element.duration = duration;
		return element;
	}

	/// <summary>
	/// Race effects are plain components under the inactive Prefabs object, with no trigger or
	/// graphics, and their timers are set to 1 (die) and 2 (destroy).
	/// </summary>
	static T RaceEffect<T>(string name) where T : Effect
	{
		T effect = Add<T>(prefabs, name);
		effect.timer_die = 1f;
		effect.timer_destroy = 2f;
		return effect;
	}

	/// <summary>
	/// All ids come from the name; for example, "LightningBolt" gives helpId "LightningBoltHelp"
	/// and image_name "button_power_lightningbolt".
	/// </summary>
	static T Content<T>(Pack pack, string name, PackContent.AvailableFor availableFor, MetaItem spawns) where T : PackContent
	{
		T content = Add<T>(pack.gameObject, name);
		content.nameId = name;
		content.helpId = name + "Help";
		content.image_name = "button_power_" + name.ToLowerInvariant();
		content.availableFor = availableFor;
		content.spawns = spawns;
		return content;
	}

	/// <summary>
	/// Packs across the three lanes and a fast and a slow element on each segment; the finish line
	/// (on only in the race) halfway along the environment's last segment, 10 high: the runner's
	/// trigger sweep is at eye height, above 3 in a jump or still hanging on a liana.
	/// </summary>
	static partial void RaceEnvironment(Environment environment)
	{
		foreach (Segment segment in environment.segments)
			RacePlaces(segment);
		// The last segment is not in the segments array, so it gets its placements separately.
		Segment last = environment.lastSegment;
		RacePlaces(last);
		// Trigger(z 30, 0 to 10, width 10, depth 0.5) gives a box centred at (0, 5, 30) of size 10
		// × 10 × 0.5, which is wider than the 8-wide ground.
		Trigger(last.gameObject, "finishLine", SegmentLength / 2, 0, 10, 10, 0.5f);
	}

	static void RacePlaces(Segment segment)
	{
		CoinSpawner spawner = segment.GetComponent<CoinSpawner>();
		// One pack per lane, lanes 0 to 2, each at distance 20 and height 1; this replaces the
		// empty array that Track set.
		spawner.packPlacers = new PackPlacer[3];
		for (int lane = 0; lane < 3; lane++)
		{
			spawner.packPlacers[lane] = new PackPlacer();
			spawner.packPlacers[lane].lane = lane;
			spawner.packPlacers[lane].dist = 20;
			spawner.packPlacers[lane].height = 1;
		}
		// A FAST element goes in lane 0 and a SLOW one in lane 2, both at distance 40.
		spawner.elementPlacers = new[] { ElementPlace(Element.Types.FAST, 0), ElementPlace(Element.Types.SLOW, 2) };
	}

	static ElementPlacer ElementPlace(Element.Types type, int lane)
	{
		ElementPlacer place = new ElementPlacer();
		place.type = type;
		place.lane = lane;
		place.dist = 40;
		return place;
	}
}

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
		PlayerContainer.Position[] positions = { PlayerContainer.Position.BottomLeft, PlayerContainer.Position.TopLeft, PlayerContainer.Position.TopRight, PlayerContainer.Position.BottomRight };
		multi.playerContainers = new PlayerContainer[4];
		for (int i = 0; i < 4; i++)
		{
			KeyCode[] k = RaceKeys[i];
			multi.playerContainers[i] = Container(multi.gameObject, "RacePlayer" + (i + 1), positions[i], k[0], k[1], k[2], k[3], k[4]);
		}

		GameObject go = Node("UIMulti", root);
		UIMulti uiMulti = go.AddComponent<UIMulti>();
		uiMulti.multi_state = ui.multiplayerUIState;
		uiMulti.COUNTDOWN = C.COUNTDOWN;
		multi.ui_multi = uiMulti;
		for (int i = 0; i < 4; i++)
			RaceScreens(go, "Player" + (i + 1), uiMulti, multi.playerContainers[i]);
	}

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

		m.menuMultiUIState = State<MenuMultiUIState>(go, "Menu", m);
		m.insertcoinMultiUIState = State<InsertcoinMultiUIState>(go, "InsertCoin", m);
		Label(m.insertcoinMultiUIState.gameObject, "text", "PressFire");
		m.selectMultiUIState = State<SelectMultiUIState>(go, "Select", m);
		GameObject select = m.selectMultiUIState.gameObject;
		m.selectMultiUIState.internalPanel = Add<Animation>(select, "panel");
		m.selectMultiUIState.charName = Label(m.selectMultiUIState.internalPanel.gameObject, "charName");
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
		power.powerButton = Node("powerButton", power.gameObject);
		power.powerLabel = Label(power.gameObject, "power");
		power.layerX = Add<UISprite>(power.gameObject, "layerX");
		m.runningMultiUIState.powerPanel = power;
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
		m.HUDs = new MultiHUD[] { points, position, race };
	}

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
}

/*
 * Builds the whole menu tree under a UI node below root: a UIManager with a swipe detector and
 * debug label, and one child screen for each UIManager state field. Screens that need extra parts
 * get them here: stats labels, the achievement and cash grids with row templates kept under
 * prefabs, the message and confirm dialogs, the fruit widget, the tutorial and the multiplayer
 * ropes. Only after every screen exists does it set the main menu as the starting state and call
 * RunScreens and MenuScreens. Those two fill screens in place and read the fields set here, so the
 * calls must stay last.
 */
using UnityEngine;

/// <summary>
/// The menus: UIManager with every screen, its labels and its buttons.
/// </summary>
public static partial class Scene
{
	/// <summary>
	/// Returns the UIManager whose GameObject is the UI node; every screen is a child of that node.
	/// </summary>
	static UIManager BuildUI()
	{
		GameObject go = Node("UI", root);
		UIManager ui = go.AddComponent<UIManager>();
		ui.guiSwipeDetector = go.AddComponent<SwipeDetector>();
		ui.debugText = Label(go, "debugText");

		// Only the main menu gets its title and buttons here; the other screens are filled below
		// or by RunScreens and MenuScreens.
		ui.mainMenuUIState = Screen<MainMenuUIState>(go, "MainMenu");
		GameObject mainMenu = ui.mainMenuUIState.gameObject;
		Label(mainMenu, "title", "Main menu");
		ScreenButtons(mainMenu, "Play", "Multiplayer", "Options", "Social", "Credits");
		ui.singleMenuUIState = Screen<SingleMenuUIState>(go, "SingleMenu");
		ui.preGameUIState = Screen<PreGameUIState>(go, "PreGame");
		ui.inGameUIState = Screen<InGameUIState>(go, "InGame");
		ui.pauseUIState = Screen<PauseUIState>(go, "Pause");
		ui.resumeGameCountdownUIState = Screen<ResumeGameCountdownUIState>(go, "ResumeGameCountdown");
		ui.inGameOptionsUIState = Screen<InGameOptionsUIState>(go, "InGameOptions");
		ui.reviveUIState = Screen<ReviveUIState>(go, "Revive");
		ui.gameOverCountdownUIState = Screen<GameOverCountdownUIState>(go, "GameOverCountdown");
		ui.postGameUIState = Screen<PostGameUIState>(go, "PostGame");
		ui.shopUIState = Screen<ShopUIState>(go, "Shop");
		ui.characterSelectionUIState = Screen<CharacterSelectionUIState>(go, "CharacterSelection");
		ui.optionsUIState = Screen<OptionsUIState>(go, "Options");
		ui.creditsUIState = Screen<CreditsUIState>(go, "Credits");
		ui.socialUIState = Screen<SocialUIState>(go, "Social");
		// The MultiHelp screen is a MultiHelpPanel stored in multiHelpUIState.
		ui.multiHelpUIState = Screen<MultiHelpPanel>(go, "MultiHelp");

		ui.multiplayerUIState = Screen<MultiplayerUIState>(go, "Multiplayer");
		ui.multiplayerUIState.lapsLabel = Label(ui.multiplayerUIState.gameObject, "laps");

		ui.statsUIState = Screen<StatsUIState>(go, "Stats");
		GameObject stats = ui.statsUIState.gameObject;
		ui.statsUIState.bestCoinsValueLabel = Label(stats, "bestCoins");
		ui.statsUIState.bestScoreValueLabel = Label(stats, "bestScore");
		ui.statsUIState.bestDistanceValueLabel = Label(stats, "bestDistance");
		ui.statsUIState.totalCoinsValueLabel = Label(stats, "totalCoins");
		ui.statsUIState.totalPowerUpsValueLabel = Label(stats, "totalPowerUps");
		ui.statsUIState.totalDistanceValueLabel = Label(stats, "totalDistance");
		ui.statsUIState.totalJumpsValueLabel = Label(stats, "totalJumps");
		ui.statsUIState.totalSlideValueLabel = Label(stats, "totalSlides");
		ui.statsUIState.totalChangeLaneValueLabel = Label(stats, "totalChangeLanes");

		ui.achievementsUIState = Screen<AchievementsUIState>(go, "Achievements");
		// The panel sits on the screen object itself, while the grid is a child named grid that
		// the achievement rows are laid out in.
		ui.achievementsUIState.panel = ui.achievementsUIState.gameObject.AddComponent<UIPanel>();
		ui.achievementsUIState.grid = Add<UIGrid>(ui.achievementsUIState.gameObject, "grid");
		// The row is built under prefabs, not under the screen, so it serves as a template. Only
		// its two labels are stored as fields; the icon and background are just created as named
		// children.
		UIAchievement achievementRow = Add<UIAchievement>(prefabs, "AchievementRow");
		achievementRow.nameLabel = Label(achievementRow.gameObject, "name");
		achievementRow.descriptionLabel = Label(achievementRow.gameObject, "description");
		Add<UISprite>(achievementRow.gameObject, "Icon");
		Add<UITiledSprite>(achievementRow.gameObject, "Background");
		ui.achievementsUIState.achievementPrefab = achievementRow.gameObject;

		ui.cashUIState = Screen<CashUIState>(go, "Cash");
		GameObject cash = ui.cashUIState.gameObject;
		// Back on the cash screen leads to the shop, which is why the shop screen must already be
		// assigned above.
		ui.cashUIState.uiToGoWhenBackIsPressed = ui.shopUIState;
		ui.cashUIState.panel = cash.AddComponent<UIPanel>();
		ui.cashUIState.grid = Add<UIGrid>(cash, "grid");
		ui.cashUIState.uiSingleSlotPrefab = ShopRow<UIStoreItem>("StoreRow");
		ui.cashUIState.loadingObject = Node("loading", cash);
		// These three IDs are the store's local pack list.
		ui.cashUIState.localStoreIDList = new[] { "PackSmall", "PackMedium", "PackBig" };
		FreeCoinsItem free = Add<FreeCoinsItem>(cash, "freeCoins");
		free.nameID = "FreeCoins";
		free.descriptionID = "FreeCoinsDescription";
		free.iconNameID = "FreeCoinsIcon";
		ui.cashUIState.freeItem = free;

		// The message dialog is made inactive before its MessageUI and label are added, so it
		// starts hidden.
		GameObject message = Node("Message", go);
		message.SetActive(false);
		ui.messageUI = message.AddComponent<MessageUI>();
		ui.messageUI.textLabel = Label(message, "text");
		ui.confirmUI = Add<ConfirmUI>(go, "Confirm");
		// Created at the UI root, then moved under the single menu by RunScreens.
		ui.fruitWidget = Add<FruitWidget>(go, "FruitWidget");
		ui.tutorialUI = Add<TutorialUI>(go, "Tutorial");
		ui.tutorialUI.gameObject.SetActive(false);
		ui.multiplayerRopes = Add<UIPanel>(go, "MultiplayerRopes");

		// The main menu is the first screen shown.
		ui.startingState = ui.mainMenuUIState;
		// Run screens are filled before menu screens.
		RunScreens(ui);
		MenuScreens(ui);
		return ui;
	}

	/// <summary>The screens of a run: menu path, HUD, revive, post-game (SceneRun.cs).</summary>
	static partial void RunScreens(UIManager ui);
	/// <summary>Pause, shop, characters, coin store, social, options (SceneMenus.cs).</summary>
	static partial void MenuScreens(UIManager ui);

	/// <summary>A shop row prefab (name, description, price, level, icon and buy button).</summary>
	static GameObject ShopRow<T>(string name) where T : UIShopItem
	{
		// The row is built under prefabs, so the result is a template, not a visible row.
		T row = Add<T>(prefabs, name);
		row.nameLabel = Label(row.gameObject, "name");
		row.descriptionLabel = Label(row.gameObject, "description");
		row.priceLabel = Label(row.gameObject, "price");
		row.levelLabel = Label(row.gameObject, "level");
		row.icon = Add<UISprite>(row.gameObject, "icon");
		// The buy button gets no target or function name here; only its UIButtonMessage is kept on
		// the row.
		row.buyButton = Button(row.gameObject, "buy", null, null).GetComponent<UIButtonMessage>();
		return row.gameObject;
	}
}

/*
 * Fills in the single-player screens that BuildUI has already created. It moves the shared fruit
 * widget and the tutorial overlay under their screens, and gives the pre-game, revive and
 * post-game screens fruit counters of their own. It also wires labels, bonus buttons and a
 * cooldown icon onto the HUD. BuildUI calls it once, after every screen field of UIManager is set,
 * because each step reads those screen objects.
 */
using UnityEngine;

/// <summary>
/// The screens of a single-player run: the menu path (single menu, pre-game), the HUD with its
/// bonus buttons, cooldown icon and tutorial overlay, revive, game over countdown, post-game.
/// </summary>
public static partial class Scene
{
	/// <summary>
	/// Pre-game gets one label per name, in this order; bonusLabels is sized from this array, so
	/// adding a name adds a label.
	/// </summary>
	static readonly string[] BonusNames = { "rollingStart", "extraLife", "mangoSalad", "slowMotion" };

	static partial void RunScreens(UIManager ui)
	{
		GameObject single = ui.singleMenuUIState.gameObject;
		// The one fruit widget made by BuildUI is renamed and moved under the single menu instead
		// of a new one being created.
		ui.fruitWidget.name = "fruits";
		ui.fruitWidget.transform.parent = single.transform;
		// The label goes on the widget's own object, not on a child.
		ui.fruitWidget.label = ui.fruitWidget.gameObject.AddComponent<UILabel>();
		ScreenButtons(single, "Play", "Shop", "Characters", "Back");

		GameObject preGame = ui.preGameUIState.gameObject;
		Fruits(preGame);
		ui.preGameUIState.bonusLabels = new UILabel[BonusNames.Length];
		for (int i = 0; i < BonusNames.Length; i++)
			ui.preGameUIState.bonusLabels[i] = Label(preGame, BonusNames[i]);
		ScreenButtons(preGame, "Start", "Cash", "Back");

		InGameUIState inGame = ui.inGameUIState;
		GameObject hud = inGame.gameObject;
		inGame.scoreLabel = Label(hud, "score");
		inGame.coinsLabel = Label(hud, "coins");
		inGame.distanceLabel = Label(hud, "distance");
		inGame.slowMotionButton = Button(hud, "UseSlowMotion", hud, "SlowMotionButtonPressed");
		inGame.mangoSaladButton = Button(hud, "UseMangoSalad", hud, "MangoSaladButtonPressed");
		ScreenButtons(hud, "Pause");
		// The four icon IDs name which sprite the cooldown shows per bonus; the icon and fill
		// sprites are children of the cooldown object.
		UIBonusCooldown cooldown = Add<UIBonusCooldown>(hud, "bonusCooldown");
		cooldown.iconBurstID = "BurstIcon";
		cooldown.iconMagnetID = "MagnetIcon";
		cooldown.iconShieldID = "ShieldIcon";
		cooldown.iconMultiplierID = "DoubleCoinsIcon";
		cooldown.backgroundSprite = Add<UISprite>(cooldown.gameObject, "icon");
		cooldown.filledSprite = Add<UIFilledSprite>(cooldown.gameObject, "cooldown");
		// The tutorial overlay, created inactive by BuildUI, is moved into the HUD's hierarchy and
		// its text label is added there.
		ui.tutorialUI.transform.parent = hud.transform;
		ui.tutorialUI.textLabel = Label(ui.tutorialUI.gameObject, "lesson");

		GameObject revive = ui.reviveUIState.gameObject;
		Fruits(revive);
		ui.reviveUIState.priceLabel = Label(revive, "price");
		ui.reviveUIState.reviveButton = Button(revive, "ReviveWithCoins", revive, "ReviveButtonPressed");
		ScreenButtons(revive, "Decline");

		// The countdown screen gets only this label and no buttons.
		ui.gameOverCountdownUIState.countdownLabel = Label(ui.gameOverCountdownUIState.gameObject, "countdown");

		PostGameUIState postGame = ui.postGameUIState;
		GameObject post = postGame.gameObject;
		postGame.scoreLabel = Label(post, "score");
		postGame.coinsLabel = Label(post, "coins");
		postGame.distanceLabel = Label(post, "distance");
		postGame.bestScoreLabel = Label(post, "bestScore");
		Fruits(post);
		ScreenButtons(post, "Back", "Shop");
	}

	/// <summary>The bank's fruit counter on a screen.</summary>
	static void Fruits(GameObject screen)
	{
		// Each call makes a new child named fruits with its label on the same object, so these
		// screens do not share ui.fruitWidget.
		FruitWidget widget = Add<FruitWidget>(screen, "fruits");
		widget.label = widget.gameObject.AddComponent<UILabel>();
	}
}

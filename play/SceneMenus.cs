using UnityEngine;

/// <summary>
/// The menu screens: pause, resume countdown, in-game options, shop, characters, coin store,
/// social, options and credits, with their labels and buttons.
/// </summary>
public static partial class Scene
{
	static partial void MenuScreens(UIManager ui)
	{
		GameObject pause = ui.pauseUIState.gameObject;
		Label(pause, "title", "Paused");
		ScreenButtons(pause, "Resume", "Options");
		ui.resumeGameCountdownUIState.countdownLabel = Label(ui.resumeGameCountdownUIState.gameObject, "countdown");
		OptionsScreen(ui.optionsUIState);
		OptionsScreen(ui.inGameOptionsUIState);

		ShopUIState shop = ui.shopUIState;
		Label(shop.gameObject, "title", "Shop");
		shop.coinsLabel = Label(shop.gameObject, "coins");
		shop.grid = Add<UIGrid>(shop.gameObject, "grid");
		shop.grid.arrangement = UIGrid.Arrangement.Vertical;
		shop.uiShopItemPrefab = ShopRow<UIShopItem>("ShopRow");
		ScreenButtons(shop.gameObject, "Cash", "Back");
		// The badge counting what the coins can buy sits on the buttons that lead to the shop; it
		// hides itself at zero, and the button shows it again each time its screen opens.
		foreach (UIState screen in new UIState[] { ui.singleMenuUIState, ui.preGameUIState, ui.postGameUIState })
		{
			Transform shopButton = screen.transform.FindChild("Shop");
			if (shopButton == null) continue;
			UIBuyableCounter badge = Add<UIBuyableCounter>(shopButton.gameObject, "buyable");
			badge.whatToShow = UIBuyableCounter.BuyableType.SumOfBoth;
			badge.label = badge.gameObject.AddComponent<UILabel>();
			shopButton.gameObject.AddComponent<ShowOnEnable>().target = badge.gameObject;
		}

		CharacterSelectionUIState characters = ui.characterSelectionUIState;
		GameObject c = characters.gameObject;
		Label(c, "title", "Characters");
		characters.coinsLabel = Label(c, "coins");
		characters.nameLabel = Label(c, "name");
		characters.stateLabel = Label(c, "state");
		characters.priceLabel = Label(c, "price");
		ScreenButtons(c, "Prev", "Next");
		characters.unlockButton = Button(c, "Unlock", c, "UnlockButtonPressed");
		characters.selectButton = Button(c, "Select", c, "SelectButtonPressed");
		ScreenButtons(c, "Back");

		GameObject cash = ui.cashUIState.gameObject;
		Label(cash, "title", "Mango store");
		ScreenButtons(cash, "Cheat", "Back");
		// GameData tells bought packs from characters by the coin store's list.
		root.transform.FindChild("GameData").GetComponent<GameData>().cashPanel = cash;

		GameObject social = ui.socialUIState.gameObject;
		Label(social, "title", "Social");
		ui.socialUIState.multiplierLabel = Label(social, "scoreMultiplier");
		ScreenButtons(social, "Achievements", "Stats", "Back");
		ScreenButtons(ui.achievementsUIState.gameObject, "Back");
		ScreenButtons(ui.statsUIState.gameObject, "Back");

		Label(ui.creditsUIState.gameObject, "title", "Credits");
		ScreenButtons(ui.creditsUIState.gameObject, "Back");

		ScreenButtons(ui.messageUI.gameObject, "Ok");
	}

	static void OptionsScreen(OptionsUIState options)
	{
		GameObject go = options.gameObject;
		Label(go, "title", "Options");
		options.musicLabel = Label(go, "music");
		options.soundLabel = Label(go, "sound");
		options.sensitivityLabel = Label(go, "sensitivity");
		options.rotationLabel = Label(go, "rotation");
		ScreenButtons(go, "Music", "Sound", "Sensitivity", "Rotation", "Back");
	}
}

/// <summary>
/// The host's part: shows target each time this object is enabled (the buyable badge hides itself
/// at zero and, as its class says, reappears only when enabled again).
/// </summary>
public class ShowOnEnable : MonoBehaviour
{
	public GameObject target;

	void OnEnable()
	{
		target.SetActive(true);
	}
}

/*
 * Drives the menus with Game's text commands and reads the printed screen, while setting and
 * checking GameData, Time and engine state directly between commands. Each test builds a fresh
 * Game, so a new scene on its own PlayerPrefs file. Tests that check saving build a second Game on
 * the first one's prefsFile and read the reloaded singletons. Commands run in the order given, and
 * most screen changes are followed by a "wait" before the next click or read.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menu screens (pause, shop, characters, coin store, social, options) and the buy rules they
/// rest on.
/// </summary>
public class MenuTests
{
	[Fact]
	public void PauseStopsTimeAndTheResumeCountdownRestoresTheRunsTimeScale()
	{
		Game game = new Game();
		game.Do("click Play", "wait 0.2", "click Play", "wait 0.2", "click Start", "wait 1");
		// Set once the run has started. This 0.5 is the time scale the test expects back after the
		// resume countdown ends.
		GameDirector.instance.SetInGameTileScale(0.5f);
		Assert.Contains("[Pause]", game.Do("click Pause", "wait 0.2", "screen"));
		Assert.Equal(0f, Time.timeScale);
		// Captured while paused. It must be unchanged after two seconds of countdown, so the run
		// does not advance before the countdown is over.
		float distance = GameDirector.instance.mainCharacterController.distance;
		Assert.Contains("[InGameOptions]", game.Do("click Options", "wait 0.2", "screen"));
		Assert.Contains("[Pause]", game.Do("click Back", "wait 0.2", "screen"));
		Assert.Contains("countdown: 3", game.Do("click Resume", "wait 0.2", "screen"));
		// Waiting 2 more takes the countdown from 3 to 1; one more wait of 1 returns to InGame.
		Assert.Contains("countdown: 1", game.Do("wait 2", "screen"));
		Assert.Equal(distance, GameDirector.instance.mainCharacterController.distance);
		Assert.Contains("[InGame]", game.Do("wait 1", "screen"));
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void TheShopBuysWithCoinsAndShowsWhyItRefuses()
	{
		Game game = new Game();
		GameData data = GameData.instance;
		// On a fresh prefs file the main menu shows no buyable count.
		Assert.DoesNotContain("buyable", game.Do("click Play", "wait 0.2", "screen"));
		data.coins = 300;
		string screen = game.Do("click Shop", "wait 0.2", "screen");
		Assert.Contains("name: New fruits", screen);
		Assert.Contains("coins: 300", screen);
		// 300 − 50 = 250, so the first New fruits level costs 250 and shows as level 1 of 3.
		screen = game.Do("click BuyNewFruits", "screen");
		Assert.Equal(1, data.upgrades[(int)Upgrade.Types.NewFruits].currentLevel);
		Assert.Contains("level: 1/3", screen);
		Assert.Contains("coins: 50", screen);
		// 50 coins cannot pay for an extra life, so none is owned and the refusal stays on screen
		// until Ok closes it.
		screen = game.Do("click BuyExtraLife", "screen");
		Assert.Contains("text: Not enough mangos", screen);
		Assert.Equal(0, data.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned);
		game.Do("click Ok");
		// A maxed item says MaxReached even when the coins are short.
		data.upgrades[(int)Upgrade.Types.ShieldDuration].currentLevel = 3;
		Assert.Contains("text: You already have the most of this", game.Do("click BuyShieldDuration", "screen"));
		// The refused buy leaves the 50 coins untouched.
		Assert.Equal(50, data.coins);
		// The badge hid itself at zero; it counts again when its screen opens.
		data.coins = 200;
		// With 200 coins, two items count as buyable on the menu.
		Assert.Contains("buyable: 2", game.Do("click Back", "wait 0.2", "screen"));
	}

	[Fact]
	public void BuyRules()
	{
		Game game = new Game();
		GameData data = GameData.instance;
		// The exact price is enough; the discount upgrade lowers what an extra life costs.
		data.upgrades[(int)Upgrade.Types.ExtraLifeDiscount].currentLevel = 2;
		data.coins = 320;
		// 320 coins end at 0, so with discount level 2 an extra life costs exactly 320, and a
		// balance equal to the price is accepted.
		Assert.Equal(GameData.ShopBuyResults.Ok, data.BuyBonus((int)Bonus.Types.EXTRA_LIFE));
		Assert.Equal(0, data.coins);
		// New fruits, which costs 250 in the shop test, answers NoMoney at 0 coins.
		Assert.Equal(GameData.ShopBuyResults.NoMoney, data.BuyUpgrade((int)Upgrade.Types.NewFruits));

		// What was bought is saved at once.
		new Game(game.prefsFile);
		// The second Game reopens the same prefs file with no explicit Save, so the bought life
		// and the zero balance must already be written.
		Assert.Equal(1, GameData.instance.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned);
		Assert.Equal(0, GameData.instance.coins);
	}

	[Fact]
	public void ACharacterIsUnlockedWithCoinsSelectedAndKept()
	{
		Game game = new Game();
		// The first character starts selected, so neither Select nor Unlock is offered for it.
		string screen = game.Do("click Play", "wait 0.2", "click Characters", "wait 0.2", "screen");
		Assert.Contains("name: Kiko", screen);
		Assert.Contains("state: Selected", screen);
		Assert.DoesNotContain("(Select)", screen);
		Assert.DoesNotContain("(Unlock)", screen);
		screen = game.Do("click Next", "screen");
		Assert.Contains("name: Lulu", screen);
		Assert.Contains("state: Locked", screen);
		Assert.Contains("price: 500", screen);
		// Refused because the balance is below the price of 500.
		Assert.Contains("text: Not enough mangos", game.Do("click Unlock", "screen"));
		game.Do("click Ok");
		GameData.instance.coins = 600;
		// 600 − 500 = 100 left after the unlock.
		screen = game.Do("click Unlock", "screen");
		Assert.Contains("state: Unlocked", screen);
		Assert.Contains("coins: 100", screen);
		Assert.Contains("state: Selected", game.Do("click Select", "screen"));
		// Selecting changes the live main character of the single-player director at once.
		Assert.Equal("Lulu", ActiveDirector.single.player.mainCharacter.name);
		// Back on Kiko, who is no longer selected, Select is offered.
		Assert.Contains("(Select)", game.Do("click Prev", "screen"));
		Assert.Contains("[SingleMenu]", game.Do("click Back", "wait 0.2", "screen"));

		new Game(game.prefsFile);
		// Index 1 is Lulu, the second character. Both the unlock and the selection survive a
		// reload.
		Assert.Equal(1, GameData.instance.selectedCharacterIndex);
		Assert.Equal("Lulu", ActiveDirector.single.player.mainCharacter.name);
		Assert.True(GameDirector.instance.characters[1].GetComponent<CharacterInfos>().unlocked);
	}

	[Fact]
	public void TheCoinStoreIsAnsweredUnpaidAndTheCheatAddsCoins()
	{
		Game game = new Game();
		// Without the fake store the store cannot be reached, and the Cash screen says so.
		string screen = game.Do("click Play", "wait 0.2", "click Shop", "wait 0.2", "click Cash", "wait 0.2", "screen");
		Assert.Contains("[Cash]", screen);
		Assert.Contains("text: The store cannot be reached", screen);
		// Cheat brings a fresh balance to exactly 1000. The shop then prints it with a thousands
		// separator.
		game.Do("click Cheat");
		Assert.Equal(1000, GameData.instance.coins);
		// Closing the message goes back to the shop.
		Assert.Contains("coins: 1,000", game.Do("click Ok", "wait 0.2", "screen"));
		// A purchase goes to the store each time and its refusal reaches the screen.
		game.Do("click Cash", "wait 0.2");
		// Two purchase requests, each sent to the store. The failure message is read after a
		// further wait.
		StoreManager.instance.PurchaseItem("PackSmall");
		StoreManager.instance.PurchaseItem("PackSmall");
		Assert.Contains("text: The purchase failed", game.Do("wait 0.2", "screen"));
	}

	[Fact]
	public void TheFakeStoreSellsAPackAndConsumesIt()
	{
		Game game = new Game();
		// Set before any screen opens, so the Cash screen lists the fake store's pack.
		StoreManager.instance.forceFakeDebugStore = true;
		string consumed = null;
		// Records the id the store reports as consumed, which is checked after the buy.
		StoreManager.instance.consumeSuccessCallback = id => consumed = id;
		string screen = game.Do("click Play", "wait 0.2", "click Play", "wait 0.2", "click Cash", "wait 1.2", "screen");
		Assert.Contains("name: Bag of mangos", screen);
		Assert.Contains("price: 2.99", screen);
		screen = game.Do("click buy", "wait 1.1", "screen");
		// One PackSmall gives 1000 coins on a fresh balance.
		Assert.Equal(1000, GameData.instance.coins);
		Assert.Equal("PackSmall", consumed);
		Assert.Contains("text: Purchase done", screen);
	}

	[Fact]
	public void AchievementProgressShowsInTheListAndRaisesTheScoreMultiplier()
	{
		Game game = new Game();
		AchievementData progress = GameData.instance.achievementData;
		// 600 of 1000 metres gives 60 percent. A partly done achievement leaves the multiplier at
		// 1.
		progress.UpdateDistanceTraveled(600, 600);
		progress.Update();
		Assert.Equal(60, SocialManager.instance.GetLocalAchievement("AchRun1000").percentCompleted);
		Assert.Equal(1f, GameData.instance.scoreMultiplier);
		// The further 400 brings the total to 1000. Completing AchRun1000 raises the multiplier to
		// 1.1, compared to three decimals.
		progress.UpdateDistanceTraveled(400, 1000);
		progress.Update();
		Assert.Equal(1.1f, GameData.instance.scoreMultiplier, 3);
		Assert.Contains("scoreMultiplier: x1.1", game.Do("click Social", "wait 0.2", "screen"));
		string screen = game.Do("click Achievements", "wait 0.2", "screen");
		Assert.Contains("description: You ran 1000 metres", screen);
		Assert.Contains("description: Collect 500 fruits", screen);
		Assert.Contains("[Stats]", game.Do("click Back", "wait 0.2", "click Stats", "wait 0.2", "screen"));

		// Unlike the buy test, this test saves explicitly before the reload checks the multiplier.
		GameData.instance.Save();
		new Game(game.prefsFile);
		Assert.Equal(1.1f, GameData.instance.scoreMultiplier, 3);
	}

	[Fact]
	public void OptionsChangeVolumesSensitivityAndRotationAndAreSaved()
	{
		Game game = new Game();
		// One Music click gives 0% and two Sound clicks give 25%. One Sensitivity click gives a
		// swipe length of 0.35, which reloads as controlSensivity 0.625. One Rotation click turns
		// landscape on.
		string screen = game.Do("click Options", "wait 0.2", "click Music", "click Sound", "click Sound", "click Sensitivity", "click Rotation", "screen");
		Assert.Contains("music: 0%", screen);
		Assert.Contains("sound: 25%", screen);
		Assert.Contains("rotation: Landscape", screen);
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(0.35f, GameDirector.instance.characters[0].GetComponent<SwipeDetector>().swipeLength, 3);
		// Credits opens from the main menu, and Back returns there.
		Assert.Contains("[MainMenu]", game.Do("click Back", "wait 0.2", "click Credits", "wait 0.2", "click Back", "wait 0.2", "screen"));

		// Reloading on the same file brings all four options back with no explicit Save.
		new Game(game.prefsFile);
		Assert.Equal(0f, GameData.instance.musicVolume);
		Assert.Equal(0.25f, GameData.instance.soundVolume);
		Assert.Equal(0.625f, GameData.instance.controlSensivity);
		Assert.True(ActiveDirector.instance.rotationLandscape);
	}
}

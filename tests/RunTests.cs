/*
 * Drives single-player runs through a scripted Game, reading state from ActiveDirector.single and
 * GameData.instance. Track fixes the segment mix and skips the tutorial, and Start clicks through
 * the menus into a run. RunTo and RunUntil advance time in small steps, up to a distance or until
 * a condition holds, while Active lists the live components. Label reads numbers from the screen
 * text. Tests check the screen, component fields and the prefs file written to disk.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A single-player run (run, keys, fruits, power-ups, bonuses, death and revive, tutorial) and the
/// rules it rests on (lane bounds, fork turns, revive price, bonus stock, autodrive). Segments: 60
/// long, the obstacles of Low/High/Hole at 30, the fork's turn at 25.
/// </summary>
public class RunTests
{
	/// <summary>
	/// These properties are read on each access, so after a new Game they point into the new scene.
	/// </summary>
	static MainCharacterController Mcc { get { return ActiveDirector.single.player.mainCharacterController; } }
	static MegaMovePlayer Mover { get { return ActiveDirector.single.player.megaMovePlayer; } }
	static GameData Data { get { return GameData.instance; } }

	/// <summary>
	/// A scene past the tutorial whose track, after an opening straight, is made of the kinds
	/// given (none: the scene's own mix).
	/// </summary>
	static Game Track(params string[] kinds)
	{
		Game game = new Game();
		// Marking the tutorial done keeps the first run from being the tutorial.
		Data.tutorialDone = 1;
		if (kinds.Length > 0)
			foreach (Environment e in ActiveDirector.single.world.environments)
				e.segments = new[] { "Straight" }.Concat(kinds).Select(k => e.segments.First(s => s.name == e.name + k)).ToArray();
		return game;
	}

	static string Start(Game game)
	{
		// Two Play clicks reach the screen with Start.
		return game.Do("click Play", "click Play", "click Start", "screen");
	}

	/// <summary>Runs until the runner has gone that far along the track (in track units).</summary>
	static void RunTo(Game game, float units)
	{
		// Stops at the distance, at death, or after 3000 steps of 0.01 s, without asserting, so
		// callers check the outcome themselves.
		for (int i = 0; i < 3000 && Mover.totalDistance < units && Mcc.isAlive; i++)
			game.Do("wait 0.01");
	}

	static void RunUntil(Game game, Func<bool> condition)
	{
		// Up to 2000 steps of 0.02 s (40 s), then fails if the condition never held.
		for (int i = 0; i < 2000 && !condition(); i++)
			game.Do("wait 0.02");
		Assert.True(condition());
	}

	static int Label(string screen, string name)
	{
		// A label line is two spaces, the name, a colon and a space.
		string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith("  " + name + ": "));
		Assert.True(line != null, screen);
		// The skip is the name length plus 4: with "  score: 120", 5 + 4 = 9 characters are
		// skipped, leaving "120".
		return int.Parse(line.Substring(name.Length + 4).Trim());
	}

	static T[] Active<T>() where T : Component
	{
		// Only objects active in the hierarchy count, so inactive pooled segments and coins are
		// left out.
		return EngineHost.AllGameObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	[Fact]
	public void ARunStartsFromTheMenuSpeedsUpAndLaysTheTrackAhead()
	{
		Game game = Track("Straight");
		Assert.Contains("(Start)", game.Do("click Play", "click Play", "screen"));
		string screen = game.Do("click Start", "wait 1", "screen");
		Assert.Contains("[InGame]", screen);
		Assert.Contains("(Pause)", screen);
		Assert.True(Active<Coin>().Length > 0);
		int distance = Label(screen, "distance"), score = Label(screen, "score");
		float speed = Mcc.speed;

		screen = game.Do("wait 8", "screen");
		// Over eight seconds the run covers more than one 60-unit segment.
		Assert.True(Label(screen, "distance") > distance + 60);
		Assert.True(Label(screen, "score") > score);
		Assert.True(Mcc.speed > speed);
		Assert.Contains("[Music] InGameMusic", screen);
		Assert.Equal(Mcc.transform.position, ActiveDirector.single.player.followCharacterSpline.transform.position);
		// Behind the runner only the segment just left stays (the first ones went back to the
		// pool); three lie ahead of that one.
		Segment[] segments = Active<Segment>();
		Assert.Equal(4, segments.Length);
		Assert.Single(segments, s => s.transform.position.z + Scene.SegmentLength < Mcc.transform.position.z);
		// The opening segment at z = 0 has been returned.
		Assert.DoesNotContain(segments, s => s.transform.position.z == 0);
		RunUntil(game, () => Active<PowerUp>().Length > 0);
	}

	[Fact]
	public void KeysJumpSlideAndChangeLane()
	{
		Game game = Track("Straight");
		Start(game);
		game.Do("wait 1", "key LeftArrow", "wait 0.5");
		// Lanes are 2 apart: one left from the middle gives −2, and two rights from there give +2.
		Assert.Equal(-2f, Mover.sideOffset);
		game.Do("key RightArrow", "wait 0.5", "key RightArrow", "wait 0.5");
		Assert.Equal(2f, Mover.sideOffset);
		game.Do("key UpArrow", "wait 0.2");
		Assert.True(Mcc.jumping);
		Assert.True(Mcc.transform.position.y > 1f);
		game.Do("wait 0.6");
		Assert.False(Mcc.jumping);
		// After the jump the runner lands back at height 0.
		Assert.Equal(0f, Mcc.transform.position.y);
		game.Do("key DownArrow", "wait 0.2");
		Assert.True(Mcc.crouching);
		game.Do("wait 1");
		Assert.False(Mcc.crouching);
		// The counters show one jump, one slide and three lane changes.
		Assert.Equal(new[] { 1, 1, 3 }, new[] { Mcc.jumps, Mcc.slides, Mcc.lanesChanged });
	}

	[Fact]
	public void FruitsAddToTheRunAndTheBankDoubledByDoubleCoinsAndMangoSaladAndTheMagnetPullsThem()
	{
		Game game = Track("Straight");
		// With no power-up prefabs, only fruits change the coin count.
		CoinManager.instance.bonusPrefabs = new PowerUp[0];
		Data.coins = 100;
		Start(game);
		RunUntil(game, () => Mcc.coins > 0);
		game.Do("wait 2");
		// Two seconds later the bank holds the starting 100 plus the run's fruits.
		Assert.Equal(100 + Mcc.coins, Data.coins);

		ActiveDirector.single.player.mcpe.ActvateDoubleCoins();
		Mcc.GetComponent<MainCharacterBonusEffects>().ActivateMangoSalad();
		Coin[] coins = Active<Coin>().Where(c => c.gfx[0].gameObject.activeSelf).ToArray();
		int before = Mcc.coins;
		game.Do("wait 3");
		int eaten = coins.Count(c => !c.gfx[0].gameObject.activeSelf);
		Assert.True(eaten > 0);
		// Double coins and mango salad each double a fruit, so each one eaten adds 4: five eaten
		// add 20.
		Assert.Equal(before + 4 * eaten, Mcc.coins);

		// Running in the middle lane, the magnet brings the side lanes' fruits in.
		ActiveDirector.single.player.mcpe.Reset();
		ActiveDirector.single.player.mcpe.ActivateMagnet();
		// Side-lane fruits lie beyond 1.5 from the middle, where the lanes at ±2 are.
		coins = Active<Coin>().Where(c => c.gfx[0].gameObject.activeSelf && Mathf.Abs(c.transform.position.x) > 1.5f).ToArray();
		game.Do("wait 4");
		Assert.Contains(coins, c => !c.gfx[0].gameObject.activeSelf);
	}

	[Fact]
	public void PowerUpsArePickedUpCountedAndShownWithTheirCooldown()
	{
		foreach (PowerUp.Types type in new[] { PowerUp.Types.Shield, PowerUp.Types.Magnet, PowerUp.Types.DoublesCoins, PowerUp.Types.Burst })
		{
			Game game = Track("Straight");
			// Keeping one prefab type makes the first pick-up that type.
			CoinManager.instance.bonusPrefabs = CoinManager.instance.bonusPrefabs.Where(p => p.type == type).ToArray();
			Start(game);
			MainCharacterPowerUpEffects effects = ActiveDirector.single.player.mcpe;
			RunUntil(game, () => Mcc.powerUpsCollected == 1);
			Assert.Equal(type, effects.currentPowerUp);
			// The icon name replaces "Doubles" with "Double", so DoublesCoins shows
			// DoubleCoinsIcon_dark.
			Assert.Contains("cooldown: " + type.ToString().Replace("Doubles", "Double") + "Icon_dark", game.Do("wait 0.5", "screen"));
			// Magnet and Burst both fall to the last case, so Burst must also enable the magnet
			// collider.
			Assert.True(type == PowerUp.Types.Shield ? Mcc.shielded : type == PowerUp.Types.DoublesCoins ? Mcc.coinValueMultiplier == 2 : Mcc.magnetCollider.enabled);
			if (type == PowerUp.Types.Burst)
				Assert.True(Mcc.invulnerable && Mcc.autoDriving && Mcc.speedMultiplier == 1.8f);
			RunUntil(game, () => effects.currentPowerUp == PowerUp.Types.None);
			Assert.DoesNotContain("cooldown:", game.Do("wait 0.1", "screen"));
		}
	}

	[Fact]
	public void BonusesInStockAreUsedOnStartFromTheHudButtonsAndOnDeath()
	{
		// The Low segments make sure the run ends in a death.
		Game game = Track("Straight", "Low");
		foreach (Bonus bonus in Data.bonuses)
			bonus.owned = 1;
		Assert.Contains("rollingStart: 1", game.Do("click Play", "click Play", "screen"));
		string screen = game.Do("click Start", "wait 1", "screen");
		// The rolling start is spent at the start and gives invulnerability, autodrive and triple
		// speed.
		Assert.Equal(0, Data.bonuses[(int)Bonus.Types.ROLLING_START].owned);
		Assert.True(Mcc.invulnerable && Mcc.autoDriving && Mcc.speedMultiplier == 3f);
		Assert.Contains("cooldown: RollingStartIcon_dark", screen);
		Assert.Contains("(UseSlowMotion)", screen);

		screen = game.Do("click UseSlowMotion", "click UseMangoSalad", "screen");
		// Slow motion halves the time scale and is over within five seconds; each used bonus
		// leaves the stock and its button.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(Data.mangoSaladActive);
		Assert.Equal(new[] { 0, 1, 0, 0 }, Data.bonuses.Select(b => b.owned));
		Assert.DoesNotContain("(UseSlowMotion)", screen);
		Assert.DoesNotContain("(UseMangoSalad)", screen);
		game.Do("wait 5");
		Assert.Equal(1f, Time.timeScale);

		// The extra life revives on the first death without the revive screen.
		RunUntil(game, () => !Mcc.isAlive);
		game.Do("wait 1.5");
		// The death spends the extra life, and the runner is alive again and autodriving while
		// still in game.
		Assert.Equal(0, Data.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned);
		Assert.True(Mcc.isAlive && Mcc.IsInAutodriveReborn());
		Assert.Contains("[InGame]", game.Screen());
	}

	[Fact]
	public void DeathOffersARevivePayingRevivesDecliningEndsInThePostGameAndSavesRecords()
	{
		Game game = Track("Low");
		// A thousand coins is enough to pay the first revive.
		Data.coins = 1000;
		Start(game);
		RunUntil(game, () => !Mcc.isAlive);
		string screen = game.Do("wait 1.2", "screen");
		Assert.Contains("[Revive]", screen);
		// The price depends on the distance run and the number of earlier revives, here 0.
		int price = Data.GetPriceForRevive(Mcc.distance, 0);
		Assert.Equal(price, Label(screen, "price"));
		Assert.Contains("[InGame]", game.Do("click ReviveWithCoins", "wait 0.5", "screen"));
		// The bank ends with the starting coins plus the run's coins minus the price.
		Assert.Equal(1000 + Mcc.coins - price, Data.coins);
		// Revived, the runner autodrives, invulnerable, for REBORN_AUTODRIVE_TIME seconds.
		Assert.True(Mcc.isAlive && Mcc.autoDriving && Mcc.invulnerable);
		game.Do("wait 2");
		Assert.True(Mcc.autoDriving);
		RunUntil(game, () => !Mcc.autoDriving);
		Assert.False(Mcc.invulnerable);

		RunUntil(game, () => !Mcc.isAlive);
		screen = game.Do("wait 1.2", "screen");
		// The second death is priced with one revive already spent.
		Assert.Equal(Data.GetPriceForRevive(Mcc.distance, 1), Label(screen, "price"));
		// Declining starts a three-second countdown; 3.1 s later the post-game screen shows.
		Assert.Contains("countdown: 3", game.Do("click Decline", "screen"));
		screen = game.Do("wait 3.1", "screen");
		Assert.Contains("[PostGame]", screen);
		Assert.Equal(Data.score, Label(screen, "score"));
		Assert.Equal(Mcc.coins, Label(screen, "coins"));
		Assert.Equal(Mathf.RoundToInt(Mcc.distance), Label(screen, "distance"));
		// On fresh prefs the first run sets the best score and the total distance.
		Assert.Equal(Data.score, Data.bestScore);
		Assert.Equal(Mathf.RoundToInt(Mcc.distance), Data.totalDistance);
		string prefs = File.ReadAllText(game.prefsFile);
		// Prefs lines hold the name, a tab, the type letter i, a tab and the value.
		Assert.Contains("bestScore\ti\t" + Data.score, prefs);
		Assert.Contains("coins\ti\t" + Data.coins, prefs);

		screen = game.Do("click Back", "wait 0.5", "screen");
		Assert.Contains("[SingleMenu]", screen);
		// Going back resets the runner to idle with no coins.
		Assert.True(Mcc.isIdle);
		Assert.Equal(0, Mcc.coins);
	}

	[Fact]
	public void ObstaclesAndHolesKillUnlessJumpedOrSlidUnder()
	{
		// (kind, key pressed 6 units before the obstacle or none, the death clip expected or none)
		foreach (string[] run in new[] { new[] { "Low", "", "deathStumble" }, new[] { "Low", "UpArrow", "" }, new[] { "High", "", "death" }, new[] { "High", "DownArrow", "" }, new[] { "Hole", "", "deathFall" }, new[] { "Hole", "UpArrow", "" } })
		{
			Game game = Track(run[0]);
			Start(game);
			// The opening straight is 60 long, so 24 units into the next segment is 6 before its
			// obstacle at 30.
			RunTo(game, Scene.SegmentLength + 24);
			if (run[1] != "")
				game.Do("key " + run[1]);
			// The runner goes on to 50, past the obstacle, and the outcome is checked 0.1 s later;
			// the failure message names the case.
			RunTo(game, Scene.SegmentLength + 50);
			game.Do("wait 0.1");
			Assert.True(run[2] == "" ? Mcc.isAlive : !Mcc.isAlive && Mcc.gfx.animation.IsPlaying(run[2]), string.Join(" ", run));
			if (run[2] == "deathFall")
				Assert.True(Mcc.GetComponent<MainCharacterParticles>().waterSplashParticle.isPlaying);
		}
	}

	[Fact]
	public void TheFirstRunIsTheTutorialWithoutBonuses()
	{
		// A plain new Game leaves the tutorial undone, so this run is the tutorial.
		Game game = new Game();
		Data.bonuses[(int)Bonus.Types.ROLLING_START].owned = 1;
		Start(game);
		Assert.EndsWith("TutorialLane", ActiveDirector.single.world.startingSegment.name);
		Assert.Contains("lesson: Swipe left or right to change lane", game.Do("wait 0.8", "screen"));
		// The tutorial does not spend the rolling start.
		Assert.Equal(1, Data.bonuses[(int)Bonus.Types.ROLLING_START].owned);
		Assert.DoesNotContain("lesson:", game.Do("wait 3", "screen"));
		RunUntil(game, () => !Mcc.isAlive);
		// Dying, declining and waiting out the countdown ends the run, and the prefs then record
		// the tutorial as done.
		game.Do("wait 1.2", "click Decline", "wait 3.1");
		Assert.Contains("tutorialDone\ti\t1", File.ReadAllText(game.prefsFile));

		// Reloading the same prefs gives a normal run that spends the rolling start.
		game = new Game(game.prefsFile);
		Start(game);
		Assert.DoesNotContain("Tutorial", ActiveDirector.single.world.startingSegment.name);
		Assert.Equal(0, Data.bonuses[(int)Bonus.Types.ROLLING_START].owned);
	}

	[Fact]
	public void LanesStopAtTheEdgesAndForksTurnOnlyFromALaneWithABranch()
	{
		Game game = Track("Fork");
		Start(game);
		game.Do("wait 0.8", "key LeftArrow", "wait 0.3", "key LeftArrow", "wait 0.3");
		// Two left presses from the middle leave the runner at −2, the left edge.
		Assert.Equal(-2f, Mover.sideOffset);
		Assert.Equal(2, Mcc.lanesChanged);
		// The fork turns at 25, so at 27 the runner is turning.
		RunTo(game, Scene.SegmentLength + 27);
		Assert.True(Mcc.turning);
		// Inside the turn the middle lane (no branch) is refused.
		game.Do("key RightArrow", "wait 0.3");
		Assert.Equal(-2f, Mover.sideOffset);
		RunTo(game, Scene.SegmentLength + 70);
		Assert.True(Mcc.isAlive);
		Assert.False(Mcc.turning);
		Assert.True(Mcc.transform.position.x < -30f);
		Fork fork = Active<Fork>()[0];
		// The next segment lies 30 left of the fork and 30 ahead of it.
		Assert.Contains(Active<Segment>(), s => s.transform.position == fork.transform.position + new Vector3(-30, 0, 30));

		// Staying in the middle lane, which has no branch, kills the runner by 30.
		game = Track("Fork");
		Start(game);
		RunTo(game, Scene.SegmentLength + 30);
		Assert.False(Mcc.isAlive);
	}

	[Fact]
	public void TheRevivePriceGrowsWithDistanceAndRevivesAndNeedsTheCoins()
	{
		Game game = Track("Low");
		// The base price is 320 with no distance and no revives.
		Assert.Equal(320, Data.GetPriceForRevive(0, 0));
		// At 1000 units and one earlier revive the price is 2 × (320 + 150) = 940.
		Assert.Equal(2 * (320 + 150), Data.GetPriceForRevive(1000, 1));
		// The extra life discount upgrade lowers the base price.
		Data.upgrades[(int)Upgrade.Types.ExtraLifeDiscount].currentLevel = 3;
		// Level 3 gives 224, which is 70% of 320.
		Assert.Equal(224, Data.GetPriceForRevive(0, 0));
		// A hundred coins cannot pay 224, so the revive button is hidden and only Decline remains.
		Data.coins = 100;
		Start(game);
		RunUntil(game, () => !Mcc.isAlive);
		string screen = game.Do("wait 1.2", "screen");
		Assert.Contains("[Revive]", screen);
		Assert.DoesNotContain("(ReviveWithCoins)", screen);
		Assert.Contains("(Decline)", screen);
	}

	[Fact]
	public void AutodriveJumpsSlidesAndTurnsThroughTheTrack()
	{
		Game game = Track("Low", "High", "Hole", "Fork", "Liana");
		Start(game);
		game.Do("wait 0.6");
		// Autodrive is switched on after 0.6 s and must carry the runner 600 units through every
		// kind of segment.
		ActiveDirector.single.player.mcpe.CheatActivateAutoDrive();
		RunTo(game, 600);
		Assert.True(Mcc.isAlive);
		// The runner is not invulnerable, so it survives by jumping and sliding.
		Assert.False(Mcc.invulnerable);
		Assert.True(Mcc.jumps > 0 && Mcc.slides > 0);
	}
}

/*
 * Drives the four-player race through a scripted Game: each test sends commands such as "click",
 * "key", "wait" and "screen" to Do, then checks the screen text and the live director state
 * reached through ActiveDirector.multi. Lobby and Race build the two starting points most tests
 * need. Until polls a condition in 0.1-second waits. Some tests reach states directly instead of
 * playing them out, by writing a private field through reflection, setting race positions, or
 * assigning packs.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The 4-player race (race mode, join and select, charge, race, finish and rankings, rotation) and
/// the rules it rests on (places with ties, points, charge curve, countdown start, character
/// claims, packs). Keys per player: Scene.RaceKeys; characters 0..4 are Kiko, Lulu, Tiko, Pepe,
/// Momo; player n starts on character n + 1.
/// </summary>
public class RaceTests
{
	/// <summary>
	/// Read on each access, so after a new Game it follows that game's director, not an earlier
	/// one.
	/// </summary>
	static MultiDirector Multi { get { return ActiveDirector.multi; } }
	/// <summary>
	/// Index 0..3 is the racer shown as Player1..Player4 on screen.
	/// </summary>
	static Player P(int i) { return Multi.playerContainers[i].player; }
	static MultiUIManager M(int i) { return P(i).manager; }
	/// <summary>
	/// Entry 4 of a player's key row is fire; entries 2 and 3 are used elsewhere to take the left
	/// and right lane.
	/// </summary>
	static string Fire(int i) { return "key " + Scene.RaceKeys[i][4]; }

	/// <summary>The race lobby, opened from the main menu.</summary>
	static Game Lobby()
	{
		Game game = new Game();
		// The wait follows the click so the lobby is in place before callers check it.
		game.Do("click Multiplayer", "wait 0.2");
		return game;
	}

	/// <summary>All four join and take their characters: the race starts at once (charge).</summary>
	static Game Race()
	{
		Game game = Lobby();
		// The first four presses join the players and the second four confirm their starting
		// characters; the 0.1 s wait separates the two rounds. The assert makes any later test
		// stop here if the start changes.
		game.Do("click RaceStart", Fire(0), Fire(1), Fire(2), Fire(3), "wait 0.1", Fire(0), Fire(1), Fire(2), Fire(3), "wait 0.1");
		Assert.True(Multi.statusCharge);
		return game;
	}

	/// <summary>
	/// Advances 0.1 s per step, up to the given seconds (11 seconds allows about 110 steps), and
	/// stops early once done is true; the last assert fails the test if time ran out.
	/// </summary>
	static void Until(Game game, Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f)
			game.Do("wait 0.1");
		Assert.True(done());
	}

	[Fact]
	public void TheLobbyEntersRaceModeChoosesSavedLapsOpensTheJoinScreensAndLeaves()
	{
		Game game = Lobby();
		Assert.True(ActiveDirector.is_multi);
		Assert.True(Multi.statusLaps);
		// Fresh prefs start at 3 laps.
		Assert.Contains("laps: 3", game.Screen());
		// Three presses from 3 give 5, not 6, so the count stops at 5; the single press that
		// follows gives 4.
		Assert.Contains("laps: 5", game.Do("click LapsMore", "click LapsMore", "click LapsMore", "screen"));
		Assert.Contains("laps: 4", game.Do("click LapsLess", "screen"));
		// Back leaves multiplayer and brings back the single director with its character.
		Assert.Contains("[MainMenu]", game.Do("click Back", "wait 0.5", "screen"));
		Assert.False(ActiveDirector.is_multi);
		Assert.NotNull(ActiveDirector.single.player.mainCharacter);

		string screen = game.Do("click Multiplayer", "wait 0.2", "click RaceStart", "screen");
		Assert.True(Multi.statusSelect);
		Assert.DoesNotContain("(RaceStart)", screen);
		for (int i = 0; i < 4; i++)
			Assert.Contains("[Player" + (i + 1) + " / InsertCoin]", screen);
		// A new Game on the same prefs file reloads the lap count, so 4 shows that the last choice
		// was saved.
		new Game(game.prefsFile);
		Assert.Equal(4, Multi.matchLaps);
	}

	[Fact]
	public void PlayersJoinATakenCharacterCannotBeChosenAndTheCountdownForcesTheStart()
	{
		Game game = Lobby();
		// Player 1's second right press comes during the swap animation and is ignored.
		game.Do("click RaceStart", Fire(0), Fire(1), Fire(1), "key D", "key D", "wait 1.2", Fire(0));
		string screen = game.Screen();
		Assert.Contains("[Player1 / Select]", screen);
		Assert.Contains("selectChar: <taken>", screen);
		Assert.Contains("[Player2 / Ready]", screen);
		// The countdown started at 10 when player 2 became ready and reads 9 after the 1.2 s wait.
		Assert.Contains("countdown: 9", screen);
		Assert.Equal("Tiko", P(1).name);

		// Eleven seconds covers the rest of the ten-second countdown.
		Until(game, () => Multi.statusCharge, 11);
		Assert.Same(M(0).runningMultiUIState, M(0).currentState);
		Assert.Same(M(1).runningMultiUIState, M(1).currentState);
		// Player 3 never joined, so its UI shows nothing and it does not count toward inGame.
		Assert.Same(M(2).nothingMultiUIState, M(2).currentState);
		// The forced start gives player 1 the next free character after the taken one.
		Assert.Equal("Pepe", P(0).name);
		Assert.Equal(2, Multi.inGame);
	}

	[Fact]
	public void TheCountdownNeedsTwoJoinedAndOneReady()
	{
		// (Four ready start at once: Race.)
		Game game = Lobby();
		MultiHUDrace hud = M(0).HUDs.OfType<MultiHUDrace>().First();
		// Player 1 joins and confirms alone: one joined racer shows no countdown.
		game.Do("click RaceStart", Fire(0), Fire(0), "wait 0.5");
		Assert.Equal("", hud.countdown.text);
		Assert.True(Multi.statusSelect);
		// A second racer who has only joined is enough, because player 1 is already ready.
		game.Do(Fire(1), "wait 0.1");
		Assert.Equal("10", hud.countdown.text);
	}

	[Fact]
	public void CharacterClaims()
	{
		Lobby();
		UIMulti ui = Multi.ui_multi;
		// Clears every claim before the checks.
		ui.reset();
		// The first claim succeeds; the second claim on the same character returns false.
		Assert.True(ui.charTake(4));
		Assert.False(ui.charTake(4));
		Assert.False(ui.charIsAvailable(4));
		// charAny returns the next free index after the one given and wraps past the end: with
		// only 4 taken, charAny(4) is 0 and charAny(0) is 1.
		Assert.Equal(0, ui.charAny(4));
		Assert.Equal(1, ui.charAny(0));
		ui.charTake(2);
		ui.charTake(3);
		// The test records that with 2, 3 and 4 taken, charAny(3) throws IndexOutOfRangeException.
		Assert.Throws<IndexOutOfRangeException>(() => ui.charAny(3));
	}

	[Fact]
	public void TappingFireInTheChargeSetsTheStartSpeed()
	{
		Game game = Race();
		// The charge phase runs at a tenth of normal time.
		Assert.Equal(0.1f, Time.timeScale);
		for (int i = 0; i < 22; i++)
			game.Do(Fire(0), "wait 0.12");
		Until(game, () => Multi.statusRun, 1);
		Assert.Equal(1f, Time.timeScale);
		// Player 1 tapped and starts above 1.3; player 2 never tapped and keeps the 0.8 minimum,
		// below 0.9.
		Assert.True(P(0).mcpe.playerSpeed > 1.3f);
		Assert.True(P(1).mcpe.playerSpeed < 0.9f);
	}

	[Fact]
	public void ChargeCurveAndTapCooldown()
	{
		Game game = Race();
		ChargeMultiUIState charge = M(0).runningMultiUIState.chargePanel;
		// _charge is the raw tap total that GetCharge maps onto the curve.
		FieldInfo raw = typeof(ChargeMultiUIState).GetField("_charge", BindingFlags.NonPublic | BindingFlags.Instance);
		// Up to 0.8 the minimum; to 1.2 from 0.8 toward 1.2; to 2 from 1.2 toward 1.4; then 1.4.
		float[][] curve = { new[] { 0.5f, 0.8f }, new[] { 0.8f, 0.8f }, new[] { 1f, 0.8f + 0.4f / 1.2f }, new[] { 1.5f, 1.35f }, new[] { 3f, 1.4f } };
		foreach (float[] point in curve)
		{
			raw.SetValue(charge, point[0]);
			// Each point is checked to three decimals: raw 1 gives 0.8 + 0.4 / 1.2, about 1.133,
			// and raw 3 is capped at 1.4.
			Assert.Equal(point[1], charge.GetCharge(), 3);
		}
		raw.SetValue(charge, 0f);
		// Two presses in the same step add only 0.1, because the second press falls inside the tap
		// cooldown.
		game.Do(Fire(0), Fire(0));
		Assert.Equal(0.1f, (float)raw.GetValue(charge), 2);
		// After 0.1 s a tap counts again, so the raw total reaches 0.2.
		game.Do("wait 0.1", Fire(0));
		Assert.Equal(0.2f, (float)raw.GetValue(charge), 1);
	}

	[Fact]
	public void RacersGetLivePlacesAndTheHudAndFireThePacksTheyPickUp()
	{
		Game game = Race();
		Until(game, () => Multi.statusRun, 4);
		string screen = game.Do("wait 0.5", "screen");
		// Right after the start at least one racer shows first place out of four.
		Assert.Contains("place: 1/4", screen);
		Assert.Contains("distance: 0S+", screen);
		Assert.Contains("speed: ", screen);
		// Player 1 takes the left lane and player 3 the right one: each lane has its own packs.
		game.Do("key " + Scene.RaceKeys[0][2], "key " + Scene.RaceKeys[2][3]);
		int used = 0;
		// Up to 40 quarter-second steps (ten seconds); the loop ends once two packs have been
		// used.
		for (int t = 0; t < 40 && used < 2; t++)
		{
			game.Do("wait 0.25");
			for (int i = 0; i < 4; i++)
			{
				PackContent held = P(i).collectedPower;
				if (held == null) continue;
				// A held pack must appear on the HUD before it is fired.
				Assert.Contains("power: " + held.nameId, game.Screen());
				game.Do(Fire(i));
				// A pack counts as used only if firing clears it; a kept pack (Slow with nobody
				// ahead) does not count.
				if (P(i).collectedPower == null) used++;
			}
		}
		Assert.True(used >= 2);
	}

	[Fact]
	public void ARacerWhoDiesIsShownDiedAndGoesBackToTheRunningScreenWhenRevived()
	{
		Game game = Race();
		Until(game, () => Multi.statusRun, 4);
		// Clears the player's power-up effects before Trip so the trip can kill.
		P(0).mcpe.Reset();
		P(0).Trip();
		Until(game, () => M(0).currentState == M(0).diedMultiUIState, 1.5f);
		Assert.Contains("[Player1 / Died]", game.Screen());
		// After reviving, the racer returns to the running screen within four seconds and the race
		// stays running.
		Until(game, () => M(0).currentState == M(0).runningMultiUIState, 4);
		Assert.True(P(0).isAliveAndRunning);
		Assert.True(Multi.statusRun);
	}

	[Fact]
	public void FinishedRacersShareTiedPlacesAndTiedPlacesTheLowerPoints()
	{
		Race();
		Multi.matchLaps = 2;
		PlayerPos[] pos = Multi.playerContainers.Select(pc => pc.pos).ToArray();
		// All racers restart from the line, then player 2 is put two segments in and players 3 and
		// 4 level at one segment and distance 10.
		foreach (PlayerPos p in pos) p.Reset(0);
		pos[1].segments = 2;
		pos[2].segments = pos[3].segments = 1;
		pos[2].distance = pos[3].distance = 10;
		pos[0].Finish(31.2f);
		// The finisher ranks first and player 2 second by segments; players 3 and 4 tie at third.
		Assert.Equal(new[] { 1, 2, 3, 3 }, pos.Select(p => p.pos));
		pos[1].Finish(31.2f);
		// Player 2 finishes in the same 31.2 and ties at first; the next place is then 3, not 2.
		Assert.Equal(new[] { 1, 1, 3, 3 }, pos.Select(p => p.pos));
		pos[2].Finish(40f);
		// Player 3 finishing breaks its tie with player 4.
		Assert.Equal(new[] { 1, 1, 3, 4 }, pos.Select(p => p.pos));
		Assert.Equal("1/4", M(1).HUDs.OfType<MultiHUDrace>().First().posrace.text);
		pos[3].Finish(50f);
		// FinishLine is called four times to close the round.
		for (int i = 0; i < 4; i++) Multi.FinishLine();
		// Points from the last up (1, 2, 3, 4); the tie with the one just scored takes its points.
		Assert.Equal(new[] { 3, 3, 2, 1 }, Enumerable.Range(0, 4).Select(i => P(i).GetPoints()));
		// With two laps set, one finished round ends the round but not the match.
		Assert.True(Multi.statusEnd && !Multi.statusMatchEnd);
		Assert.Equal(1, Multi.world.startingEnvironment);
		Assert.Same(M(3).endRunMultiUIState, M(3).currentState);
	}

	[Fact]
	public void PackAvailabilityAndUse()
	{
		Game game = Race();
		PackContent[] contents = CoinManager.instance.packPrefabs[0].contents;
		Func<string, PackContent> content = name => contents.First(c => c.nameId == name);
		// Fixing the leader and the last racer makes pack eligibility depend only on the player
		// index.
		Multi.playerFirst = P(0);
		Multi.playerLast = P(3);
		// Boost is refused to the leader, Bomb to the last racer, and Edges is offered only to the
		// last racer.
		Assert.Equal(new[] { false, true, true, true }, Enumerable.Range(0, 4).Select(i => content("Boost").CanBePickedBy(P(i))));
		Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => content("Bomb").CanBePickedBy(P(i))));
		Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(i => content("Edges").CanBePickedBy(P(i))));
		Assert.True(content("Shield").CanBePickedBy(P(0)));

		// One power held at a time.
		Assert.True(content("Slow").OnCollect(P(0)));
		Assert.False(content("Shield").OnCollect(P(0)));
		// Slow needs a racer ahead: without one it is kept.
		Assert.False(P(0).UsePack());
		Assert.Same(content("Slow"), P(0).collectedPower);
		// A coconut or lightning bolt with nobody ahead is thrown away (used).
		P(0).collectedPower = content("Coconut");
		Assert.True(P(0).UsePack());
		Assert.Same(content("Coconut"), P(0).discardedPower);
		P(0).collectedPower = content("LightningBolt");
		Assert.True(P(0).UsePack());
		Assert.Null(P(0).collectedPower);
		// A pack picked up starts the pick-up cooldown.
		P(1).CollectedPack(Time.realtimeSinceStartup);
		Assert.True(P(1).PackCollectCooldown());

		// A boost over a shield ends the shield, a boost over a boost keeps the speed from before
		// the first, and a shield over a boost ends the boost.
		Until(game, () => Multi.statusRun, 4);
		game.Do("wait 1");
		MainCharacterController boosted = P(1).mainCharacterController, shielded = P(2).mainCharacterController;
		// The base speed is recorded before the three packs so the double boost can be compared
		// with it.
		float speed = boosted.baseSpeed;
		foreach (string pack in new[] { "Shield", "Boost", "Boost" })
		{
			P(1).collectedPower = content(pack);
			Assert.True(P(1).UsePack());
		}
		foreach (string pack in new[] { "Boost", "Shield" })
		{
			P(2).collectedPower = content(pack);
			Assert.True(P(2).UsePack());
		}
		Until(game, () => P(1).mcpe.currentPowerUp == PowerUp.Types.None, 10);
		Assert.False(boosted.shielded);
		// The message shows both speeds if the boost over a boost left the speed below the
		// starting value.
		Assert.True(boosted.baseSpeed >= speed, boosted.baseSpeed + " < " + speed);
		Until(game, () => P(2).mcpe.currentPowerUp == PowerUp.Types.None, 10);
		Assert.False(shielded.invulnerable);
	}

	[Fact]
	public void RoundsEndWithTimesAndPointsThenTheMatchRankingAndBackToTheLaps()
	{
		Game game = Lobby();
		foreach (Environment e in Multi.world.environments)
			e.minEnvironmentSegments = e.maxEnvironmentSegments = 1;
		// One LapsLess press lowers the fresh-prefs 3 to 2, so the second round ends the match.
		game.Do("click LapsLess", "click RaceStart", Fire(0), Fire(1), Fire(2), Fire(3), "wait 0.1", Fire(0), Fire(1), Fire(2), Fire(3));
		// Player 1 charges and wins.
		for (int i = 0; i < 15; i++)
			game.Do(Fire(0), "wait 0.1");
		Until(game, () => Multi.statusEnd, 10);
		string screen = game.Screen();
		Assert.Contains("[Player1 / EndRun]", screen);
		Assert.Contains("title: End of the race", screen);
		Assert.Contains("rank: #4", screen);
		Assert.Contains("time: ", screen);
		// The winner of a four-racer round has place 1 and 4 points, and each racer's round points
		// equal its player points.
		Assert.True(Multi.playerContainers[0].lm.pos == 1 && Multi.playerContainers[0].lm.points == 4);
		Assert.All(Multi.playerContainers, pc => Assert.Equal(pc.lm.points, pc.player.GetPoints()));

		// All four pressing fire starts the next round, which runs in the next environment.
		game.Do(Fire(0), Fire(1), Fire(2), Fire(3));
		Assert.True(Multi.statusCharge);
		Assert.Same(Multi.world.environments[1], Multi.world.currentEnvironment);
		Until(game, () => Multi.statusMatchEnd, 10);
		// Three racers have pressed and see the match rankings; player 4 is still on EndRun, so
		// RaceStart stays hidden.
		screen = game.Do(Fire(0), Fire(1), Fire(2), "screen");
		Assert.Contains("[Player1 / Rankings]", screen);
		Assert.Contains("title: End of the match", screen);
		Assert.Contains("[Player4 / EndRun]", screen);
		Assert.DoesNotContain("(RaceStart)", screen);
		// The last press moves all four players to the rankings and brings RaceStart back.
		screen = game.Do(Fire(3), "screen");
		Assert.True(Multi.statusMatchBack);
		Assert.Contains("[Player4 / Rankings]", screen);
		Assert.Contains("(RaceStart)", screen);

		screen = game.Do("click RaceStart", "screen");
		Assert.True(Multi.statusSelect);
		Assert.Contains("[Player1 / InsertCoin]", screen);
		// A new selection starts from zero points.
		Assert.Equal(0, P(0).GetPoints());
	}

	[Fact]
	public void RotationLaysOutTheViewportsAndRemapsTheSwipes()
	{
		Game game = new Game();
		PlayerContainer single = ActiveDirector.single.playerContainers[0];
		// Straight: a 3:4 band in the middle of the 1024x768 screen.
		Assert.Equal(new Rect(0.21875f, 0, 0.5625f, 1), single.playerCamera.camera.rect);
		// The band's height is 768, so its width is 576; (1024 − 576) / 2 = 224 px, which is
		// 0.21875 of the width and the swipe area's left edge.
		Assert.Equal(224f, single.player.mainCharacter.GetComponent<SwipeDetector>().minX, 2);
		// Turning the view fills the screen and remaps an upward swipe to Right.
		ActiveDirector.instance.ToggleRotation();
		Assert.Equal(new Rect(0, 0, 1, 1), single.playerCamera.camera.rect);
		Assert.Equal("Right", single.player.mainCharacterController.swipeUp);

		game.Do("click Multiplayer", "wait 0.2", "click RaceRotation");
		Assert.Contains("rotation: Straight", game.Screen());
		// Each quarter is 512x384; a 3:4 band in one is 288 px wide, and 288 / 1024 = 0.28125.
		Assert.Equal(new Rect(0.5f, 0.5f, 0.28125f, 0.5f), Multi.playerContainers[2].playerCamera.camera.rect);
		Assert.Equal("Up", P(1).mainCharacterController.swipeUp);
		Assert.Contains("rotation: Portrait", game.Do("click RaceRotation", "screen"));
		// In Portrait, player 2's swipes and UI are turned round (its up vector has y = −1) while
		// player 1 keeps Up.
		Assert.Equal("Down", P(1).mainCharacterController.swipeUp);
		Assert.Equal("Up", P(0).mainCharacterController.swipeUp);
		Assert.Equal(-1f, (M(1).transform.localRotation * Vector3.up).y, 3);
		game.Do("click RaceRotation");
		Assert.Equal(new Rect(0.5f, 0, 0.5f, 0.5f), Multi.playerContainers[3].playerCamera.camera.rect);
		Assert.Equal("Left", P(3).mainCharacterController.swipeUp);
		// The third setting gives player 4 the whole bottom-right quarter and the swipe Left;
		// player 1's swipe area ends at 512, half of the width.
		Assert.Equal(512f, P(0).mainCharacter.GetComponent<SwipeDetector>().maxX, 2);
	}
}

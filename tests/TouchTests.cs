using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Swipes through the touch device stand-in, the swipe rules of SwipeDetector, RandomRotate and the
/// debug helpers.
/// </summary>
public class TouchTests
{
	[Fact]
	public void SwipesSteerTheRunner()
	{
		Game game = new Game();
		ActiveDirector.single.StartRunning();
		game.Do("wait 1");
		MegaMovePlayer mover = ActiveDirector.single.player.mainCharacter.GetComponent<MegaMovePlayer>();
		game.Do("swipe Left", "wait 0.4");
		Assert.True(mover.sideOffset < -1.5f, "lane " + mover.sideOffset);
		game.Do("swipe Up");
		Assert.False(mover.isGrounded);
		game.Do("wait 1", "swipe Down");
		Assert.True(mover.GetComponent<MainCharacterController>().gfx.animation.IsPlaying("crouch"));
		game.Do("wait 1", "swipe Right", "wait 0.4");
		Assert.True(Mathf.Abs(mover.sideOffset) < 0.5f, "lane " + mover.sideOffset);
	}

	/// <summary>Race mode with the bounds laid out as the race start does, and a SwipeTester on each racer.</summary>
	static Game Race(Game game)
	{
		ActiveDirector.ToggleMulti();
		ActiveDirector.instance.RefreshViewports();
		foreach (PlayerContainer pc in ActiveDirector.multi.playerContainers)
			pc.player.mainCharacter.AddComponent<SwipeTester>().swipeDetector = pc.player.mainCharacter.GetComponent<SwipeDetector>();
		game.Do("wait 0.1");
		return game;
	}

	/// <summary>Each racer's swipe history, one string a racer ("Left Up").</summary>
	static string[] Histories()
	{
		return EngineHost.guiLabels.Where(l => l.StartsWith("SWIPE HISTORY")).Select(l => string.Join(" ", l.Split('\n').Skip(1)).Trim()).ToArray();
	}

	/// <summary>A swipe from the middle of race player 1's quarter (bottom left in landscape).</summary>
	static void Swipe(float x, float y)
	{
		Touch.Swipe(new Vector2(256, 576), new Vector2(x, y));
	}

	/// <summary>The runner's swipe is in player 1's quarter; the others ignore a touch outside their bounds.</summary>
	[Fact]
	public void ASwipeInARaceReachesOnlyThePlayerOfThatQuarter()
	{
		Game game = Race(new Game());
		game.Do("swipe Left");
		Assert.Equal(new[] { "Left", "", "", "" }, Histories());
		// A finger that starts in player 4's quarter and moves on into player 1's swipes for player 4 only.
		Touch.Swipe(new Vector2(600, 576), new Vector2(-150, 0));
		Assert.Equal(new[] { "Left", "", "", "Left" }, Histories());
	}

	[Fact]
	public void TheSwipeLengthComesFromTheSensitivityAndTheDefaultDpi()
	{
		Game game = new Game();
		GameData.instance.controlSensivity = 1f;
		SwipeDetector prefab = GameDirector.instance.characters[0].GetComponent<SwipeDetector>();
		Assert.Equal(0.5f, prefab.swipeLength);
		// The racers are made from the prefabs: 0.5 inch at 82 dpi (Screen.dpi is 0) is 41 pixels.
		Race(game);
		Swipe(-40, 0);
		Assert.Equal("", Histories()[0]);
		Swipe(-42, 0);
		Assert.Equal("Left", Histories()[0]);
	}

	[Fact]
	public void TheLargerAxisGivesTheDirectionAndATouchSwipesOnce()
	{
		Race(new Game());
		Swipe(30, -40);
		Swipe(-45, 40);
		Swipe(10, 45);
		// 300 pixels cross the length many times, and the finger lifts on a fast move: still one swipe.
		Swipe(300, 0);
		Assert.Equal("Up Left Down Right", Histories()[0]);
	}

	[Fact]
	public void RandomRotateTurnsToANewRandomRotationEveryInterval()
	{
		Game game = new Game();
		Func<string, string> turned = wait => game.Do(wait, "screen").Split('\n').Single(l => l.Contains("Decoration: turned"));
		string settled = turned("wait 1.5");
		Assert.NotEqual("  Decoration: turned (0.0, 0.0, 0.0)", settled.TrimEnd());
		Assert.Equal(settled, turned("wait 0.3"));
		Assert.NotEqual(settled, turned("wait 0.5"));
	}

	[Fact]
	public void DebugHelpersLogKeysListSwipesAndShowTheDebugText()
	{
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		System.Environment.SetEnvironmentVariable("UNITY_DEBUG", "1");
		try
		{
			Game game = new Game();
			Console.SetError(log);
			game.Do("key A");
			Assert.Contains("key pressed <A>,<a>", log.ToString());
			Assert.Contains("[GUI] SWIPE HISTORY: \nRight\nUp\n", game.Do("swipe Right", "swipe Up", "screen"));
			Assert.Contains("[GUI] SWIPE HISTORY:\n", game.Do("key Return", "screen"));
			UIManager.Warn("low on mangos");
			Assert.Contains("[Debug] [FFA500]low on mangos[-] | ", game.Screen());
			Assert.Contains("[Debug] \n", game.Do("key Backspace", "screen"));
		}
		finally
		{
			Console.SetError(stderr);
			System.Environment.SetEnvironmentVariable("UNITY_DEBUG", null);
		}
	}
}

/*
 * Checks that a new Game opens on the main menu with menu music, initialized data and zero coins,
 * and that values saved through GameData's save methods return when a second Game reads the first
 * one's prefs file.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSceneStartsOnTheMainMenuWithMusicAndLoadedData()
	{
		Game game = new Game();
		string screen = game.Screen();
		Assert.Contains("[MainMenu]", screen);
		Assert.Contains("[Music] MenuMusic", screen);
		Assert.True(GameData.instance.initialized);
		Assert.Equal(0, GameData.instance.coins);
		Assert.Equal(GameDirector.instance.characters[0].name, ActiveDirector.single.player.mainCharacter.name);
	}

	[Fact]
	public void SavedDataSurvivesARestart()
	{
		Game first = new Game();
		GameData data = GameData.instance;
		data.coins = 1234;
		data.upgrades[(int)Upgrade.Types.ShieldDuration].currentLevel = 2;
		data.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned = 3;
		data.musicVolume = 0.25f;
		data.SaveOptions();
		data.selectedCharacterIndex = 2;
		GameDirector.instance.characters[2].GetComponent<CharacterInfos>().unlocked = true;
		data.SaveCharacters();
		data.Save();

		// The second Game is given the first one's prefs file, so it loads what was just saved.
		new Game(first.prefsFile);
		// Reread the instance, since the restarted Game supplies its own.
		data = GameData.instance;
		Assert.Equal(1234, data.coins);
		Assert.Equal(2, data.upgrades[(int)Upgrade.Types.ShieldDuration].currentLevel);
		Assert.Equal(3, data.bonuses[(int)Bonus.Types.EXTRA_LIFE].owned);
		Assert.Equal(0.25f, data.musicVolume);
		Assert.Equal(2, data.selectedCharacterIndex);
		Assert.Equal("Tiko", ActiveDirector.single.player.mainCharacter.name);
	}
}

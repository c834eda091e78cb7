/*
 * Holds the scene's character objects, sky dome, music clips and in-game time scale, and hands out
 * the current player's character, controller and MegaMovePlayer from ActiveDirector. Awake
 * registers both music clips with the Jukebox by clip name, and Start restores saved characters
 * through GameData before selecting one and resetting the game.
 */
using UnityEngine;

public class GameDirector : MonoBehaviour
{
    private static GameDirector _instance = null;

    // in world object
    public GameObject[] characters;
    public SkyDome skyDome;
    public AudioClip menuMusic;
    public AudioClip inGameMusic;

    public float inGameTimeScale = 1f;

    #region Variables
    
    public static GameDirector instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(GameDirector)) as GameDirector;
            }

            if (_instance == null)
            {
                Debug.LogError("Could not locate an GameDirector object");
            }

            return _instance;
        }
    }

    public static bool ThereIsAnActiveInstance()
    {
        return (_instance != null && _instance.gameObject != null);
    }

    public GameObject mainCharacter
    {
        get
        {
            // In the editor, when not playing, the first entry of characters is returned instead
            // of the player's character.
            if (Application.isPlaying)
            {
                return ActiveDirector.director.player.mainCharacter;
            }
            else //Editor Mode
            {
                return characters[0];
            }
        }
    }

    public MainCharacterController mainCharacterController
    {
        get
        {
                return ActiveDirector.director.player.mainCharacterController;
        }
    }

    public MegaMovePlayer megaMovePlayer
    {
        get
        {
                return ActiveDirector.director.player.megaMovePlayer;
        }
    }

    #endregion

    #region Events

    public void SetInGameTileScale(float timeScale)
    {
        // Sets Unity's global time scale and remembers it in inGameTimeScale in one assignment.
        Time.timeScale = inGameTimeScale = timeScale;
    }

    void Awake()
    {
        Application.targetFrameRate = 60;
        _instance = this;

        Jukebox.Init();
        Jukebox.AddClip(menuMusic.name, menuMusic);
        Jukebox.AddClip(inGameMusic.name, inGameMusic);
    }

    void OnDestroy()
    {
        // Clearing the static reference makes ThereIsAnActiveInstance false and lets instance
        // search the scene again.
        _instance = null;
    }

    void Start()
    {
        // Characters must be loaded before ChangeCharacter so that the saved
        // selectedCharacterIndex is the one applied.
        GameData.instance.LoadCharacters();
        ActiveDirector.director.player.ChangeCharacter(GameData.instance.selectedCharacterIndex);
        ActiveDirector.director.GameReset();
    }

    public void UseReviveWithCoins()
    {
        // Calls IncReviveUsed on the director by name through SendMessage, so a rename there is
        // not caught at compile time; no coins are deducted in this method.
        ActiveDirector.director.SendMessage("IncReviveUsed");
        ActiveDirector.director.player.Revive();
    }

    #endregion
}

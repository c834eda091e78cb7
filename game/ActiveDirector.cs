/*
 * Scene-wide switchboard that holds the single-player, multiplayer and camera directors, offers
 * static shortcuts to them, and tracks which of the two game directors is active. It keeps a
 * separate screen rotation for each mode. Every rotation change, plus Start and each OnPostRender,
 * runs RefreshViewports. That method broadcasts the rotation to the GUI, narrows the GUI camera
 * and player views to a centered column when not in landscape, and turns wide camera mode on or
 * off. _ToggleSingle and _ToggleMulti switch modes by tearing down the other mode's players,
 * resetting the target director and making it active.
 */
using UnityEngine;

public class ActiveDirector : MonoBehaviour
{
	private enum Rotation
	{
		STRAIGHT,
		MULTI_PORTRAIT,
		MULTI_LANDSCAPE
	}
	
	/// <summary>
	/// Filled by the instance getter; ThereIsAnActiveInstance only checks this cache and never
	/// searches the scene.
	/// </summary>
	private static ActiveDirector _instance = null;
	private bool quitting = false;
	
	[HideInInspector]
	public XDirector			active_director;
	public SingleDirector       single_director;
	public MultiDirector        multi_director;
	public CameraDirector       camera_director;

	public static ActiveDirector instance
	{
		get
		{
			// Searches the scene only while the cache is empty. If none is found it logs an error
			// and returns null, and every static shortcut below then throws a
			// NullReferenceException.
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType(typeof(ActiveDirector)) as ActiveDirector;
			}
			if (_instance == null)
			{
				Debug.LogError("Could not locate an ActiveDirector object");
			}
			return _instance;
		}
	}
	public static bool ThereIsAnActiveInstance() {if (_instance!=null && _instance.gameObject!=null) return true; else return false;}

	public static XDirector director { get { return instance.active_director; } }
	public static MultiDirector multi { get { return instance.multi_director; } }
	public static SingleDirector single { get { return instance.single_director; } }
	/// <summary>
	/// Reaches through the first single-player container, so single_director needs at least one.
	/// </summary>
	public static MainCharacterController singleCharacterController { get { return single.playerContainers[0].player.mainCharacterController; } }
	public static CameraDirector cameraDirector { get { return instance.camera_director; } }

	/// <summary>
	/// Multiplayer is detected by reference equality between the active director and
	/// multi_director.
	/// </summary>
	public static bool is_multi { get { return instance.active_director == instance.multi_director; } }
	
	private Rotation _rotationSingle;
	private Rotation _rotationMulti;
	private Rotation _rotation
	{
		get
		{
			return (is_multi) ? _rotationMulti : _rotationSingle;
		}
	}
	public int iRotationSingle { get { return (int) _rotationSingle; } }
	public int iRotationMulti { get { return (int) _rotationMulti; } }
	public bool rotationStraight { get { return (_rotation == Rotation.STRAIGHT); } }
	public bool rotationLandscape { get { return (_rotation == Rotation.MULTI_LANDSCAPE); } }
	
	public void SetRotationSingle(int rotation)
	{
		// The int is cast without a range check. A value outside 0-2 reaches the default branches,
		// which log an error; RefreshViewports then keeps full width and UpdateWide turns wide
		// off.
		_rotationSingle = (Rotation) rotation;
		RefreshViewports();
	}
	public void SetRotationMulti(int rotation)
	{
		_rotationMulti = (Rotation) rotation;
		RefreshViewports();
	}
	public void ToggleRotation()
	{
		if (is_multi)
		{
			// Multiplayer cycles STRAIGHT, MULTI_PORTRAIT, MULTI_LANDSCAPE, then back to STRAIGHT.
			switch (_rotation)
			{
				case Rotation.STRAIGHT:
					_rotationMulti = Rotation.MULTI_PORTRAIT;
					break;
				case Rotation.MULTI_PORTRAIT:
					_rotationMulti = Rotation.MULTI_LANDSCAPE;
					break;
				case Rotation.MULTI_LANDSCAPE:
					_rotationMulti = Rotation.STRAIGHT;
					break;
				default:
					Debug.LogError("Unknown Rotation mode <" + _rotationMulti + ">");
					break;
			}
		}
		else
		{
			// Single player only alternates between STRAIGHT and MULTI_LANDSCAPE; a MULTI_PORTRAIT
			// set through SetRotationSingle goes to landscape.
			switch (_rotation)
			{
				case Rotation.STRAIGHT:
				case Rotation.MULTI_PORTRAIT:
					_rotationSingle = Rotation.MULTI_LANDSCAPE;
					break;
				case Rotation.MULTI_LANDSCAPE:
					_rotationSingle = Rotation.STRAIGHT;
					break;
				default:
					Debug.LogError("Unknown Rotation mode <" + _rotationSingle + ">");
					break;
			}
		}
		RefreshViewports();
	}
	private void UpdateWide()
	{
		switch (_rotation)
		{
			default:
			case Rotation.STRAIGHT:
			case Rotation.MULTI_PORTRAIT:
				camera_director.WideOff();
				break;
			case Rotation.MULTI_LANDSCAPE:
				camera_director.WideOn();
				break;
		}
	}
	
	public void RefreshViewports()
	{
		multi_director.ui_multi.BroadcastMessage("UpdateGUIRotations");
		// The GUI gets the angle computed for the first single-player container, even in
		// multiplayer.
		cameraDirector.general_gui.BroadcastMessage("UpdateRotation", getRotation(single.playerContainers[0]));

		float viewportWidth = 1.0f;
		switch (_rotation)
		{
			case Rotation.STRAIGHT:
			case Rotation.MULTI_PORTRAIT:
				// Non-landscape modes keep a centered 3:4 column. On 1920x1080, 1920 > 810, so the
				// width is 810/1920 = 0.421875 and the rect starts at x = 0.2890625. On 1080x1920,
				// 1080 < 1440, so full width is kept.
				if (Screen.width > 0.75f * Screen.height)
					viewportWidth = 0.75f * Screen.height / Screen.width;
				else
					viewportWidth = 1.0f;
				break;
			case Rotation.MULTI_LANDSCAPE:
				viewportWidth = 1.0f;
				break;
			default:
				Debug.LogError("Unknown Rotation mode <" + _rotation + ">");
				break;
		}

		cameraDirector.general_gui.transform.FindChild("GUICamera").gameObject.GetComponent<Camera>().rect = new Rect((1.0f - viewportWidth) * 0.5f, 0.0f, viewportWidth, 1.0f);

		// Containers of both directors are updated, whichever mode is active.
		foreach (PlayerContainer playerContainer in multi_director.playerContainers)
		{
		 	playerContainer.UpdateMultiPlayerContainerRotation(viewportWidth);
		}
		foreach (PlayerContainer playerContainer in single_director.playerContainers)
		{
		 	playerContainer.UpdateSinglePlayerContainerRotation(viewportWidth);
		}

		UpdateWide();
	}

	/// <summary>
	/// Angle in degrees: 0 when straight. In landscape it is 270 for a left container and 90
	/// otherwise. In portrait it is 180 for a top container and 0 otherwise.
	/// </summary>
	public int getRotation(PlayerContainer pc)
	{
		if(rotationStraight)
			return 0;
		else
		if(rotationLandscape)
		{
			return pc.isLeft ? 270 : 90;
		}
		else
			return pc.isTop ? 180 : 0;
	}
	
	public void Awake()
	{
		// singles
		active_director = single_director;
		_rotationSingle = Rotation.STRAIGHT;
		_rotationMulti = Rotation.MULTI_LANDSCAPE;
	}
	public void Start()
	{
		RefreshViewports();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.None))
			ToggleRotation();
	}
	
    void OnPostRender()
    {
        RefreshViewports();
    }
	public void _ToggleSingle()
	{
		// Returns at once if the single-player camera setup is already active, so a repeated call
		// changes nothing.
		if (camera_director.single.activeInHierarchy) return;
		camera_director.SendMessage("ToggleSingle");
		multi_director.DestroyPlayers();
		multi_director.RefreshCharacters();
		// Skipped once OnApplicationQuit has set quitting.
		if (!quitting) single_director.player.ChangeCharacter(GameData.instance.selectedCharacterIndex);
		single_director.Reset(false);
		active_director = single_director;
		active_director.GameReset();
	}
	
	public static void ToggleSingle()
	{
		instance._ToggleSingle();
	}
	
	public void _ToggleMulti()
	{
		if (!camera_director.single.activeInHierarchy) return;
		camera_director.SendMessage("ToggleMulti");
		single_director.DestroyPlayers();
		{
			PlayerContainer playerContainer;
			// Reads exactly four multiplayer containers, each taking the character at the same
			// index of multiCharacterIndex, so both need at least four entries.
			for (int i=0; i<4; i++)
			{
				playerContainer = multi_director.playerContainers[i];
				playerContainer.player.ChangeCharacter(GameData.instance.multiCharacterIndex[i]);
			}
		}
		multi_director.RefreshCharacters();
		multi_director.Reset(false);
		// Set active_director
		active_director = multi_director;
		// director reads active_director, so the assignment above must come first for
		// ResetCharacters and the ambience call to reach multi_director.
		director.ResetCharacters();
		active_director.world.currentEnvironment.PlayAmbience(null);
	}
	
	public static void ToggleMulti()
	{
		instance._ToggleMulti();
	}

	void OnApplicationQuit() {
		quitting = true;
	}
}

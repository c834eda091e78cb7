/*
 * One player's quarter of the screen. It holds the player camera, the GUI camera, the current race
 * position pos and the last race snapshot lm. It finds its Player once and its transparency
 * component on every read. It also sets each camera's viewport and the character's swipe bounds
 * and rotation for split-screen or single-screen layouts.
 */
using UnityEngine;

public class PlayerContainer : MonoBehaviour {
    public Position screenPosition;
    public CameraManager playerCamera;
    public UICamera guiCamera;
    private Player _player;
    private PlayerTransparencyBasedOnCamera _tr;

    /* Current position */
    [HideInInspector]
    public PlayerPos pos;

    /* Last position */
    [HideInInspector]
    public PlayerPos lm;

    /// <summary>
    /// Which quarter the container takes; isTop, isLeft and the viewport switch read it.
    /// </summary>
    public enum Position {
        BottomLeft=0,
        TopLeft=1,
        TopRight=2,
        BottomRight=3
    }

    /// <summary>
    /// pos is created once here and reset for each race by MultiDirector.ResetPos; the back
    /// references let the PlayerPos and the camera reach this container.
    /// </summary>
    public void Awake() {
        pos = new PlayerPos();
        pos.pc = this;
        if (playerCamera) {
            playerCamera.pc = this;
        }
    }
    
    /// <summary>
    /// A separate copy, so resetting pos for the next race leaves lm unchanged.
    /// </summary>
    public void ClonePos() {
        lm = new PlayerPos(pos);
    }

    public bool isTop {
        get {
            return (screenPosition == Position.TopLeft || screenPosition == Position.TopRight);
        }
    }

    public bool isLeft {
        get {
            return (screenPosition == Position.TopLeft || screenPosition == Position.BottomLeft);
        }
    }

    public Player player {
        get {
            // The lookup is cached once it finds a Player and tried again while none is found.
            if (_player == null) {
                _player = GetComponentInChildren<Player>();
            }
            return _player;
        }
    }

    /* Troll way to find my transparency shader who needs the renderers
	 * Player awakes later than PlayerContainer, cannot provide it. */
    public PlayerTransparencyBasedOnCamera tr {
        get {
            // Looked up again on every read and never cached; each hit gets this container as its
            // pc.
            _tr = GetComponentInChildren<PlayerTransparencyBasedOnCamera>();
            if (_tr != null) {
                _tr.pc = this;
            }
            return _tr;
        }
    }

    public void UpdateMultiPlayerContainerRotation(float ratioW) {
        float x = 0;
        float y = 0;
        switch (screenPosition) {
        case Position.TopLeft:
            // Each quarter is half of the ratioW-wide centred area: with ratioW 0.8, the left ones
            // start at x 0.1, the right ones at 0.5, and each is 0.4 wide and 0.5 high.
            x = (1 - ratioW)*0.5f;
            y = 0.5f;
            break;
        case Position.BottomLeft:
            x = (1 - ratioW)*0.5f;
            y = 0f;
            break;
        case Position.TopRight:
            x = (1 - ratioW)*0.5f + ratioW*0.5f;
            y = 0.5f;
            break;
        case Position.BottomRight:
            x = (1 - ratioW)*0.5f + ratioW*0.5f;
            y = 0f;
            break;
        }
        playerCamera.camera.rect = new Rect(x, y, ratioW*0.5f, 0.5f);
        guiCamera.camera.rect = new Rect(x, y, ratioW*0.5f, 0.5f);
        UpdateCharacterContainerRotation();
    }

    public void UpdateSinglePlayerContainerRotation(float ratioW) {
        // The width is centred: ratioW 0.8 gives x 0.1 and width 0.8 at full height.
        playerCamera.camera.rect =  new Rect((1 - ratioW)*0.5f, 0, ratioW, 1);
        guiCamera.camera.rect =  new Rect((1 - ratioW)*0.5f, 0, ratioW, 1);
        UpdateCharacterContainerRotation();
    }

    public void UpdateCharacterContainerRotation() {
        // Before ChangeCharacter there is no character to fit.
        if (player.mainCharacter == null) {
            return;
        }
        SwipeDetector sd = player.mainCharacter.GetComponent<SwipeDetector>();
        // Viewport fractions become pixel bounds: a rect from x 0.5 to 0.9 on a 1920-pixel screen
        // gives 960 to 1728.
        sd.minX = playerCamera.camera.rect.x * Screen.width;
        sd.maxX = playerCamera.camera.rect.xMax * Screen.width;
        sd.minY = playerCamera.camera.rect.y * Screen.height;
        sd.maxY = playerCamera.camera.rect.yMax * Screen.height;
        sd.uiCamera = guiCamera.camera;
        int angle = ActiveDirector.instance.getRotation(this);
        player.mainCharacterController.UpdateRotation(angle);
    }
}

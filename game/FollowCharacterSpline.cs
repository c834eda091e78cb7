using UnityEngine;


// This class need to be a component in the top world cameraPath
// that follows the main character artificially using the spline information
// only taking the y axis from the spline.
// This class also holds a reference to the MainCameraManager.

[AddComponentMenu("Norreno Studios/Actors/Follow Character Spline")]
public class FollowCharacterSpline : MonoBehaviour
{
    MainCameraManager _mainCameraManager;
    Vector3 _pos;

    /// <summary>
    /// The main character this object follows.
    /// </summary>
    [HideInInspector]
    public MainCharacterController mainCharController;


    void Awake()
    {
        _pos = new Vector3();
        _mainCameraManager = GetComponentInChildren<MainCameraManager>();
    }

    /// <summary>
    /// Not called by Unity, so the owner must call it each frame after assigning
    /// mainCharController.
    /// </summary>
    public void DoUpdate()
    {
        // We take the Y value from the parent spline character and copy the character's rotation.
        _pos.Set(mainCharController.transform.position.x, mainCharController.splineY, mainCharController.transform.position.z);
        transform.position = _pos;
        transform.rotation = mainCharController.transform.rotation;
    }

    public MainCameraManager mainCameraManager
    {
        get { return _mainCameraManager; }
    }

}

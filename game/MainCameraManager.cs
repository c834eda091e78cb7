/*
 * Moves a camera rig relative to its parent, whose FollowCharacterSpline supplies the character
 * flags (crouching, turning, jumping, verticalSpeed) that choose the pose each frame. DoUpdate is
 * public rather than a Unity message, so another component must call it each frame. It
 * smooth-damps toward a lane target and crouch or jump angles, adds a curve-driven bounce roll
 * plus lane-change and turning tilts, then applies shake and the liana offset. Setters such as
 * MoveLateralTo, BeginTurning, Died and Detach only change fields that DoUpdate reads later, and
 * several forward to the CameraManager in mainCamera. Start captures the starting local pose, and
 * Reset returns all state to it.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Camera Manager")]
public class MainCameraManager : MonoBehaviour {
	public CameraManager mainCamera;
	public Transform cameraTarget;

	public AnimationCurve bouncingCurve;
	public float changeLaneSmoothTime = 0.1f;
	public float bouncingDuration = 1.0f;
	public float bouncingScale = 1.0f;
	public float yLerpSpeed = 10.0f;
	public float changeLaneTiltMagnitude = 5.0f;
	public float changeLaneTiltLerpTime = 0.035f;
	public float turningTiltMagnitude = 5.0f;
	public float turningTiltLerpTime = 0.3f;
	public float shakeDecay = 0.2f;
	public float shakeIntensity = 0.3f;
	public float rotationShakeIntensity = 0.3f;
	public float introTime = 0.45f;
	public float jumpingSmoothTime = 0.2f;
	public float crouchingSmoothTime = 0.2f;

	public Vector3 onDieLocalRotation;
	public Vector3 jumpingTargetAngle;
	public Vector3 crouchingLocalPosition;
	public Vector3 crouchingTargetAngle;

	// Liana mode
	public Vector3 lianaModeOffset = new Vector3(1.3f,0,0);
	public Vector3 lianaModeRotation = new Vector3(0,350,0);
	public Vector3 jungleToBranchesModeOffset = new Vector3(1.3f,0,0);
	public Vector3 jungleToBranchesModeRotation = new Vector3(0,350,0);

	private FollowCharacterSpline _followCharacterSpline;
	private Vector3 _startingLocalPosition;
	private bool _died;
	/// <summary>
	/// Only x is changed, by MoveLateralTo, so y and z stay at the starting local position.
	/// </summary>
	private Vector3 _targetPosition;
	private Vector3 _eulerRotation;
	private Quaternion _localRotation;
	private Quaternion _startingLocalRotation;
	private float _tiltTargetEulerRotation;
	private float _currentTiltTargetEulerRotation;
	private float _tiltTurningEulerRotation;
	private float _currentTiltTurningEulerRotation;
	private float _timer;
	private bool _bouncing;
	private bool _turning;
	private float _introTimer;
	private float _vel1;
	private float _vel2;
	private Vector3 _velVect;
	private Vector3 _velVect2;
	private Vector3 _velVect3;
	private float _shakeIntensity;
	private float _shakeRotIntensity;
	private Vector3 _shakeLocalPos;
	private Quaternion _shakeRotOffset;
	private Vector3 _localPosition;

	// Liana mode
	private bool _lianaMode;
	private bool _terrainToBranchesMode;
	private bool _arrived;


	/// <summary>
	/// Shared by both offset modes: liana mode accumulates toward _offsetTarget and adds the result
	/// to the shaken transform, while terrain-to-branches mode uses _offsetTarget as an absolute
	/// local position.
	/// </summary>
	Vector3 _offsetAccum;
	Vector3 _offsetTarget;

	Quaternion _rotationAccum;
	Quaternion _rotationTarget;


	void Start(){
		_followCharacterSpline = transform.parent.GetComponent<FollowCharacterSpline> ();
		_startingLocalPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		_startingLocalRotation = transform.localRotation;

		// Reset copies the starting pose captured above, so it must run after these two
		// assignments.
		Reset ();
	}

	public void Reset(){
		mainCamera.Reset ();
		_localPosition = _startingLocalPosition;
		_targetPosition = _startingLocalPosition;
		_localRotation = _startingLocalRotation;
		_eulerRotation = _startingLocalRotation.eulerAngles;
		_died = false;

		// Change Lane Tilt
		_tiltTargetEulerRotation = 0;
		_currentTiltTargetEulerRotation =0;

		// Turning Tilt
		_tiltTurningEulerRotation = 0;
		_currentTiltTurningEulerRotation = 0;

		_bouncing = false;
		_turning = false;

		_timer = 0;

		_velVect = Vector3.zero;
		_velVect2 = Vector3.zero;
		_velVect3 = Vector3.zero;

		// Liana offsetmode
		_offsetAccum = Vector3.zero;
		_offsetTarget = Vector3.zero;
		_rotationAccum = Quaternion.identity;
		_rotationTarget = Quaternion.identity;

		_vel1 = 0;
		_vel2 = 0;

		lianaMode = false;
		_terrainToBranchesMode = false;
		_arrived = false;
	}

	public void DoUpdate(){ 
		// While paused nothing moves and the SmoothDamp velocities are not advanced.
		if( Time.timeScale <= 0 ) {
			return;
		}

		// Lerp to startposition when arriving at end game
		if(_arrived) {
			// After Detach the rig eases back to its starting position, and yaw is forced to 0.
			// Shake, bounce, tilts and offsets are all skipped until Reset clears _arrived.
			_localPosition = Vector3.SmoothDamp (_localPosition, _startingLocalPosition, ref _velVect, changeLaneSmoothTime);
			transform.localPosition = _localPosition;

			_eulerRotation = Vector3.SmoothDamp (_eulerRotation, _startingLocalRotation.eulerAngles, ref _velVect3, crouchingSmoothTime);
			_eulerRotation.y = 0;
			
			_localRotation.eulerAngles = _eulerRotation;
			
			transform.localRotation = _localRotation;

			return;
		}

		// Once _introTimer drops below zero, following begins. BeginFollowLookAt sets the timer to
		// float.MaxValue, so an intro started that way is not ended here.
		if(mainCamera.stateIntro){
			_introTimer -= Time.deltaTime;

			if(_introTimer < 0){
				mainCamera.StartFollowing(this);
			}
		}

		if (_died) {
			// On death the rig returns to its start position and rolls toward onDieLocalRotation
			// with no bounce, tilt or liana offset. Shake still applies, and ShakeUpdate is what
			// writes the transform.
			_localPosition = Vector3.SmoothDamp (_localPosition, _startingLocalPosition, ref _velVect, changeLaneSmoothTime);
			_eulerRotation = Vector3.SmoothDamp (_eulerRotation, onDieLocalRotation, ref _velVect3, crouchingSmoothTime);
			_localRotation.eulerAngles = _eulerRotation;

			ShakeUpdate ();
		} else {
			if(!_terrainToBranchesMode){
				// Y lerp && change lanes lerp
				_localPosition = Vector3.SmoothDamp (_localPosition, _targetPosition, ref _velVect, changeLaneSmoothTime);

				// Crouch local position
				if(_followCharacterSpline.mainCharController.crouching && !_followCharacterSpline.mainCharController.turning){
					// This runs after the lane SmoothDamp on the same _localPosition but with its
					// own velocity, so both pulls act every frame while crouching.
					_localPosition = Vector3.SmoothDamp (_localPosition, crouchingLocalPosition, ref _velVect2, crouchingSmoothTime);
				}

				// Local bouncing stuff
				if (_bouncing) {
					// Guards the division in the bounce-curve lookup and the wrap loop below
					// against zero, and overwrites the public field.
					if (bouncingDuration <= 0.0f) {
						bouncingDuration = 1.0f;
					}

					_timer += Time.deltaTime;

					// Wraps the timer into one period, for example duration 1 and timer 2.3 give
					// 1.3, then 0.3.
					while (_timer > bouncingDuration) {
						_timer -= bouncingDuration;
					}
				} else {
					_timer = 0;
				}

				// Local rotation change states
				if(_followCharacterSpline.mainCharController.crouching && !_followCharacterSpline.mainCharController.turning){
					_eulerRotation = Vector3.SmoothDamp (_eulerRotation, crouchingTargetAngle, ref _velVect3, crouchingSmoothTime);
				} else if(_followCharacterSpline.mainCharController.jumping){
					if(_followCharacterSpline.mainCharController.verticalSpeed > 0){
						_eulerRotation = Vector3.SmoothDamp (_eulerRotation, jumpingTargetAngle, ref _velVect3, jumpingSmoothTime);
					} else {
						_eulerRotation = Vector3.SmoothDamp (_eulerRotation, _startingLocalRotation.eulerAngles, ref _velVect3, jumpingSmoothTime);
					}
				} else {
					_eulerRotation = Vector3.SmoothDamp (_eulerRotation, _startingLocalRotation.eulerAngles, ref _velVect3, jumpingSmoothTime);
				}
				
				// Roll = starting z + curve(timer / duration) × bouncingScale. When not bouncing
				// the timer is 0, so the curve's value at 0 is used.
				_eulerRotation.z = _startingLocalRotation.eulerAngles.z + (bouncingCurve.Evaluate (_timer / bouncingDuration) * bouncingScale);
				// Yaw is always forced to 0, so any starting y rotation is dropped.
				_eulerRotation.y = 0;
				
				// Local rotation change lane
				_currentTiltTargetEulerRotation = Mathf.SmoothDamp (_currentTiltTargetEulerRotation, _tiltTargetEulerRotation, ref _vel1, changeLaneTiltLerpTime);
				// Lane tilt is a pulse. MoveLateralTo sets the target, for example 5 × -1 = -5.
				// Once the current tilt is within 0.1 of it, the target resets to 0 and the tilt
				// swings back.
				if (Mathf.Abs (_currentTiltTargetEulerRotation - _tiltTargetEulerRotation) < 0.1f) {
					_tiltTargetEulerRotation = 0;
				}
				
				// Local rotation turning
				if(!_turning){
					_tiltTurningEulerRotation = 0;
				}
				_currentTiltTurningEulerRotation = Mathf.SmoothDamp (_currentTiltTurningEulerRotation, _tiltTurningEulerRotation, ref _vel2, turningTiltLerpTime);
				
				// Add rotations together
				_eulerRotation.z += (_currentTiltTargetEulerRotation + _currentTiltTurningEulerRotation);
				
				_localRotation.eulerAngles = _eulerRotation;
				
				// ShakeUpdate writes the transform first, and UpdateLianaMode then adds its offset
				// and rotation on top, so this order matters.
				ShakeUpdate ();
				
				// Liana mode
				UpdateLianaMode();
			} else {
				// Only position moves, toward _offsetTarget as an absolute target, and the
				// rotation is left unchanged in this mode.
				UpdateOffsetMode();
			}
		}
	}

	/// <summary>
	/// Jitter is added to the smoothed pose without being stored back, so it never accumulates.
	/// Both intensities fall linearly, for example 0.3 at a decay of 0.2 per second lasts 1.5 s.
	/// </summary>
	void ShakeUpdate(){
		if (_shakeIntensity > 0 || _shakeRotIntensity> 0) {
			_shakeLocalPos = _localPosition + Random.insideUnitSphere * _shakeIntensity;
			// Each of the four quaternion components gets its own random offset of up to 0.2 × the
			// rotation intensity.
			_shakeRotOffset = new Quaternion(
				_localRotation.x + Random.Range (-_shakeRotIntensity, _shakeRotIntensity) * 0.2f,
				_localRotation.y + Random.Range (-_shakeRotIntensity, _shakeRotIntensity) * 0.2f,
				_localRotation.z + Random.Range (-_shakeRotIntensity, _shakeRotIntensity) * 0.2f,
				_localRotation.w + Random.Range (-_shakeRotIntensity, _shakeRotIntensity) * 0.2f);
			_shakeIntensity = Mathf.Clamp(_shakeIntensity - (shakeDecay * Time.deltaTime),0,float.MaxValue);
			_shakeRotIntensity = Mathf.Clamp(_shakeRotIntensity - (shakeDecay * Time.deltaTime),0,float.MaxValue);
		}else {
			_shakeLocalPos = _localPosition;
			_shakeRotOffset = _localRotation;
		}

		transform.localPosition = _shakeLocalPos;
		transform.localRotation = _shakeRotOffset;
	}

	/// <summary>
	/// Each frame the accumulators move 5 × deltaTime of the way toward their targets, giving an
	/// exponential ease. They are applied on top of the transform after shake.
	/// </summary>
	void UpdateLianaMode(){
		// Offset Interpolation
		_offsetAccum = Vector3.Lerp (_offsetAccum, _offsetTarget, 5 * Time.deltaTime);
		transform.localPosition += _offsetAccum;
		
		// Rotation Interpolation
		_rotationAccum = Quaternion.Lerp (_rotationAccum, _rotationTarget, 5 * Time.deltaTime);
		transform.localRotation *= _rotationAccum;
	}

	void UpdateOffsetMode(){
		// Eases 3 × deltaTime of the way toward _offsetTarget per frame.
		_localPosition = Vector3.Lerp (_localPosition, _offsetTarget, 3* Time.deltaTime);
		transform.localPosition = _localPosition;
	}


	// State Setters --------------------------------------------------------------
	public void StartGame(bool immediateStart){
		// DoUpdate counts this down while mainCamera reports the intro state.
		_introTimer = introTime;
		
		if(immediateStart){
			mainCamera.ImmediateStart(this);
		}else{
			mainCamera.StartIntro(this);
		}

		StartBouncing ();
	}
	
	public void BeginFollowLookAt(){
		_introTimer = float.MaxValue;
		
		mainCamera.StartIntro(this);
	}
	
	public void BeginFollow(){
		mainCamera.StartFollowingCutcene(this);
	}

	// Other method -------------------------------------------------------------
	public void MoveLateralTo(float x, int direction){
		_targetPosition.x = x;

		// The sign of direction picks the tilt side, for example with direction 1 and the default
		// magnitude 5 the target is 5 degrees.
		_tiltTargetEulerRotation = changeLaneTiltMagnitude * direction;
	}

	public void StopBouncing(){
		_bouncing = false;
	}

	public void StartBouncing(){
		_bouncing = true;
	}

	public void BeginTurning(int direction){
		_turning = true;

		_tiltTurningEulerRotation = turningTiltMagnitude * direction;
	}

	public void EndTurning(){
		_turning = false;
	}

	public void Detach(){
		EndTurning ();
		StopBouncing ();

		// This stays set until Reset, and DoUpdate then skips every other behaviour.
		_arrived = true;
	}

	public void Shake(){
		// These two values are overwritten on the next ShakeUpdate. Restarting the intensities is
		// what triggers the shake.
		_shakeLocalPos = Vector3.zero;
		_shakeRotOffset = Quaternion.identity;

		_shakeIntensity = shakeIntensity;
		_shakeRotIntensity = rotationShakeIntensity;
	}

	public bool lianaMode{
		get {
			return _lianaMode;
		}
		set {
			_lianaMode = value;
			
			// Lerp to target if liana mode
			if(_lianaMode){
				_offsetTarget = lianaModeOffset;
				_rotationTarget = Quaternion.Euler(lianaModeRotation);
			}else{
				_offsetTarget = Vector3.zero;
				_rotationTarget = Quaternion.identity;
			}
		}
	}

	public bool terrainToBranchesMode{
		get {
			return _terrainToBranchesMode;
		}
		set {
			_terrainToBranchesMode = value;

			// Lerp to target if terrain to branches mode
			if(_terrainToBranchesMode){
				// Switching this mode on also puts mainCamera into its cutscene state.
				mainCamera.StartCutscene();

				_offsetTarget = jungleToBranchesModeOffset;
				_rotationTarget = Quaternion.Euler(jungleToBranchesModeRotation);
			} else {
				_offsetTarget = Vector3.zero;
				_rotationTarget = Quaternion.identity;
			}
		}
	}
	/// <summary>
	/// Resets to normal state
	/// </summary>
	public void ResetDie(){
		// The backing fields are written directly, so the property setters and StartCutscene are
		// not invoked. _arrived and the current positions are left as they are.
		_offsetTarget = Vector3.zero;
		_rotationTarget = Quaternion.identity;
		
		_lianaMode = false;
		_terrainToBranchesMode = false;

		_died = false;
	}

	public void Died(){
		_died = true;
	}

	public Vector3 GetPositionToLookAtInIntro(){
		return cameraTarget.position;
	}

	public void ResetFollowLerp(){
		mainCamera.ResetFollowLerp ();
	}

	public void HoldCamera(){
		mainCamera.StopFollowing ();
	}

	public void UnholdCamera(){
		mainCamera.SetToGameState ();
	}
}

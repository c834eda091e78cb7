using UnityEngine;

/// <summary>
/// A player's camera. MainCameraManager (a pose that rides along behind the character) tells it
/// what to do: look at the character during the intro, follow the pose, or hold still. Following
/// eases in: the share of the way to the pose taken each frame grows from 0 to 1 (then the camera
/// sits on the pose) at followLerpSpeed per second, so a camera that was held or in the intro
/// swings smoothly behind the runner.
/// </summary>
[AddComponentMenu("Norreno Studios/Actors/Camera Manager")]
public class CameraManager : MonoBehaviour
{
	private enum State
	{
		IDLE,
		INTRO,
		FOLLOWING,
		STOPPED
	}

	public float followLerpSpeed = 1.5f;

	[HideInInspector]
	public PlayerContainer pc;

	private State _state = State.IDLE;
	private MainCameraManager _target;
	private float _followLerp;
	private bool _startPoseKept;
	private Vector3 _startLocalPosition;
	private Quaternion _startLocalRotation;

	void Awake()
	{
		KeepStartPose();
	}

	/// <summary>
	/// The pose the scene gives the camera is its menu view, which Reset returns to. A camera
	/// under an inactive set has not woken yet when it is first reset, so Reset keeps it too.
	/// </summary>
	private void KeepStartPose()
	{
		if (_startPoseKept)
			return;
		_startPoseKept = true;
		_startLocalPosition = transform.localPosition;
		_startLocalRotation = transform.localRotation;
	}

	public bool stateIntro
	{
		get { return _state == State.INTRO; }
	}

	public void Reset()
	{
		KeepStartPose();
		_state = State.IDLE;
		_followLerp = 0;
		transform.localPosition = _startLocalPosition;
		transform.localRotation = _startLocalRotation;
	}

	/// <summary>
	/// Stays where it is and turns to the character.
	/// </summary>
	public void StartIntro(MainCameraManager target)
	{
		_target = target;
		_state = State.INTRO;
	}

	/// <summary>
	/// Jumps onto the pose at once and follows it.
	/// </summary>
	public void ImmediateStart(MainCameraManager target)
	{
		_target = target;
		_state = State.FOLLOWING;
		_followLerp = 1;
		transform.position = target.transform.position;
		transform.rotation = target.transform.rotation;
	}

	public void StartFollowing(MainCameraManager target)
	{
		_target = target;
		_state = State.FOLLOWING;
		_followLerp = 0;
	}

	/// <summary>
	/// After a cutscene the camera eases from where the cutscene left it.
	/// </summary>
	public void StartFollowingCutcene(MainCameraManager target)
	{
		StartFollowing(target);
	}

	/// <summary>
	/// In a cutscene the pose itself moves to the cutscene's offset; the camera goes on following.
	/// </summary>
	public void StartCutscene()
	{
		_state = State.FOLLOWING;
	}

	public void ResetFollowLerp()
	{
		_followLerp = 0;
	}

	public void StopFollowing()
	{
		_state = State.STOPPED;
	}

	/// <summary>
	/// Back to following after a hold, easing in from the share the hold left.
	/// </summary>
	public void SetToGameState()
	{
		_state = State.FOLLOWING;
	}

	/// <summary>
	/// Puts the camera on a dummy of the track (the view of a segment's cutscene).
	/// </summary>
	public void SetPosition(Transform dummy)
	{
		transform.position = dummy.position;
		transform.rotation = dummy.rotation;
	}

	void LateUpdate()
	{
		if (_target == null)
			return;
		switch (_state)
		{
			case State.INTRO:
				Vector3 look = _target.GetPositionToLookAtInIntro() - transform.position;
				if (look != Vector3.zero)
					transform.rotation = Quaternion.LookRotation(look);
				break;
			case State.FOLLOWING:
				_followLerp = Mathf.Min(1f, _followLerp + followLerpSpeed * Time.deltaTime);
				transform.position = Vector3.Lerp(transform.position, _target.transform.position, _followLerp);
				transform.rotation = Quaternion.Lerp(transform.rotation, _target.transform.rotation, _followLerp);
				break;
		}
	}
}

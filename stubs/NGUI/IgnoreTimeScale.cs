// Stand-in for NGUI's IgnoreTimeScale: a behaviour that measures its frame time on the unscaled
// clock (Time.realtimeSinceStartup), so it keeps its pace while Time.timeScale slows the game.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour {
	private float _timeStart;
	private float _timeDelta;
	private bool _timeStarted;

	/// <summary>
	/// The unscaled seconds between the last two calls of UpdateRealTimeDelta.
	/// </summary>
	public float realTimeDelta {
		get { return _timeDelta; }
	}

	protected virtual void OnEnable() {
		_timeStarted = false;
	}

	/// <summary>
	/// Call once per frame. The first call after enabling gives 0; a gap counts as at most 1 second.
	/// </summary>
	protected float UpdateRealTimeDelta() {
		float now = Time.realtimeSinceStartup;
		_timeDelta = _timeStarted ? Mathf.Clamp(now - _timeStart, 0f, 1f) : 0f;
		_timeStarted = true;
		_timeStart = now;
		return _timeDelta;
	}
}

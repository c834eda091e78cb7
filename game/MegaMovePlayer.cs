using UnityEngine;

/// <summary>
/// Moves the character along the current segment's spline: the distance along it, a side offset
/// (to the right of the spline, in world units) for the lanes, and the height (jump and gravity
/// over the ground found by a ray down through raycastMask). Speeds are in units per second.
/// The player hands a new track over through this object's MegaShapeFollow target (see Reset).
/// </summary>
[AddComponentMenu("Norreno Studios/Actors/Mega Move Player")]
public class MegaMovePlayer : MonoBehaviour
{
	/// <summary>
	/// Downward acceleration, a positive number.
	/// </summary>
	public float gravity = 40f;
	/// <summary>
	/// The ground layers only: the trigger layers must be left out.
	/// </summary>
	public LayerMask raycastMask;
	/// <summary>
	/// Hanging from a liana: no gravity, the height is left to whoever sets the transform.
	/// </summary>
	[HideInInspector]
	public bool flying = false;
	[HideInInspector]
	public float sideOffset = 0f;
	[HideInInspector]
	public float distance = 0f;

	private MegaShape _spline;
	private float _passedDistance;
	private float _y;
	private float _verticalSpeed;
	private bool _isGrounded = true;
	private float _terrainY;
	private PhysicMaterial _groundMaterial;
	private float _lateralSpeed;

	// The ground probe starts this far above the feet (slopes up) and a ground farther than
	// maxStepDown below a grounded runner makes it fall.
	private const float probeUp = 2f;
	private const float probeDown = 2f;
	private const float maxStepDown = 1f;

	public float totalDistance
	{
		// Lengths of the splines already left plus the distance along this one.
		get { return _passedDistance + distance; }
	}

	public float normalizedPosition
	{
		get { return (_spline != null && _spline.length > 0f) ? distance / _spline.length : 0f; }
	}

	public bool isGrounded
	{
		get { return _isGrounded; }
	}

	public float verticalSpeed
	{
		get { return _verticalSpeed; }
	}

	public float terrainY
	{
		get { return _terrainY; }
	}

	public PhysicMaterial groundMaterial
	{
		get { return _groundMaterial; }
	}

	/// <summary>
	/// Back on the ground, not moving up or sideways. A shape set as this object's MegaShapeFollow
	/// target (Player.ResetCharacter does it for a new game) becomes the spline, from its start
	/// and with the total distance at 0; the target is then cleared. Without one (a revival) the
	/// spline and distances are kept. The side offset is always kept: the controller keeps its
	/// lane too.
	/// </summary>
	public void Reset()
	{
		MegaShapeFollow follow = GetComponent<MegaShapeFollow>();
		if (follow != null && follow.Targets.Length > 0 && follow.Targets[0].shape != null)
		{
			_spline = follow.Targets[0].shape;
			follow.Targets[0].shape = null;
			distance = 0f;
			_passedDistance = 0f;
		}
		_verticalSpeed = 0f;
		_lateralSpeed = 0f;
		_isGrounded = true;
		flying = false;
		_y = (_spline != null) ? GetPositionWithoutLocalOffset().y : transform.position.y;
		_terrainY = _y;
	}

	public void MoveForward(float speed)
	{
		distance += speed * Time.deltaTime;
	}

	/// <summary>
	/// Switches to another spline at the same distance (the lanes of a fork start together).
	/// </summary>
	public void SetSpline(MegaShape shape)
	{
		_spline = shape;
	}

	/// <summary>
	/// Goes on to the next spline: oldDistance is the distance reached on the current one, and
	/// what lies beyond its end is carried onto the new one.
	/// </summary>
	public void SetSpline(MegaShape shape, float oldDistance)
	{
		if (_spline != null)
		{
			float length = _spline.length;
			_passedDistance += length;
			oldDistance -= length;
		}
		_spline = shape;
		distance = Mathf.Max(0f, oldDistance);
	}

	public void SetNormalizedPositionIntoSplince(float normalizedPosition)
	{
		if (_spline != null)
			distance = normalizedPosition * _spline.length;
	}

	/// <summary>
	/// Eases the side offset towards target (smoothTime in seconds); true once within tolerance.
	/// </summary>
	public bool MoveLateralDamped(float target, float smoothTime, float tolerance)
	{
		sideOffset = Mathf.SmoothDamp(sideOffset, target, ref _lateralSpeed, smoothTime);
		if (Mathf.Abs(sideOffset - target) <= tolerance)
		{
			_lateralSpeed = 0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets the vertical speed (negative pushes down) and leaves the ground.
	/// </summary>
	public void Jump(float speed)
	{
		_verticalSpeed = speed;
		_isGrounded = false;
	}

	/// <summary>
	/// Ends a jump at once: back on the ground last found.
	/// </summary>
	public void ResetJump()
	{
		_verticalSpeed = 0f;
		_isGrounded = true;
		_y = _terrainY;
	}

	/// <summary>
	/// The point of the spline at the current distance, without side offset or height. Past the
	/// ends the line goes straight on, so a runner that overshoots moves on smoothly until the
	/// controller passes it to the next spline.
	/// </summary>
	public Vector3 GetPositionWithoutLocalOffset()
	{
		float length = _spline.length;
		if (distance > length)
			return _spline.GetPoint(length) + _spline.GetTangent(length) * (distance - length);
		if (distance < 0f)
			return _spline.GetPoint(0f) + _spline.GetTangent(0f) * distance;
		return _spline.GetPoint(distance);
	}

	/// <summary>
	/// Places the transform on the spline at distance and side offset, facing along it, at the
	/// height given by jump and gravity over the ground (where the ray finds none, a hole, the
	/// spline's height is the ground: the controller plays the fall).
	/// dead: stopped by a hit, the ground is not probed again. stopped: not running on its own
	/// (dying, being revived): no more rising, the body comes down to the ground.
	/// </summary>
	public void DoUpdate(bool dead, bool stopped)
	{
		if (_spline == null)
			return;

		Vector3 onSpline = GetPositionWithoutLocalOffset();
		Vector3 forward = _spline.GetTangent(Mathf.Clamp(distance, 0f, _spline.length));
		Quaternion rotation = Quaternion.LookRotation(forward);
		Vector3 position = onSpline + rotation * Vector3.right * sideOffset;

		if (!dead)
			ProbeGround(position, onSpline.y);

		if (flying)
		{
			_y = transform.position.y;
			_verticalSpeed = 0f;
			_isGrounded = false;
		}
		else
		{
			if (stopped && _verticalSpeed > 0f)
				_verticalSpeed = 0f;
			if (_isGrounded && _terrainY < _y - maxStepDown)
				_isGrounded = false;

			if (_isGrounded)
			{
				_y = _terrainY;
				_verticalSpeed = 0f;
			}
			else
			{
				_verticalSpeed -= gravity * Time.deltaTime;
				_y += _verticalSpeed * Time.deltaTime;
				if (_y <= _terrainY && _verticalSpeed <= 0f)
				{
					_y = _terrainY;
					_verticalSpeed = 0f;
					_isGrounded = true;
				}
			}
		}

		transform.position = new Vector3(position.x, _y, position.z);
		transform.rotation = rotation;
	}

	private void ProbeGround(Vector3 position, float splineY)
	{
		float top = Mathf.Max(_y, splineY) + probeUp;
		RaycastHit hit;
		if (Physics.Raycast(new Vector3(position.x, top, position.z), Vector3.down, out hit, top - (splineY - probeDown), raycastMask))
		{
			_terrainY = hit.point.y;
			_groundMaterial = hit.collider.material;
		}
		else
		{
			_terrainY = splineY;
			_groundMaterial = null;
		}
	}
}

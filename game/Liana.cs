using UnityEngine;

/// <summary>
/// On the "liana" trigger of a segment (met by the character's liana anchor). While a character
/// hangs from it the vine (pivot, hanging down its -y) swings forward and anchorPoint (the hands'
/// height, a child of pivot) rises; a character still hanging when it reaches maxAngle falls.
/// Without a character it swings back to rest.
/// </summary>
[AddComponentMenu("Norreno Studios/World/Liana")]
public class Liana : MonoBehaviour
{
	public Transform anchorPoint;
	public Transform pivot;
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float swingSpeed = 40f;
	public float maxAngle = 60f;
	[HideInInspector]
	public MainCharacterController character;
	[HideInInspector]
	public float angle = 0f;

	void OnEnable()
	{
		character = null;
		angle = 0f;
		Swing();
	}

	void Update()
	{
		angle = Mathf.MoveTowards(angle, (character != null) ? maxAngle : 0f, swingSpeed * Time.deltaTime);
		Swing();
		if (character != null && angle >= maxAngle)
			character.DieOnLiana();
	}

	private void Swing()
	{
		if (pivot != null)
			pivot.localRotation = Quaternion.Euler(-angle, 0f, 0f);
	}
}

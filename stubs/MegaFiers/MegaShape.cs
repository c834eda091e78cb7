// Stand-in for MegaFiers' MegaShape: a track line through knots. Kept plain: straight pieces from
// knot to knot, measured by distance along them.
using UnityEngine;

public class MegaShape : MonoBehaviour {
	/// <summary>
	/// The knots in this object's own space (as Unity keeps a shape's knots), so a segment that is
	/// moved or instantiated elsewhere carries its track along. At least two.
	/// </summary>
	public Vector3[] knots = new Vector3[0];

	/// <summary>
	/// The length of the line in world units.
	/// </summary>
	public float length {
		get {
			float total = 0f;
			for (int i = 0; i + 1 < knots.Length; i++) total += Vector3.Distance(Knot(i), Knot(i + 1));
			return total;
		}
	}

	/// <summary>
	/// The world point at a distance from the first knot (clamped to the ends).
	/// </summary>
	public Vector3 GetPoint(float distance) {
		float t;
		int i = Locate(distance, out t);
		return Vector3.Lerp(Knot(i), Knot(i + 1), t);
	}

	/// <summary>
	/// The world direction (unit length) of the line at a distance from the first knot.
	/// </summary>
	public Vector3 GetTangent(float distance) {
		float t;
		int i = Locate(distance, out t);
		return (Knot(i + 1) - Knot(i)).normalized;
	}

	private Vector3 Knot(int i) {
		return transform.TransformPoint(knots[i]);
	}

	/// <summary>
	/// The piece (from knot i to i + 1) that holds the distance, and how far along it (0..1).
	/// </summary>
	private int Locate(float distance, out float t) {
		int i = 0;
		float piece = Vector3.Distance(Knot(0), Knot(1));
		while (distance > piece && i + 2 < knots.Length) {
			distance -= piece;
			i++;
			piece = Vector3.Distance(Knot(i), Knot(i + 1));
		}
		t = (piece > 0f) ? Mathf.Clamp01(distance / piece) : 0f;
		return i;
	}
}

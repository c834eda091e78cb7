// Stand-in for MegaFiers' MegaShapeFollow: puts its object on a shape at a distance along it.
using UnityEngine;

[System.Serializable]
public class MegaPathTarget {
	public MegaShape shape;
}

public class MegaShapeFollow : MonoBehaviour {
	/// <summary>
	/// The shape(s) to follow; only the first one is used.
	/// </summary>
	public MegaPathTarget[] Targets = { new MegaPathTarget() };
	public float distance;
	/// <summary>
	/// Offset in the path's frame: x to the left of the path (the game places lanes with
	/// Vector3.left * laneOffset), y up, z along it.
	/// </summary>
	public Vector3 localOffset;

	/// <summary>
	/// Places the transform at distance along the shape plus localOffset, facing along the path.
	/// </summary>
	public void DoUpdate() {
		MegaShape shape = Targets[0].shape;
		if (shape == null) return;

		Vector3 forward = shape.GetTangent(distance);
		Vector3 left = Vector3.Cross(forward, Vector3.up).normalized;
		Vector3 up = Vector3.Cross(left, forward);

		transform.position = shape.GetPoint(distance) + left * localOffset.x + up * localOffset.y + forward * localOffset.z;
		transform.rotation = Quaternion.LookRotation(forward, up);
	}
}

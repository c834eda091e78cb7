// Part of the stand-in for the Unity 4 engine: Transform, a real hierarchy with local and world poses.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 localPositionRaw, localScaleRaw = Vector3.one;
		internal Quaternion localRotationRaw = Quaternion.identity;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();
		// World pose cached until this transform or an ancestor changes (a changed transform marks its subtree).
		bool dirty = true;
		Vector3 c0, c1, c2, wPos, wScale;
		Quaternion wRot;

		internal Transform() { }

		void Changed()
		{
			if (dirty) return;
			dirty = true;
			foreach (Transform c in children) c.Changed();
		}
		void UpdateWorldPose()
		{
			if (!dirty) return;
			Quaternion r = localRotationRaw;
			Vector3 s = localScaleRaw, a = r * new Vector3(s.x, 0, 0), b = r * new Vector3(0, s.y, 0), c = r * new Vector3(0, 0, s.z);
			if ((object)parentRaw == null) { c0 = a; c1 = b; c2 = c; wPos = localPositionRaw; wRot = r; wScale = s; }
			else
			{
				Transform p = parentRaw;
				p.UpdateWorldPose();
				c0 = p.Dir(a); c1 = p.Dir(b); c2 = p.Dir(c);
				wPos = p.Dir(localPositionRaw) + p.wPos;
				wRot = p.wRot * r;
				wScale = Vector3.Scale(p.wScale, s);
			}
			dirty = false;
		}
		Vector3 Dir(Vector3 v) { return c0 * v.x + c1 * v.y + c2 * v.z; }
		// The world matrix: columns (scaled axes) and translation.
		internal void Matrix(out Vector3 ax, out Vector3 ay, out Vector3 az, out Vector3 t) { UpdateWorldPose(); ax = c0; ay = c1; az = c2; t = wPos; }

		public Vector3 localPosition { get { return localPositionRaw; } set { localPositionRaw = value; Changed(); } }
		public Quaternion localRotation { get { return localRotationRaw; } set { localRotationRaw = value; Changed(); } }
		public Vector3 localScale { get { return localScaleRaw; } set { localScaleRaw = value; Changed(); } }

		public Vector3 position
		{
			get { UpdateWorldPose(); return wPos; }
			set { localPosition = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { UpdateWorldPose(); return wRot; }
			set { localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { UpdateWorldPose(); return wScale; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { UpdateWorldPose(); return Dir(p) + wPos; }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = (parentRaw == null ? p : parentRaw.InverseTransformPoint(p)) - localPositionRaw;
			v = Quaternion.Inverse(localRotationRaw) * v;
			return new Vector3(Div(v.x, localScaleRaw.x), Div(v.y, localScaleRaw.y), Div(v.z, localScaleRaw.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public Transform parent
		{
			get { return parentRaw; }
			set
			{
				if (parentRaw == value) return;
				for (Transform t = value; t != null; t = t.parentRaw) if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = gameObjectRaw.activeInHierarchy;
				if (parentRaw != null) parentRaw.children.Remove(this);
				parentRaw = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (was != gameObjectRaw.activeInHierarchy) Engine.ActiveChanged(gameObjectRaw, !was);
			}
		}
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here. Unity
		/// throws its own UnityException for a child index out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// Name or path ("a/b/c") of a descendant, inactive ones included.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObjectRaw.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRotationRaw * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
	}
}

// Part of the stand-in for the Unity 4 engine: the base Object (Unity's null), Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		[NonSerialized] internal int id = nextId++;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Unity's null: a destroyed object equals null and converts to false.
		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		// Copy used by Instantiate for objects that are not GameObjects or Components (materials, clips...).
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.id = nextId++;
			o.destroyed = false;
			return o;
		}

		public static Object Instantiate(Object original)
		{
			if (Dead(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (comp != null) go = comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Cloner.Clone(go, map);
			root.name = go.name + "(Clone)";
			Engine.Wake(root);
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (Dead(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) return Instantiate(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = Cloner.Clone(go, map);
			root.name = go.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			Engine.Wake(root);
			return map[original];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			Engine.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// Does nothing here; Unity keeps the target alive when a new scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.gameObjects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	// Instantiate's copy of a hierarchy: new components (field initialisers run), serialized fields copied,
	// references into the copied hierarchy pointed at the copies.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engine = typeof(Object).Assembly;

		public static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> p in new List<KeyValuePair<Object, Object>>(map))
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
			return root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelf = src.activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPositionRaw = st.localPosition;
			t.localRotationRaw = st.localRotation;
			t.localScaleRaw = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentRaw = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!Serializable(f.FieldType)) continue;
					list.Add(f);
				}
			}
			fieldCache[type] = result = list.ToArray();
			return result;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Assembly == engine) return true;
			return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 7) return null;
			if (t.IsArray)
			{
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (v is IList && t.IsGenericType)
			{
				IList l = (IList)v, c = (IList)Activator.CreateInstance(t);
				foreach (object e in l) c.Add(CopyValue(e, map, depth + 1));
				return c;
			}
			if ((t.IsValueType && t.Assembly == engine) || !Serializable(t)) return v;
			object copy = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}

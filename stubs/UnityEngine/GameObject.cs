// Part of the stand-in for the Unity 4 engine: GameObject (components, activation, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true;
		Transform _transform;
		/// <summary>
		/// A plain field here, so any string can be assigned; Unity's tag is a property that throws
		/// a UnityException when set to a tag not defined in the tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			Attach(_transform);
			Engine.gameObjects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfRaw; } internal set { activeSelfRaw = value; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parentRaw)
					if (!t.gameObject.activeSelfRaw) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			bool was = activeInHierarchy;
			activeSelfRaw = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		// Adds without any life cycle call (used by constructors and Instantiate).
		internal void Attach(Component c)
		{
			c.gameObjectRaw = this;
			components.Add(c);
			Engine.Register(c);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) Engine.WakeComponent(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if ((object)c != null) return c;
			foreach (Transform child in _transform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if ((object)c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T) list.Add((T)c);
			foreach (Transform child in _transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.gameObjects)
			{
				if (go.destroyed || (object)go.transform.parentRaw != null || !go.activeSelfRaw) continue;
				if (go.name == name) return go;
				int slash = name.IndexOf('/');
				if (slash > 0 && go.name == name.Substring(0, slash))
				{
					Transform t = go.transform.FindChild(name.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			foreach (GameObject go in Engine.gameObjects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool any = Engine.Send(this, methodName, parameter);
			foreach (Transform child in _transform.children.ToArray())
				if (child.gameObject.activeSelfRaw) any |= child.gameObject.Broadcast(methodName, parameter);
			return any;
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = _transform; t != null; t = t.parentRaw) any |= Engine.Send(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Unity 4 shortcuts.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}

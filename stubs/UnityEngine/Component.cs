// Part of the stand-in for the Unity 4 engine: Component, Behaviour, MonoBehaviour, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectRaw;
		[NonSerialized] internal bool awake, enableCalled;

		public GameObject gameObject { get { return gameObjectRaw; } }
		public Transform transform { get { return gameObjectRaw.transform; } }
		public override string name { get { return gameObjectRaw.name; } set { gameObjectRaw.name = value; } }
		public string tag { get { return gameObjectRaw.tag; } set { gameObjectRaw.tag = value; } }
		public bool CompareTag(string tag) { return gameObjectRaw.tag == tag; }

		// Life cycle hooks the engine calls; MonoBehaviour turns them into the script's messages.
		internal virtual bool selfEnabled { get { return true; } }
		internal virtual void DoAwake() { }
		internal virtual void DoEnable() { }
		internal virtual void DoDisable() { }
		internal virtual void DoDestroy() { }

		public Component GetComponent(Type type) { return gameObjectRaw.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObjectRaw.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObjectRaw.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObjectRaw.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return gameObjectRaw.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObjectRaw.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectRaw.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectRaw.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObjectRaw.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObjectRaw.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectRaw.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObjectRaw.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectRaw.SendMessageUpwards(methodName, value, options); }

		// Unity 4 shortcuts.
		public Animation animation { get { return gameObjectRaw.animation; } }
		public Renderer renderer { get { return gameObjectRaw.renderer; } }
		public Camera camera { get { return gameObjectRaw.camera; } }
		public Collider collider { get { return gameObjectRaw.collider; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal override bool selfEnabled { get { return _enabled; } }
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!awake || destroyed || !gameObjectRaw.activeInHierarchy) return;
				if (value && !enableCalled) { enableCalled = true; DoEnable(); }
				else if (!value && enableCalled) { enableCalled = false; DoDisable(); }
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double waitUntil;
		internal Coroutine waitFor;
		internal int lastFrame = -1;
		internal bool done;
	}

	/// <summary>
	/// This stub has no StopCoroutine, StopAllCoroutines or StartCoroutine taking a method name,
	/// all of which Unity's MonoBehaviour provides; a coroutine here ends only when it finishes,
	/// throws, or its owner is destroyed or deactivated.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		[NonSerialized] internal Callbacks calls;

		public MonoBehaviour() { calls = Callbacks.For(GetType()); }

		internal override void DoAwake() { Engine.Call(this, calls.awake); }
		internal override void DoEnable()
		{
			if (!started) Engine.pendingStart.Add(this);
			Engine.Call(this, calls.onEnable);
		}
		internal override void DoDisable() { Engine.Call(this, calls.onDisable); }
		internal override void DoDestroy() { Engine.Call(this, calls.onDestroy); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObjectRaw.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = this;
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invoker { target = this, method = methodName, time = Engine.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(i => i.target == this); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.target == this && i.method == methodName); }
	}

	// The script messages a MonoBehaviour type answers, found once per type by name as Unity does
	// (public or private, declared on the type or a base).
	sealed class Callbacks
	{
		static readonly Dictionary<Type, Callbacks> cache = new Dictionary<Type, Callbacks>();
		public MethodInfo awake, start, onEnable, onDisable, onDestroy, update, lateUpdate, fixedUpdate, onGUI;

		public static Callbacks For(Type t)
		{
			Callbacks c;
			if (cache.TryGetValue(t, out c)) return c;
			c = new Callbacks();
			c.awake = Find(t, "Awake", 0); c.start = Find(t, "Start", 0);
			c.onEnable = Find(t, "OnEnable", 0); c.onDisable = Find(t, "OnDisable", 0); c.onDestroy = Find(t, "OnDestroy", 0);
			c.update = Find(t, "Update", 0); c.lateUpdate = Find(t, "LateUpdate", 0); c.fixedUpdate = Find(t, "FixedUpdate", 0);
			c.onGUI = Find(t, "OnGUI", 0);
			cache[t] = c;
			return c;
		}

		// A method with that name taking at most maxArgs arguments (exactly 0 when maxArgs is 0).
		static readonly Dictionary<(Type, string, int), MethodInfo> found = new Dictionary<(Type, string, int), MethodInfo>();
		public static MethodInfo Find(Type type, string name, int maxArgs)
		{
			(Type, string, int) key = (type, name, maxArgs);
			MethodInfo r;
			if (found.TryGetValue(key, out r)) return r;
			for (Type t = type; r == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= maxArgs && !m.IsGenericMethodDefinition) { r = m; break; }
			return found[key] = r;
		}
	}
}

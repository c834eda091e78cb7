// Part of the stand-in for the Unity 4 engine: the frame loop (life cycle in Unity's order) and the host's driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// What the host program (runner, tests) uses to run the simulated frames.
	public static class EngineHost
	{
		public static float frameTime = 1f / 60f;

		public static void Reset() { Engine.Reset(); }
		public static void Step() { Engine.Step(); }
		public static void Run(float seconds)
		{
			double end = Engine.realtime + seconds - 1e-6;
			do Engine.Step(); while (Engine.realtime < end);
		}
		public static void PressKey(KeyCode key) { Input.Press(key); }
		public static List<string> guiLabels { get { return GUI.labels; } }
		public static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject go in Engine.gameObjects.ToArray()) if (!go.destroyed) yield return go;
		}
	}

	static class Engine
	{
		public static readonly List<GameObject> gameObjects = new List<GameObject>();
		public static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		public static readonly List<Animation> animations = new List<Animation>();
		public static readonly List<Collider> colliders = new List<Collider>();
		public static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		public static readonly List<Coroutine> coroutines = new List<Coroutine>();
		public static readonly List<Invoker> invokes = new List<Invoker>();
		public static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		public static double time, fixedTime, realtime;
		public static float deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static bool inFixedUpdate;

		public sealed class Invoker { public MonoBehaviour target; public string method; public double time; public float rate; }

		public static void Register(Component c)
		{
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			else if (c is Animation) animations.Add((Animation)c);
			else if (c is Collider) colliders.Add((Collider)c);
		}

		public static void Call(Object target, MethodInfo m, params object[] args)
		{
			if (m == null) return;
			try
			{
				object r = m.Invoke(target, args != null && args.Length == 0 ? null : args);
				IEnumerator e = r as IEnumerator;
				MonoBehaviour mb = target as MonoBehaviour;
				if (e != null && mb != null) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (Exception ex) { Debug.LogException(ex); }
		}

		// SendMessage: every MonoBehaviour of an active GameObject with a method of that name (enabled or not).
		public static bool Send(GameObject go, string method, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				MethodInfo m = Callbacks.Find(mb.GetType(), method, 1);
				if (m == null) continue;
				any = true;
				if (m.GetParameters().Length == 0) Call(mb, m);
				else Call(mb, m, value);
			}
			return any;
		}

		// Awake (once) and OnEnable for a subtree that just became active in the hierarchy, or OnDisable when it stopped.
		public static void ActiveChanged(GameObject root, bool nowActive)
		{
			List<Component> list = new List<Component>();
			CollectActive(root, list, true);
			if (nowActive)
			{
				foreach (Component c in list)
					if (!c.awake && !c.destroyed && c.gameObjectRaw.activeInHierarchy) { c.awake = true; c.DoAwake(); }
				foreach (Component c in list)
					if (c.awake && !c.enableCalled && c.selfEnabled && !c.destroyed && c.gameObjectRaw.activeInHierarchy) { c.enableCalled = true; c.DoEnable(); }
			}
			else
			{
				foreach (Component c in list)
				{
					if (c is MonoBehaviour) foreach (Coroutine r in coroutines) if (r.owner == c) r.done = true;
					if (c.enableCalled) { c.enableCalled = false; c.DoDisable(); }
				}
			}
		}
		static void CollectActive(GameObject go, List<Component> list, bool root)
		{
			if (!root && !go.activeSelfRaw) return;
			list.AddRange(go.components);
			foreach (Transform t in go.transform.children) CollectActive(t.gameObject, list, false);
		}
		public static void Wake(GameObject root)
		{
			if (root.activeInHierarchy) ActiveChanged(root, true);
		}
		public static void WakeComponent(Component c)
		{
			c.awake = true;
			c.DoAwake();
			if (!c.destroyed && !c.enableCalled && c.selfEnabled && c.gameObjectRaw.activeInHierarchy) { c.enableCalled = true; c.DoEnable(); }
		}

		public static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			// Destroying a Transform destroys its whole GameObject here, unlike Unity, which
			// refuses to destroy a Transform component and logs an error asking for Destroy on the
			// game object instead.
			if (comp is Transform) { go = comp.gameObjectRaw; comp = null; }
			if (go != null)
			{
				if (go.activeInHierarchy) ActiveChanged(go, false);
				DestroyTree(go);
				if (go.transform.parentRaw != null) go.transform.parentRaw.children.Remove(go.transform);
				go.transform.parentRaw = null;
			}
			else if (comp != null)
			{
				if (comp.enableCalled) { comp.enableCalled = false; comp.DoDisable(); }
				if (comp.awake) comp.DoDestroy();
				comp.destroyed = true;
				comp.gameObjectRaw.components.Remove(comp);
				Forget(comp);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c.awake) c.DoDestroy();
				c.destroyed = true;
				Forget(c);
			}
			go.destroyed = true;
		}
		static void Forget(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			foreach (Coroutine r in coroutines) if (r.owner == mb) r.done = true;
			invokes.RemoveAll(i => (object)i.target == mb);
		}

		// Start for every behaviour that became active and enabled and has not started yet.
		static void RunStarts()
		{
			for (int guard = 0; guard < 100 && pendingStart.Count > 0; guard++)
			{
				MonoBehaviour[] list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour b in list)
				{
					if (b.started || b.destroyed || !b.enableCalled) continue;
					b.started = true;
					Call(b, b.calls.start);
				}
			}
		}

		static void ForEachStarted(Func<Callbacks, MethodInfo> which)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				MethodInfo m = which(b.calls);
				if (m != null && b.started && b.enableCalled && !b.destroyed) Call(b, m);
			}
		}

		public static void Step()
		{
			frameCount++;
			Input.BeginFrame();
			float frame = EngineHost.frameTime;
			realtime += frame;
			deltaTime = frame * timeScale;
			time += deltaTime;

			RunStarts();
			int steps = 0;
			while (fixedTime + fixedDeltaTime <= time + 1e-9 && fixedDeltaTime > 0)
			{
				if (++steps > 20) { fixedTime = time; break; }
				fixedTime += fixedDeltaTime;
				inFixedUpdate = true;
				ForEachStarted(c => c.fixedUpdate);
				inFixedUpdate = false;
				Physics.CheckTriggers();
				RunStarts();
			}

			RunStarts();
			ForEachStarted(c => c.update);
			RunInvokes();
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done) Resume(c);
			coroutines.RemoveAll(c => c.done);
			foreach (Animation a in animations.ToArray())
				if (!a.destroyed && a.enableCalled) a.Tick(deltaTime);
			ForEachStarted(c => c.lateUpdate);
			GUI.Frame();
			DestroyQueued();
		}

		static void RunInvokes()
		{
			foreach (Invoker i in invokes.ToArray())
			{
				if (i.time > time + 1e-9 || !invokes.Contains(i)) continue;
				if (i.rate > 0) i.time += i.rate; else invokes.Remove(i);
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				MethodInfo m = Callbacks.Find(i.target.GetType(), i.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.target, m);
			}
		}

		static void Resume(Coroutine c)
		{
			if (c.owner.destroyed) { c.done = true; return; }
			if (c.lastFrame == frameCount || c.waitUntil > time + 1e-9) return;
			if (c.waitFor != null && !c.waitFor.done) return;
			c.waitFor = null;
			Advance(c);
		}

		// Runs the coroutine to its next yield; nested IEnumerators run inside it, a Coroutine is waited for.
		public static void Advance(Coroutine c)
		{
			c.lastFrame = frameCount;
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					// A coroutine waiting for this one goes on at once.
					c.done = true;
					foreach (Coroutine w in coroutines.ToArray())
						if (w.waitFor == c && !w.done) { w.waitFor = null; Advance(w); }
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds) { c.waitUntil = time + ((WaitForSeconds)y).seconds; return; }
				if (y is Coroutine) { if (!((Coroutine)y).done) { c.waitFor = (Coroutine)y; return; } continue; }
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				return;
			}
		}

		static void DestroyQueued()
		{
			for (int n = 0; n < 10 && destroyQueue.Count > 0; n++)
			{
				List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(p => p.Value <= time + 1e-9);
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(p => p.Value <= time + 1e-9);
				foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
			}
			gameObjects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			animations.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
		}

		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && go.transform.parentRaw == null) DestroyNow(go);
			gameObjects.Clear(); behaviours.Clear(); animations.Clear(); colliders.Clear();
			pendingStart.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			time = fixedTime = realtime = 0;
			deltaTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
			Input.Clear();
			GUI.labels.Clear();
			Event.current = null;
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Physics.Clear();
			Random.seed = 0;
			PlayerPrefs.Unload();
		}
	}
}

// Part of the stand-in for the Unity 4 engine: Animation playing AnimationClips in time and sending their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName = "", stringParameter = "";
		public float time, floatParameter;
	}

	// A clip holds no curves here, only its length (set by whoever builds the clip), wrap mode and events.
	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		List<AnimationEvent> _events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { _events.Add(evt); _events.Sort((a, b) => a.time.CompareTo(b.time)); }
		public AnimationEvent[] events { get { return _events.ToArray(); } }
		internal List<AnimationEvent> eventList { get { return _events; } }
		internal override Object CloneAsset()
		{
			AnimationClip c = (AnimationClip)base.CloneAsset();
			c._events = new List<AnimationEvent>(_events);
			return c;
		}
	}

	public sealed class AnimationState
	{
		internal AnimationClip clipRaw;
		internal bool fresh;
		public string name;
		public float time, speed = 1, weight;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip { get { return clipRaw; } }
		public float length { get { return clipRaw.length; } }
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> clipNames = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states != null) return states;
				states = new Dictionary<string, AnimationState>();
				for (int i = 0; i < clips.Count; i++) MakeState(clips[i], clipNames[i]);
				if (clip != null && !states.ContainsKey(clip.name)) MakeState(clip, clip.name);
				return states;
			}
		}
		AnimationState MakeState(AnimationClip c, string n)
		{
			AnimationState s = new AnimationState();
			s.clipRaw = c; s.name = n; s.wrapMode = c.wrapMode;
			states[n] = s;
			return s;
		}

		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			clips.Add(clip); clipNames.Add(newName);
			if (states != null) MakeState(clip, newName);
		}

		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name, PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// The mode argument is ignored and every other state is disabled, as PlayMode.StopAll does
		/// in Unity. Because this stub keeps all states on one layer, StopSameLayer stops the same
		/// states.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in States.Values) if (o != s) o.enabled = false;
			if (!s.enabled) { s.enabled = true; s.time = 0; s.fresh = true; }
			s.weight = 1;
			return true;
		}
		// A cross-fade is not blended here: the target clip simply plays.
		public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in States.Values) { s.time = 0; s.fresh = true; } }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) { s.time = 0; s.fresh = true; } }

		internal override void DoEnable() { if (playAutomatically && clip != null) Play(); }

		// Advances the playing clips; events passed are sent to this GameObject, as clip events are.
		internal void Tick(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(States.Values))
			{
				if (destroyed || !enableCalled) return;
				if (!s.enabled) continue;
				float len = s.clipRaw.length, from = s.time, to = from + dt * s.speed;
				bool fresh = s.fresh;
				s.fresh = false;
				WrapMode wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
				if (len <= 0)
				{
					Fire(s, -1, 0);
					if (wrap != WrapMode.Loop && wrap != WrapMode.ClampForever) { s.enabled = false; s.time = 0; }
					continue;
				}
				if (to < len) { s.time = to; Fire(s, fresh ? -1 : from, to); continue; }
				Fire(s, fresh ? -1 : from, len);
				if (wrap == WrapMode.Loop)
				{
					to %= len;
					s.time = to;
					Fire(s, 0, to);
				}
				else if (wrap == WrapMode.ClampForever) s.time = len;
				else { s.enabled = false; s.time = 0; }
			}
		}
		// Events with from < time <= to (from -1 includes time 0).
		void Fire(AnimationState s, float from, float to)
		{
			foreach (AnimationEvent e in s.clipRaw.eventList.ToArray())
			{
				if (!(e.time > from && e.time <= to) || destroyed || !gameObjectRaw.activeInHierarchy) continue;
				bool any = false;
				foreach (Component c in gameObjectRaw.components.ToArray())
				{
					if (!(c is MonoBehaviour)) continue;
					MethodInfo m = Callbacks.Find(c.GetType(), e.functionName, 1);
					if (m == null) continue;
					any = true;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) { Engine.Call(c, m); continue; }
					Type pt = ps[0].ParameterType;
					// A receiver whose one parameter is an int or an Object gets null here,
					// whereas Unity passes the event's intParameter or objectReferenceParameter.
					object arg = pt == typeof(string) ? e.stringParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(AnimationEvent) ? (object)e : null;
					Engine.Call(c, m, arg);
				}
				if (!any) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
			}
		}
	}
}

// Part of the stand-in for the Unity 4 engine: Input (keys fed by the host), Time, GUI labels and Event.current.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> press = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<KeyCode> fed = new List<KeyCode>();
		internal static readonly List<Event> events = new List<Event>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void Press(KeyCode key) { if (key != KeyCode.None) { press.Add(key); fed.Add(key); } }

		// A pressed key is down for one frame and up the frame after.
		internal static void BeginFrame()
		{
			up = new HashSet<KeyCode>(down);
			down = new HashSet<KeyCode>(press);
			up.ExceptWith(down);
			press.Clear();
			events.Clear();
			foreach (KeyCode k in fed) events.Add(new Event(EventType.KeyDown, k));
			foreach (KeyCode k in up) events.Add(new Event(EventType.KeyUp, k));
			fed.Clear();
		}
		internal static void Clear()
		{
			press.Clear(); down.Clear(); up.Clear(); fed.Clear(); events.Clear();
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.inFixedUpdate ? Engine.fixedDeltaTime : Engine.deltaTime; } }
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
		public static float time { get { return Engine.inFixedUpdate ? (float)Engine.fixedTime : (float)Engine.time; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value < 0 ? 0 : value; } }
		// The unscaled simulated clock (never the wall clock), so runs repeat.
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public sealed class Event
	{
		public static Event current { get; internal set; }
		public EventType type;
		public KeyCode keyCode;
		public Event() { }
		internal Event(EventType type, KeyCode key) { this.type = type; keyCode = key; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public char character
		{
			get
			{
				if (type != EventType.KeyDown) return '\0';
				// The character comes from the key code alone, so letters are always lowercase and
				// keys outside a–z, 0–9, space and return give '\0'; Unity reports the character
				// actually typed, including shift.
				if (keyCode >= KeyCode.A && keyCode <= KeyCode.Z) return (char)('a' + (keyCode - KeyCode.A));
				if (keyCode >= KeyCode.Alpha0 && keyCode <= KeyCode.Alpha9) return (char)('0' + (keyCode - KeyCode.Alpha0));
				if (keyCode == KeyCode.Space) return ' ';
				if (keyCode == KeyCode.Return) return '\n';
				return '\0';
			}
		}
	}

	public static class GUI
	{
		internal static readonly List<string> labels = new List<string>();

		public static void Label(Rect position, string text)
		{
			// Records the text instead of drawing it, and only during Repaint events; Unity draws
			// the label on screen.
			if (Event.current != null && Event.current.type == EventType.Repaint) labels.Add(text);
		}

		// OnGUI of every started behaviour: once per fed key event, then Layout and Repaint.
		internal static void Frame()
		{
			labels.Clear();
			List<Event> evs = new List<Event>(Input.events);
			evs.Add(new Event(EventType.Layout, KeyCode.None));
			evs.Add(new Event(EventType.Repaint, KeyCode.None));
			List<MonoBehaviour> gui = Engine.behaviours.FindAll(b => b.calls.onGUI != null);
			if (gui.Count == 0) return;
			foreach (Event e in evs)
			{
				foreach (MonoBehaviour b in gui)
				{
					if (!b.started || !b.enableCalled || b.destroyed) continue;
					Event.current = e;
					Engine.Call(b, b.calls.onGUI);
				}
			}
			Event.current = null;
		}
	}
}

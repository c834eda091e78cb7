// Part of the stand-in for the Unity 4 engine: Screen, Application, Debug (standard error), Gizmos and Random.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, whatever the host; Unity reports the actual screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static float dpi { get { return 0; } }
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		/// <summary>
		/// Both overloads draw nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	// Xorshift generator, seedable through Random.seed; the same seed gives the same run.
	public static class Random
	{
		static int _seed;
		static uint x, y, z, w;
		static Random() { seed = 0; }

		public static int seed
		{
			get { return _seed; }
			set
			{
				_seed = value;
				x = (uint)value; y = x * 1812433253u + 1; z = y * 1812433253u + 1; w = z * 1812433253u + 1;
			}
		}
		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}
		public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (max == min) return min;
			return max > min ? min + (int)(Next() % (uint)(max - min)) : min - (int)(Next() % (uint)(min - max));
		}
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1) return v;
				}
			}
		}
		public static Quaternion rotation
		{
			get
			{
				double u1 = value, u2 = value * 2 * Math.PI, u3 = value * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}

// Part of the stand-in for the Unity 4 engine: PlayerPrefs kept in a plain text file.
// The file is $UNITY_PLAYERPREFS, or by default ($XDG_DATA_HOME or ~/.local/share)/unity-runner/playerprefs.txt;
// one "key<TAB>type<TAB>value" line per key (i int, f float, s string), with \\ \t \n escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				if (!string.IsNullOrEmpty(p)) return p;
				string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
				if (string.IsNullOrEmpty(data)) data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
				return Path.Combine(data, "unity-runner", "playerprefs.txt");
			}
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				try
				{
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
						{
							string[] f = line.Split('\t');
							if (f.Length != 3) continue;
							string key = Unescape(f[0]), v = Unescape(f[2]);
							int i; float x;
							if (f[1] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) prefs[key] = i;
							else if (f[1] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) prefs[key] = x;
							else if (f[1] == "s") prefs[key] = v;
						}
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be read: " + e.Message); }
				return prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			try
			{
				string path = FilePath;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, object> p in Prefs)
				{
					string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
					string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
					b.Append(Escape(p.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
				}
				string tmp = path + ".tmp";
				File.WriteAllText(tmp, b.ToString(), new UTF8Encoding(false));
				File.Move(tmp, path, true);
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be saved: " + e.Message); }
		}

		/// <summary>
		/// Every SetInt, SetFloat, DeleteKey and DeleteAll rewrites the whole file at once; Unity
		/// keeps changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }

		// The host's Reset: the file is read again on next use.
		internal static void Unload() { prefs = null; }
	}
}

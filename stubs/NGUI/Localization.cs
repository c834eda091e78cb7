// Stand-in for NGUI's Localization: the texts of one language, read from Resources/<language>.txt
// next to the program (UTF-8 lines "key = value"). A key that is not there is returned as it is.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Localization : MonoBehaviour {
	private static Localization _instance = null;

	public static Localization instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(Localization)) as Localization;
			}
			return _instance;
		}
	}

	public string startingLanguage = "English";

	private string _language;
	private Dictionary<string, string> _texts = new Dictionary<string, string>();

	void Awake() {
		_instance = this;
	}

	/// <summary>
	/// The language in use; setting another one loads its file.
	/// </summary>
	public string currentLanguage {
		get {
			if (_language == null) Load(startingLanguage);
			return _language;
		}
		set {
			if (value != _language) Load(value);
		}
	}

	public string Get(string key) {
		if (_language == null) Load(startingLanguage);
		string text;
		return _texts.TryGetValue(key, out text) ? text : key;
	}

	public static string Localize(string key) {
		return (instance != null) ? instance.Get(key) : key;
	}

	/// <summary>
	/// Lines without "=" and lines starting with "//" are skipped; "\n" in a value is a line break.
	/// </summary>
	private void Load(string language) {
		_language = language;
		_texts.Clear();
		string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", language + ".txt");
		if (!File.Exists(path)) {
			Debug.LogWarning("Localization: no language file " + path);
			return;
		}
		foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8)) {
			int eq = line.IndexOf('=');
			if (eq < 0 || line.TrimStart().StartsWith("//")) continue;
			_texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}
}

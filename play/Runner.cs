/*
 * Reads one command per line and drives the game through EngineHost. Each line splits into a verb
 * and the rest of the line as its argument, and the verb picks the action. Key and click each end
 * with one EngineHost.Step, so the input is handled before the next command is read; wait hands
 * its seconds to EngineHost.Run. FindActive and Screen walk every object EngineHost lists, and
 * each sees only objects active in the hierarchy. All replies go to the writer given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The frame loop on typed commands: wait SECONDS, key KEYCODE, click BUTTON-NAME,
/// swipe Up|Down|Left|Right, screen, quit.
/// </summary>
public class Runner
{
	readonly TextWriter output;

	public Runner(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>Runs one command; false when the session should end.</summary>
	public bool Execute(string line)
	{
		// The split keeps at most two parts, so a button name may hold spaces: "click Buy Rolling"
		// gives the verb "click" and the argument "Buy Rolling".
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # do nothing and keep the session going.
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		string arg = words.Length > 1 ? words[1].Trim() : "";
		// Only the verb is matched case-insensitively; the argument keeps its case, which matters
		// for button names.
		switch (words[0].ToLowerInvariant())
		{
			case "quit":
				return false;
			case "wait":
				// The invariant culture makes "0.5" parse the same on every locale; a malformed
				// number throws out of Execute.
				EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "key":
				KeyCode key;
				// Key names ignore case, so "space" gives KeyCode.Space; an unknown name is
				// reported and no key is pressed.
				if (!Enum.TryParse(arg, true, out key)) { output.WriteLine("unknown key: " + arg); break; }
				EngineHost.PressKey(key);
				EngineHost.Step();
				break;
			case "click":
				GameObject button = FindActive(arg);
				if (button == null) { output.WriteLine("no active button: " + arg); break; }
				// Sends OnClick the way an NGUI click would; DontRequireReceiver keeps an object
				// without a handler from raising an error.
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				EngineHost.Step();
				break;
			case "swipe":
				// Touch.Swipe returns false for a direction it does not know; unlike key and
				// click, no frame is stepped here.
				if (!Touch.Swipe(arg)) output.WriteLine("unknown swipe: " + arg);
				break;
			case "screen":
				output.Write(Screen());
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	public void Run(TextReader input)
	{
		string line;
		// Stops at the end of input or when Execute returns false for quit.
		while ((line = input.ReadLine()) != null && Execute(line)) { }
	}

	/// <summary>
	/// Returns the first object in EngineHost's order that has exactly this name and is active in
	/// the hierarchy, or null; an inactive screen's button with the same name is passed over.
	/// </summary>
	public static GameObject FindActive(string name)
	{
		foreach (GameObject go in EngineHost.AllGameObjects())
			if (go.name == name && go.activeInHierarchy) return go;
		return null;
	}

	/// <summary>The open screens with the text of their active labels, then the GUI labels.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in EngineHost.AllGameObjects())
		{
			// Only active root objects start a walk, because Print reaches every child through
			// recursion; starting lower down would print objects twice.
			if (go.transform.parent != null || !go.activeInHierarchy) continue;
			Print(go.transform, sb, null);
		}
		// Music is listed only while the jukebox reports its current clip as playing.
		JukeBoxComponent jukebox = UnityEngine.Object.FindObjectOfType(typeof(JukeBoxComponent)) as JukeBoxComponent;
		if (jukebox != null && jukebox.IsPlaying(jukebox.currentClip))
			sb.AppendLine("[Music] " + jukebox.currentClip);
		foreach (string label in EngineHost.guiLabels)
			sb.AppendLine("[GUI] " + label);
		UIManager ui = UnityEngine.Object.FindObjectOfType(typeof(UIManager)) as UIManager;
		// The debug text appears only when showDebug is set, with its line breaks turned into " |
		// " so it stays on one line.
		if (ui != null && ui.showDebug)
			sb.AppendLine("[Debug] " + ui.debugText.text.Replace("\n", " | "));
		return sb.ToString();
	}

	static void Print(Transform t, StringBuilder sb, string screen)
	{
		// An inactive object hides its whole subtree.
		if (!t.gameObject.activeInHierarchy) return;
		// The race screens are seen through the race cameras, on only in race mode.
		if (t.GetComponent<UIMulti>() != null && !ActiveDirector.is_multi) return;
		// A race player's screens and HUD are headed with that player (Player1 ...).
		if (t.GetComponent<MultiUIManager>() != null) screen = t.name;
		// Headings nest: a MultiUIManager named Player1 holding a MultiHUD named HUD prints
		// [Player1 / HUD].
		if (t.GetComponent<UIState>() != null || t.GetComponent<MultiHUD>() != null || t.GetComponent<MessageUI>() != null)
		{
			screen = (screen == null ? "" : screen + " / ") + t.name;
			sb.AppendLine("[" + screen + "]");
		}
		// Buttons, labels and images are printed only below a heading (screen not null); objects
		// above the first heading print nothing.
		if (screen != null && t.GetComponent<UIButtonMessage>() != null && t.GetComponent<UIShopItem>() == null)
			sb.AppendLine("  (" + t.name + ")");
		UILabel label = t.GetComponent<UILabel>();
		// Disabled labels and empty texts are left out.
		if (label != null && label.enabled && screen != null && !string.IsNullOrEmpty(label.text))
			sb.AppendLine("  " + t.name + ": " + label.text.Replace("\n", " | "));
		if (screen != null && t.GetComponent<RandomRotate>() != null)
			sb.AppendLine("  " + t.name + ": turned " + t.eulerAngles);
		// The race's image buttons: the character's select / taken, the held pack.
		UISprite image = t.GetComponent<FooSimpleImageButton>() != null ? t.GetComponent<FooSimpleImageButton>().target : t.GetComponent<UIImageButton>() != null ? t.GetComponent<UIImageButton>().target : null;
		// Only an image with a sprite name set is printed.
		if (image != null && screen != null && !string.IsNullOrEmpty(image.spriteName))
			sb.AppendLine("  " + t.name + ": <" + image.spriteName + ">");
		UIFilledSprite fill = t.GetComponent<UIFilledSprite>();
		// The fill is printed as a whole percentage: a fillAmount of 0.256 prints 26%.
		if (fill != null && fill.enabled && screen != null)
			sb.AppendLine("  " + t.name + ": " + fill.spriteName + " " + Mathf.RoundToInt(fill.fillAmount * 100) + "%");
		// Children get the current heading, so their lines are grouped under it.
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), sb, screen);
	}
}

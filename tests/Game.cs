using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one simulated world per process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene on its own PlayerPrefs file, driven with the runner's commands.
/// </summary>
public class Game
{
	public readonly string prefsFile;
	readonly StringWriter output = new StringWriter();
	readonly Runner runner;

	public Game(string prefsFile = null)
	{
		// The last scene ends first, so what it saves as it goes lands in its own file.
		EngineHost.Reset();
		this.prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", this.prefsFile);
		Scene.Build();
		runner = new Runner(output);
	}

	/// <summary>Runs commands, one a line; returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
			runner.Execute(command);
		return output.ToString();
	}

	public string Screen()
	{
		return Do("screen");
	}
}

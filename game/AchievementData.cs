using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Turns the run events into achievement progress. Each achievement counts one of Types towards
/// its numericValue; the progress, in whole percent, is reported through SocialManager whenever it
/// rises above what the platform holds, so a completion is reported once. The per-run counters
/// restart with each game; the others are saved in PlayerPrefs.
/// </summary>
public class AchievementData
{
	public enum Types {
		RunDistance,		// metres in one run
		RunPoints,			// points in one run
		RunTime,			// seconds in one run
		RunFruits,			// fruits in one run
		TotalDistance,		// from here on: over all runs
		TotalPoints,
		TotalRunTime,
		TotalFruits,
		GamesPlayed,
		Deaths,
		Resurrections,
		RollingStarts,
		SlowMotions,
		MangoSalads,
		DaysInARow,			// days played one after the other
	}
	const int FIRST_SAVED = (int)Types.TotalDistance;

	double[] _values = new double[Enum.GetValues(typeof(Types)).Length];
	int _lastRunFruits;
	int _lastDay;

	void Add(Types t, double amount)
	{
		// Negative steps come from the run's values going back to zero.
		if (amount > 0)
			_values[(int)t] += amount;
	}

	public void UpdateDistanceTraveled(float delta, float total)
	{
		_values[(int)Types.RunDistance] = total;
		Add(Types.TotalDistance, delta);
	}

	public void UpdatePointsCollected(int delta)
	{
		Add(Types.RunPoints, delta);
		Add(Types.TotalPoints, delta);
	}

	public void UpdateRunTime(float delta, float total)
	{
		_values[(int)Types.RunTime] = total;
		Add(Types.TotalRunTime, delta);
	}

	/// <summary>
	/// Gets the run's fruit total; the step since the last call goes to the overall count.
	/// </summary>
	public void FruitCollected(int runFruits)
	{
		_values[(int)Types.RunFruits] = runFruits;
		Add(Types.TotalFruits, runFruits - _lastRunFruits);
		_lastRunFruits = runFruits;
	}

	public void OnStartGame()
	{
		for (int i = 0; i < FIRST_SAVED; i++)
			_values[i] = 0;
		_lastRunFruits = 0;
		Add(Types.GamesPlayed, 1);
		Save();
	}

	public void Lost()
	{
		Add(Types.Deaths, 1);
		Save();
	}

	public void Resurrected()	{ Add(Types.Resurrections, 1); }
	public void SprintExecuted()	{ Add(Types.RollingStarts, 1); }
	public void Rallenty()			{ Add(Types.SlowMotions, 1); }
	public void MangoSalad()		{ Add(Types.MangoSalads, 1); }

	/// <summary>
	/// The day after the last one played extends the streak; a later day starts a new one.
	/// </summary>
	public void OnApplicationGainFocus(DateTime today)
	{
		int day = (int)(today.Ticks / TimeSpan.TicksPerDay);
		if (day == _lastDay + 1)
			_values[(int)Types.DaysInARow]++;
		else if (day != _lastDay)
			_values[(int)Types.DaysInARow] = 1;
		_lastDay = day;
		Save();
		Update();
	}

	/// <summary>
	/// Reports every achievement whose whole percent has grown.
	/// </summary>
	public void Update()
	{
		if (!SocialManager.ThereIsAnActiveInstance())
			return;
		SocialManager sm = SocialManager.instance;
		foreach (AchievementInfos a in sm.achievementInfos)
		{
			double target = double.Parse(a.numericValue, CultureInfo.InvariantCulture);
			double progress = Math.Floor(Math.Min(100.0, _values[(int)a.type] * 100.0 / target));
			if (progress > sm.GetLocalAchievement(a.localID).percentCompleted)
				sm.ReportProgress(a.localID, progress);
		}
	}

	static string Key(int i)
	{
		return "achievementData_" + (Types)i;
	}

	public void Load()
	{
		for (int i = FIRST_SAVED; i < _values.Length; i++)
			_values[i] = PlayerPrefs.GetFloat(Key(i));
		_lastDay = PlayerPrefs.GetInt("achievementData_lastDay");
	}

	void Save()
	{
		for (int i = FIRST_SAVED; i < _values.Length; i++)
			PlayerPrefs.SetFloat(Key(i), (float)_values[i]);
		PlayerPrefs.SetInt("achievementData_lastDay", _lastDay);
		PlayerPrefs.Save();
	}
}

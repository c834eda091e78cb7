/*
 * Reports the character's progress and one-off events to GameData.instance.achievementData, and
 * does nothing in multiplayer. Every frame, Update sends the change in distance, score and running
 * time since the previous frame, together with the totals. It then stores those totals as the new
 * baseline. Reset moves the baseline to the current values, so progress made before it is not
 * counted. The event methods forward directly to achievementData.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Achievement")]
public class MainCharacterAchievement : MonoBehaviour
{
    private GameData _gd;
    private MainCharacterController _mcc;

    private float _lastDist;
    private int _lastScore;
    private float _lastRunningTime;

    void Awake()
    {
        _gd = GameData.instance;
        _mcc = gameObject.GetComponent<MainCharacterController>();
    }

    void Update()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        // Only this path checks for missing data. The event methods below dereference
        // _gd.achievementData directly.
        if (_mcc != null && _gd != null && _gd.achievementData != null)
        {
            _gd.achievementData.UpdateDistanceTraveled(_mcc.distance - _lastDist, _mcc.distance);
            _gd.achievementData.UpdatePointsCollected(_gd.score - _lastScore);
            _gd.achievementData.UpdateRunTime(_mcc.runningTime - _lastRunningTime, _mcc.runningTime);

            _gd.achievementData.Update();

            // The baseline is updated after reporting, for example a distance of 120 last frame
            // and 123 now reports 3.
            _lastScore = _gd.score;
            _lastDist = _mcc.distance;
            _lastRunningTime = _mcc.runningTime;
        }
    }

    public void Reset()
    {
        // Does nothing when no MainCharacterController was found in Awake.
        if (_mcc != null)
        {
            _lastDist = _mcc.distance;
            _lastRunningTime = _mcc.runningTime;
            _lastScore = _gd.score;
        }
    }

    public void GameStarted()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        _gd.achievementData.OnStartGame();
    }

    public void CoinCollected()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        // Passes the character's current coin total rather than a per-call count.
        _gd.achievementData.FruitCollected(_mcc.coins);
    }

    public void OnDie()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        _gd.achievementData.Lost();
    }

    public void OnResurrect()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        _gd.achievementData.Resurrected();
    }

    public void OnSprintExecuted()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        _gd.achievementData.SprintExecuted();
    }

    public void OnRallentyExecuted()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        _gd.achievementData.Rallenty();
    }

    public void OnMangoSaladExecuted()
    {
        if (ActiveDirector.is_multi)
        {
            return;
        }

        _gd.achievementData.MangoSalad();
    }
}

/*
 * Runs a multiplayer race and a match made of several races. Reset, LapsReady, WaitRun,
 * StartRunning and EndCharge move the status from LAPS through SELECT, WAIT and CHARGE to RUN, and
 * while it is RUN, Update re-ranks the runners. Each joined container's PlayerPos sits in
 * playerRun until it finishes, when CalcFinish moves it to playerFinish. AssignRunPos numbers the
 * runners after the finishers and links the players who have not arrived through playerPrev and
 * playerNext. FinishLine counts _running down, and at zero MatchEnd ranks everyone, hands out
 * points and either ends the match or cycles the environment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

// Multi game master
public class MultiDirector : XDirector {
    public UIMulti ui_multi;

    /// <summary>
    /// First and last players, in the current running order, who have not yet arrived; AssignRunPos
    /// rebuilds both whenever a position changes.
    /// </summary>
    [HideInInspector]
    public Player playerFirst;

    [HideInInspector]
    public Player playerLast;

    /// <summary>
    /// Number of races in a match; once _matchPlayed reaches it, MatchEnd sets MATCH_END instead of
    /// cycling the environment.
    /// </summary>
    [HideInInspector]
    public int matchLaps;

    [HideInInspector]
    public bool multiTutorialDone;

    private bool _multicheat;

    private bool _stopSpawning;

    /// <summary>
    /// Counts down in FinishOrDied; StartRunning sets it to _ingame.
    /// </summary>
    private int _running;

    /* _ingame: number of character in the game
	 * _running: number of character in the game currently running
	 */
    private int _ingame;

    /// <summary>
    /// Races finished since Reset, compared with matchLaps.
    /// </summary>
    private int _matchPlayed;

    /// <summary>
    /// Real time of the last CalcPos; with calcPosInterval it throttles Update.
    /// </summary>
    private float lastCalcPos;

    private float calcPosInterval = 0.2f;

    /// <summary>
    /// Ranking of players still racing, best first after CalcPos sorts it.
    /// </summary>
    private List<PlayerPos> playerRun;

    /// <summary>
    /// Players that finished, ordered by finish time by CalcFinish; at MatchEnd the remaining
    /// runners are appended behind them.
    /// </summary>
    private List<PlayerPos> playerFinish;

    /// <summary>
    /// Scratch values shared by CalcFinish, AssignRunPos and MatchEnd: each method overwrites them,
    /// and they mean nothing between calls.
    /// </summary>
    private PlayerPos playerPosA;

    private PlayerPos playerPosB;

    private bool sortplayerPos;

    private bool anyPosChange;

    private int pii;

    public override int inGame {
        get { return _ingame; }
    }

    public override bool stopSpawning {
        get { return _stopSpawning; }
        set { _stopSpawning = value; }
    }

    /// <summary>
    /// Null until the status counts as ended and no runner is left, so callers can't read a partial
    /// ranking.
    /// </summary>
    public List<PlayerPos> GetPlayerFinish() {
        if (!statusEnd) {
            return null;
        }
        if (playerRun.Count > 0) {
            return null;
        }
        return playerFinish;
    }

    public List<PlayerPos> GetMatchRank() {
        List<PlayerPos> finish = GetPlayerFinish();
        if (finish == null) {
            return null;
        }
        // The copy lets the sort leave playerFinish in race order; List.Sort is not stable, so
        // players on equal totals may come out in any order.
        List<PlayerPos> ret = new List<PlayerPos>(finish);
        ret.Sort((xa, xb) => xb.points_tot.CompareTo(xa.points_tot)); // Descending
        return ret;
    }

    /// <summary>
    /// Gives each player its container index 0 to 3 as idx, read by PlayerPos.idx.
    /// </summary>
    public override void Awake() {
        if (world.startingEnvironment != 0) {
            Debug.LogWarning("startingEnvironment not supported in Multi");
        }
        base.Awake();
        PlayerContainer pc;
        for (int i = 0; i < 4; i++) {
            pc = playerContainers[i];
            pc.player.idx = i;
        }
    }

    public override void Reset(bool first=false) {
        // The base call puts the status at NONE; LAPS below replaces it.
        base.Reset(false);
        _status = DirectorStatus.LAPS;
        _running = 0;
        _multicheat = false;
        _matchPlayed = 0;
        stopSpawning = false;
        // Each new match starts from the first environment; MatchEnd advances it between races.
        world.startingEnvironment = 0;
        foreach (PlayerContainer pc in playerContainers) {
            pc.player.ResetPoints();
        }
        // On the first call, made from Awake through base.Awake, the HUD messages are not sent.
        if (!first) {
            ui_multi.BroadcastMessage("HUDTotalUpdate");
            ui_multi.BroadcastMessage("HUDRaceClear");
        }
    }

    public void SetMultiCheat(bool val) {
        _multicheat = val;
    }

    /// <summary>
    /// Sets the count of players in the game: inGame returns it, StartRunning copies it into
    /// _running, and it is the total in every "pos/total" string.
    /// </summary>
    public void SetRunning(int val) {
        _ingame = val;
    }

    public void RefreshCharacters() {
        PlayerTransparencyBasedOnCamera myTr;
        Player mePlayer, otherPlayer;
        for (int i = 0; i < 4; i++) {
            myTr = playerContainers[i].tr;
            mePlayer = playerContainers[i].player;
            if (myTr == null || mePlayer == null) {
                continue;
            }
            // Each container's transparency component gets its own renderer, then the other three
            // fill otherRenderers[0..2] through k; for i = 2 that is j = 0, 1, 3.
            myTr.myRenderer = mePlayer.mainCharacter.GetComponentInChildren<SkinnedMeshRenderer>();
            for (int j = 0, k = 0; j < 4; j++) {
                if (i == j) {
                    continue;
                }
                otherPlayer = playerContainers[j].player;
                myTr.otherRenderers[k] = otherPlayer.mainCharacter.GetComponentInChildren<SkinnedMeshRenderer>();
                k++;
            }
        }
    }

    public override void Update() {
        base.Update();
        if (statusRun) {
            _time = Time.realtimeSinceStartup;
            // Runs CalcPos once 0.2 s have passed: with lastCalcPos at 10.0 it is skipped at 10.15
            // and run at 10.25.
            if (lastCalcPos + calcPosInterval < _time) {
                CalcPos(_time);
            }
            if (Input.GetKeyDown(KeyCode.None)) {
                _multicheat = ! _multicheat;
                Debug.Log("Multicheat toggle: " + _multicheat);
            }
        }
    }

    /* Calculate the position ranking of the player currently running
	 * The ones who finished get inserted in the "finish" list */
    public void CalcFinish() {
        // Get a copy for iterating and editing the original (Like an idiot, I failed without this)
        List<PlayerPos> copy = new List<PlayerPos>(playerRun);
        // Move the ones who finished to the other list
        foreach (PlayerPos xi in copy) {
            // A pos counts as finished once PlayerPos.Finish has stored a positive time.
            if (!xi.finished) {
                continue;
            }
            playerRun.Remove(xi);
            playerFinish.Add(xi);
        }
        // Ranks by finish time; equal times share a position, so times 10.2, 10.2 and 11.0 get
        // positions 1, 1 and 3.
        playerFinish = playerFinish.OrderBy(xi => xi.finish).ToList();
        playerPosA = playerFinish[0];
        playerPosA.pos = 1;
        for (int i = 1; i < playerFinish.Count; i++) {
            playerPosB = playerFinish[i];
            if (playerPosA.finish == playerPosB.finish) {
                playerPosB.pos = playerPosA.pos;
            } else {
                playerPosB.pos = i + 1;
            }
            playerPosA = playerPosB;
        }
        // Every finisher is re-sent its position, because a new finisher can change the ranks
        // behind it.
        foreach (PlayerPos pos in playerFinish) {
            pos.pc.player.manager.BroadcastMessage("SetPosRace", string.Empty + pos.pos + "/" + _ingame);
        }
        // The runners keep their last CalcPos order and are only renumbered to start after the
        // finishers, without a forced broadcast.
        AssignRunPos(false);
    }

    // Used by CalcPos and CalcFinish
    private void AssignRunPos(bool force=false) {
        // With nobody running there is nothing to number, and the neighbour links are left as they
        // are.
        if (playerRun.Count == 0) {
            return;
        }
        // force makes the broadcast and the relinking below happen even when no position changed.
        anyPosChange = force;
        playerPosA = playerRun[0];
        if (playerPosA.pos != (1 + playerFinish.Count)) {
            anyPosChange = true; // Just finished??
        }
        playerPosA.pos = 1 + playerFinish.Count;
        for (pii = 1; pii < playerRun.Count; pii++) {
            playerPosB = playerRun[pii];
            // Runners tied on both segments and distance share a position; with one finisher, (3
            // segments, 50 m), (3, 50) and (2, 80) become 2, 2 and 4.
            if (playerPosA.segments == playerPosB.segments &&
               playerPosA.distance == playerPosB.distance) {
                if (playerPosB.pos != playerPosA.pos) {
                    anyPosChange = true;
                }
                playerPosB.pos = playerPosA.pos;
            } else {
                if (playerPosB.pos != (pii + 1 + playerFinish.Count)) {
                    anyPosChange = true;
                }
                playerPosB.pos = pii + 1 + playerFinish.Count;
            }
            playerPosA = playerPosB;
        }
        // Positions are sent and the neighbour chain rebuilt only on a change, so a steady race
        // sends no messages every 0.2 s.
        if (anyPosChange) {
            Player xPlayer;
            Player prvPlayer = null;
            playerFirst = playerLast = null;
            foreach (PlayerPos pos in playerRun) {
                xPlayer = pos.pc.player;
                xPlayer.manager.BroadcastMessage("SetPosRace", string.Empty + pos.pos + "/" + _ingame);
                xPlayer.playerNext = null;
                xPlayer.playerPrev = null;
                // Players who already arrived keep their position string but stay outside the
                // playerFirst..playerLast chain.
                if (!xPlayer.hasArrived) {
                    if (!playerFirst) {
                        playerFirst = xPlayer;
                    }
                    playerLast = xPlayer;
                    if (prvPlayer) {
                        prvPlayer.playerNext = xPlayer;
                        xPlayer.playerPrev = prvPlayer;
                    }
                    prvPlayer = xPlayer;
                }
            }
        }
    }

    /* Calculates the players ranking by distance
	 * > Segment amount  -> 1st
	 * > Distance        -> 1st
	 * Also calculates each segment nextSegment distance */
    private void CalcPos() {
        CalcPos(Time.realtimeSinceStartup);
    }

    private void CalcPos(float time) {
        lastCalcPos = time;
        if (playerRun.Count == 0) {
            return;
        }
        // Refresh position in the Spline
        foreach (PlayerPos xi in playerRun) {
            // Only distance is refreshed from the spline mover here; segments is read as it
            // stands.
            xi.distance = xi.pc.player.megaMovePlayer.distance;
        }
        // 1) Descending ordering
        playerRun = playerRun.OrderByDescending(xi => xi.segments)
            .ThenByDescending(xi => xi.distance).ToList();
        // Called without force, so the UI hears only about real changes.
        AssignRunPos();
    }

    // NO CHECK, STUP
    public void RecalcPos() {
        // Re-sorts, then forces a broadcast and relink even when no number changed; Player.Trip,
        // Player.Stump and FinishLine call it.
        CalcPos();
        AssignRunPos(true);
    }

    private void ResetPos(float time) {
        playerRun = new List<PlayerPos>();
        playerFinish = new List<PlayerPos>();
        playerFirst = playerLast = null;
        foreach (PlayerContainer pc in playerContainers) {
            // Only players whose state marks them as joined enter the race; each gets a fresh
            // PlayerPos with the current player count as its total.
            if (!((MultiState)pc.player.manager.currentState).joined) {
                continue;
            }
            pc.pos.Reset(time);
            pc.pos.tot = _ingame;
            playerRun.Add(pc.pos);
        }
    }

    // ORDINARY END
    private void MatchEnd() {
        _status = DirectorStatus.END;
        // One last ranking puts the runners who did not finish in distance order before they are
        // appended behind the finishers.
        CalcPos();
        foreach (PlayerPos t in playerRun) {
            playerFinish.Add(t);
        }
        playerRun.Clear();
        playerPosB = null;
        PlayerContainer xPC;
        /* Calculate points for everyone, from last to first
		 * Aka, pos from playerFinish.Count-1 to 0 */
        for (int i = 0; i < _ingame; i++) {
            // pii walks from last place to first while i indexes C.points_distance, so last place
            // gets points_distance[0].
            pii = _ingame - i - 1;
            playerPosA = playerFinish[pii];
            playerPosA.points = C.points_distance[i];
            // A tie copies the points of the lower-ranked player just handled. With three players
            // at positions 1, 1 and 3, the third gets [0], the second gets [1], and the first
            // copies [1].
            if (playerPosB != null && playerPosA.pos == playerPosB.pos) {
                playerPosA.points = playerPosB.points;
            }
            xPC = playerPosA.pc;
            xPC.player.AddPoints(playerPosA.points);
            xPC.player.AddFinish(playerPosA.finish);
            // Stores this race's result as the container's last position before the next race
            // resets pos.
            xPC.ClonePos();
            playerPosB = playerPosA;
        }
        stopSpawning = false;
        speedCheat = false;
        // _matchPlayed is counted before the comparison, so matchLaps 3 ends the match after the
        // third race.
        if (++_matchPlayed >= matchLaps) {
            _status = DirectorStatus.MATCH_END;
        } else {
            CycleEnvironment();
        }
        ui_multi.BroadcastMessage("End");
    }
    
    // DIRTY MATCH END (someone quitted)
    public void MatchBack() {
        // Only sets the status; statusEnd and statusMatchEnd both count MATCH_BACK as ended.
        _status = DirectorStatus.MATCH_BACK;
    }
    
    public void LapsReady() {
        _status = DirectorStatus.SELECT;
        ui_multi.BroadcastMessage("StartPregame");
    }

    public void WaitRun() {
        _status = DirectorStatus.WAIT;
    }

    // Common action between player.Timeout / PlayerContainer.segmentsComplete / player.endLineReached
    private void FinishOrDied(bool finishLine=false) {
        // A death never counts down _running; only the finish line does.
        if (!finishLine) {
            return; // If its died and renamed, is not here
        }

        // Three players start with _running 3; the first two finishers leave 2 and 1, and the
        // third reaches 0 and ends the race.
        if (--_running >= 1) {
            return;
        }
        // Stops MatchEnd from running a second time once the race has already ended.
        if (statusEnd) {
            Debug.LogError("This is odd, shouldn't happen no more");
            return;
        }
        MatchEnd();
    }

    // Finish Line work
    public void FinishLine() {
        // When this finisher ends the race, MatchEnd empties playerRun first, so the recalculation
        // returns at once.
        FinishOrDied(true);
        RecalcPos();
    }

    /* Lose because someone hit things */
    public override void Died() {
        // Passes false, so a death leaves the race running.
        FinishOrDied();
    }

    public override bool multiCheatEnabled() {
        return _multicheat;
    }

    public override void StartRunning() {
        base.StartRunning();
        _status = DirectorStatus.CHARGE;
        // Every player in the game must reach the finish line before MatchEnd runs.
        _running = _ingame;
        ResetPos(Time.realtimeSinceStartup);
        ActiveDirector.instance.RefreshViewports();
    }

    /// <summary>
    /// Leaves CHARGE for RUN and turns each running player's charge panel value into that player's
    /// speed.
    /// </summary>
    public void EndCharge() {
        _status = DirectorStatus.RUN;
        foreach (PlayerContainer pc in playerContainers) {
            if (pc.player.isRunning) {
                pc.player.ApplyCharge();
            }
        }
    }

}

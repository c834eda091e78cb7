using UnityEngine;

/* Histical of a player's position */
public class PlayerPos {
    /* Player container reference, to get last position */
    public PlayerContainer pc;
    
    /* Segment idx, allows to tell length in terms of Segment semantics */
    public int segments;

    /* Distance based on MegaMovePlayer */
    public float distance;
    
    /* Player finished at? (Time since the game started) */
    public float finish;

    /* Me */
    public int pos;

    /* Total */
    public int tot;

    /* Points after finish */
    public int points;

    /* When does it start */
    private float _start;


    /// <summary>
    /// Total points over every round of the match. points holds only this round.
    /// </summary>
    public int points_tot {
        get { return pc.player.GetPoints(); }
    }

    public string finish_tot {
        get { return pc.player.GetFinish().ToString("F2") + "\""; }
    }

    public int idx {
        get { return pc.player.idx; }
    }

    public bool finished {
        get { return finish > 0; }
    }

    public string stringDistance {
        /* Segments + distance (to two decimals) */
       get { return segments.ToString("D") + "S+" + distance.ToString("F2") + "m"; }
    }

    public string stringFinish {
        /* Finish time (to two decimals) */
        get { return finish.ToString("F2") + "\""; }
    }

    public string timeDistance {
        get {
            if (finished) {
                return stringFinish;
            }
            return stringDistance;
        }
    }

    public PlayerPos Clone() {
        return new PlayerPos(this);
    }

    public PlayerPos() {
    }
    
    public PlayerPos(PlayerPos clone) {
        pc = clone.pc;
        segments = clone.segments;
        distance = clone.distance;
        finish = clone.finish;
        pos = clone.pos;
        tot = clone.tot;
        points = clone.points;
    }

    /// <summary>
    /// Stores the start time so finish can be taken relative to it. The -1 values mark the racer as
    /// not placed and not finished.
    /// </summary>
    public void Reset(float time) {
        _start = time;
        segments = 0;
        distance = 0;
        finish = -1;
        pos = points = -1;
    }

    /* Put me into your finish, as you already known the time */
    public void Finish(float time) {
        // The finish time must be set before CalcFinish runs, because CalcFinish moves racers by
        // their finished flag.
        finish = time - _start;
        distance = pc.player.megaMovePlayer.distance;
        ActiveDirector.multi.CalcFinish();
    }
}

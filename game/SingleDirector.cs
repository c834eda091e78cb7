/*
 * Directs a one-player game. Spawning can never be stopped, the game always counts one player, and
 * StartRunning goes straight to RUN with the in-game UI. Died and Revive switch between END and
 * RUN, and the revive count is reset through GameReset's message.
 */
using UnityEngine;

/* single game master. Manage the UI and game mechanics (Begin/End)
 * there should only be 1 at a time */
public class SingleDirector : XDirector {
    private int _reviveUsed;

    public int reviveUsedCount {
        get { return _reviveUsed; }
    }

    public override bool stopSpawning {
        get {
            return false;
        }
        // Ignored in single player apart from the warning.
        set {
            Debug.LogWarning("Can't set stopSpawning in single [" + value + "]");
        }
    }

    public override int inGame {
        get { return 1; }
    }

    public override void StartRunning() {
        base.StartRunning();
        _status = DirectorStatus.RUN;
        UIManager.instance.currentState = UIManager.instance.inGameUIState;
        player.StartRunning();
        // Set after player.StartRunning, so the first run still starts its bonus effects in
        // tutorial mode.
        GameData.instance.tutorialDone = 1;
    }

    public override void Died() {
        _status = DirectorStatus.END;
    }
    
    public override void Revive() {
        _status = DirectorStatus.RUN;
    }

    /// <summary>
    /// Reached by GameReset through SendMessage with 0 at the start of each run.
    /// </summary>
    private void SetReviveUsed(int val) {
        _reviveUsed = val;
    }

    private void IncReviveUsed() {
        _reviveUsed++;
    }

    public void SetDied() {
        Died();
    }
}

/*
 * End-of-match screen that shows the match ranking with each player's running points total under a
 * localized title.
 */
using UnityEngine;

public class RankingsMultiUIState : MultiState {
	public override bool joined {
		get {
			return true;
		}
	}
	public Ranking ranking;
	public UILabel title;

	public void Awake() {
		// Ranking needs this back-reference to find the local player's index and highlight that
		// player's row.
		ranking.container = this;
		title.text = Localization.Localize( "EndMatch" );
	}

	public void OnEnable() {
		// With false, the points column shows each player's running total and the time column is
		// left empty.
		ranking.SetLines( ActiveDirector.multi.GetMatchRank(), false );
	}
}

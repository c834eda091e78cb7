/*
 * Receives the SetPoints broadcast and shows its text in the points label.
 */
using UnityEngine;

public class MultiHUDpoints : MultiHUD {
	public UILabel points;
	
	public void SetPoints(string text) {
		points.text = text;
	}
}

/*
 * Receives the SetPosTot broadcast and shows its text in its label.
 */
using UnityEngine;

public class MultiHUDposition : MultiHUD {
	public UILabel postot;
	
	public void SetPosTot(string text) {
		postot.text = text;
	}
}

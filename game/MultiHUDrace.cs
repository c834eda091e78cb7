/*
 * Race HUD that receives distance, race position and countdown broadcasts and writes them to three
 * labels.
 */
using UnityEngine;

public class MultiHUDrace : MultiHUD {
	public UILabel distance;
	public UILabel posrace;
	public UILabel countdown;
	
	public void SetDistance(string text = "") {
		distance.text = text;
	}
	
	public void SetPosRace(string text) {
		posrace.text = text;
	}
	
	public void Countdown(int time) {
		// A negative time shows as empty, so -1 blanks the countdown while 3 shows "3".
		string txt = (time < 0 ? string.Empty : time.ToString());
		CountdownStr(txt);
	}
	
	public void CountdownStr(string str) {
		countdown.text = str;
	}
	
	public void CountdownReset() {
		CountdownStr(string.Empty);
		countdown.gameObject.SetActive(true);
	}
	
	public void CountdownOff() {
		countdown.gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// Fruit counter widget of the menus: the coins in the bank.
/// </summary>
public class FruitWidget : MonoBehaviour {
	public UILabel label;

	void Update(){
		label.text = GameData.instance.coins.ToString();
	}
}

/*
 * Shows a badge with the number of items the player can buy (bonuses, upgrades or both), and hides
 * its own GameObject when there is no GameData or the count is zero.
 */
using UnityEngine;

public class UIBuyableCounter : MonoBehaviour {
	
	public enum BuyableType{
		Bonuses,
		Upgrades,
		SumOfBoth
	}
	public BuyableType whatToShow;
	public UILabel label;
	
	void OnEnable(){
		if(GameData.ThereIsAnActiveInstance()){
			Refresh();	
		}else{
			gameObject.SetActive(false);	
		}
	}
	
	void Refresh(){
		
		int producedValue = 0;
		switch(whatToShow){
		case BuyableType.Bonuses:
			producedValue = GameData.instance.BuyableBonusesCount();
			break;
		case BuyableType.Upgrades:
			producedValue = GameData.instance.BuyableUpgradeCount();
			break;
		case BuyableType.SumOfBoth:
			producedValue = GameData.instance.BuyableBonusesCount() + GameData.instance.BuyableUpgradeCount();
			break;
		}
		if(producedValue == 0){
			// Once deactivated, the count is recomputed only when something enables the object
			// again, which runs OnEnable.
			gameObject.SetActive(false);	
		}else{	
			label.text = producedValue.ToString();
		}
	}
}

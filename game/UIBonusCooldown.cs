/*
 * Each frame, shows one cooldown icon for whichever timed effect is running on the main character,
 * with a darkened copy of the icon filled to that effect's progress. Effects are checked in a
 * fixed priority: the rolling start bonus first, then the current power-up, then the autodrive
 * reborn state. When none is active, both sprites are hidden.
 */
using UnityEngine;

public class UIBonusCooldown : MonoBehaviour {
	private MainCharacterBonusEffects 	_bonusEffects;
	private MainCharacterPowerUpEffects _powerupsEffects;
	private MainCharacterController 	_mainCharacter;
	public string iconBurstID = string.Empty;
	public string iconMagnetID = string.Empty;
	public string iconShieldID = string.Empty;
	public string iconMultiplierID = string.Empty;
	public UISprite backgroundSprite;
	public UIFilledSprite filledSprite;
	
	private ExtraLifeBonus _extraLifeBonus;
	private RollingStartBonus _rollingStartBonus;
	
	void OnEnable(){
		//Set stuff up
		_mainCharacter = GameDirector.instance.mainCharacter.GetComponent<MainCharacterController>();
		_bonusEffects = GameDirector.instance.mainCharacter.GetComponent<MainCharacterBonusEffects>();
		_powerupsEffects = GameDirector.instance.mainCharacter.GetComponent<MainCharacterPowerUpEffects>();

		// The bonuses array is indexed by the enum value, and "as" yields null if that slot holds
		// a different Bonus subtype.
		_extraLifeBonus = GameData.instance.bonuses[(int)Bonus.Types.ExtraLife] as ExtraLifeBonus;
		_rollingStartBonus = GameData.instance.bonuses[(int)Bonus.Types.RollingStart] as RollingStartBonus;
	}
	
	// Update is called once per frame
	void Update () {
		if(_bonusEffects.IsActive(Bonus.Types.RollingStart)){
			backgroundSprite.spriteName = _rollingStartBonus.iconNameID;
			// The fill overlay uses the same sprite name plus "_dark", so the atlas needs both
			// variants of each icon.
			filledSprite.spriteName = backgroundSprite.spriteName + "_dark";
			filledSprite.enabled = true;
			backgroundSprite.enabled = true;			
			filledSprite.fillAmount = _bonusEffects.rollingStartProgress;
		}else if(_powerupsEffects.currentPowerUp != PowerUp.Types.None){
			// A power-up type not listed here keeps the background sprite name from the previous
			// frame.
			switch(_powerupsEffects.currentPowerUp){
			case PowerUp.Types.Burst:
				backgroundSprite.spriteName = iconBurstID;
				break;
			case PowerUp.Types.Magnet:
				backgroundSprite.spriteName = iconMagnetID;
				break;
			case PowerUp.Types.Shield:
				backgroundSprite.spriteName = iconShieldID;
				break;
			case PowerUp.Types.DoublesCoins:
				backgroundSprite.spriteName = iconMultiplierID;
				break;
			}
			filledSprite.spriteName = backgroundSprite.spriteName + "_dark";
			filledSprite.enabled = true;
			backgroundSprite.enabled = true;						
			filledSprite.fillAmount = _powerupsEffects.currentPowerUpProgress;
		}else if(_mainCharacter.IsInAutodriveReborn()){
			backgroundSprite.spriteName = _extraLifeBonus.iconNameID;
			filledSprite.spriteName = _extraLifeBonus.iconNameID + "_dark";
			filledSprite.enabled = true;
			backgroundSprite.enabled = true;						
			filledSprite.fillAmount = _mainCharacter.autodriveRebornProgress;
		}else{
			filledSprite.enabled = false;
			backgroundSprite.enabled = false;			
		}	
	}
}

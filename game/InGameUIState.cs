using UnityEngine;

/// <summary>
/// Running screen of a single-player run (the HUD): score, run coins and distance, the buttons of
/// the slow motion and mango salad bonuses (shown while one in stock can be used; using one takes
/// it from the stock) and the pause button.
/// </summary>
public class InGameUIState : UIState {
	public UILabel scoreLabel;
	public UILabel coinsLabel;
	public UILabel distanceLabel;
	public GameObject slowMotionButton;
	public GameObject mangoSaladButton;

	void Update(){
		MainCharacterController mcc = GameDirector.instance.mainCharacterController;
		MainCharacterBonusEffects bonusEffects = mcc.GetComponent<MainCharacterBonusEffects>();
		scoreLabel.text = GameData.instance.score.ToString();
		coinsLabel.text = mcc.coins.ToString();
		distanceLabel.text = Mathf.RoundToInt( mcc.distance ).ToString();
		// Slow motion can be used once a run; the mango salad again once it has ended.
		slowMotionButton.SetActive( mcc.isAlive && bonusEffects.slowMotionAvailable );
		mangoSaladButton.SetActive( mcc.isAlive && bonusEffects.mangoSaladAvailable && !bonusEffects.IsActive( Bonus.Types.MANGO_SALAD )
			&& GameData.instance.bonuses[(int)Bonus.Types.MANGO_SALAD].owned > 0 );
	}

	public void SlowMotionButtonPressed( GameObject btn ){
		UseBonus( Bonus.Types.SLOW_MOTION );
		GameDirector.instance.mainCharacter.GetComponent<MainCharacterBonusEffects>().ActivateSlowMotion();
	}

	public void MangoSaladButtonPressed( GameObject btn ){
		UseBonus( Bonus.Types.MANGO_SALAD );
		GameDirector.instance.mainCharacter.GetComponent<MainCharacterBonusEffects>().ActivateMangoSalad();
	}

	public void PauseButtonPressed( GameObject btn ){
		UIManager.instance.currentState = UIManager.instance.pauseUIState;
	}

	void UseBonus( Bonus.Types type ){
		GameData.instance.bonuses[(int)type].owned--;
		GameData.instance.Save();
	}
}

using UnityEngine;

/// <summary>
/// Options screen reached from the menu: music and sound volume, control sensitivity and the
/// screen rotation. Each press moves a value one step up, and from the top back to 0; the options
/// are saved when the screen is left.
/// </summary>
public class OptionsUIState : UIState {
	public UILabel musicLabel;
	public UILabel soundLabel;
	public UILabel sensitivityLabel;
	public UILabel rotationLabel;
	public float step = 0.25f;

	protected override void OnEnable(){
		Refresh();
	}

	public void MusicButtonPressed( GameObject btn ){
		GameData.instance.musicVolume = Next( GameData.instance.musicVolume );
		Refresh();
	}

	public void SoundButtonPressed( GameObject btn ){
		GameData.instance.soundVolume = Next( GameData.instance.soundVolume );
		Refresh();
	}

	public void SensitivityButtonPressed( GameObject btn ){
		GameData.instance.controlSensivity = Next( GameData.instance.controlSensivity );
		Refresh();
	}

	public void RotationButtonPressed( GameObject btn ){
		ActiveDirector.instance.ToggleRotation();
		Refresh();
	}

	/// <summary>
	/// The rotation is kept with the other data (GameData.Save), the rest with SaveOptions.
	/// </summary>
	public void BackButtonPressed( GameObject btn ){
		GameData.instance.SaveOptions();
		GameData.instance.Save();
		UIManager.instance.currentState = backState;
	}

	protected virtual UIState backState{
		get{ return UIManager.instance.mainMenuUIState; }
	}

	float Next( float value ){
		return ( value >= 1f ) ? 0f : Mathf.Min( 1f, value + step );
	}

	void Refresh(){
		musicLabel.text = Percent( GameData.instance.musicVolume );
		soundLabel.text = Percent( GameData.instance.soundVolume );
		sensitivityLabel.text = Percent( GameData.instance.controlSensivity );
		rotationLabel.text = Localization.instance.Get( ActiveDirector.instance.rotationLandscape ? "RotationLandscape" : "RotationStraight" );
	}

	static string Percent( float value ){
		return Mathf.RoundToInt( value * 100f ) + "%";
	}
}

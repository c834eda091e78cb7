/*
 * Fills one leaderboard row's position, nickname and score labels, either from plain strings or
 * from a social-platform IScore, which also colours the player's own row.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UILeaderboardItem : MonoBehaviour {
	public UILabel positionLabel;
	public UILabel nicknameLabel;
	public UILabel scoreLabel;
	public Color playerColor = Color.green;
	private Color _startingColor;
	
	void Awake(){
		// The colour captured here is restored on non-player rows by the IScore overload. The
		// string overload leaves all colours unchanged.
		_startingColor = positionLabel.color;
	}
	
	public void FillInfo( string position, string nickname, string score ){
		positionLabel.text = position;
		nicknameLabel.text = nickname;
		scoreLabel.text = score;		
	}

	public void FillInfo( string username, IScore iscore, bool isPlayer ){
		positionLabel.text = iscore.rank.ToString();
		nicknameLabel.text = username;
		scoreLabel.text = iscore.formattedValue;	
		if(isPlayer){
			positionLabel.color = playerColor;
			nicknameLabel.color = playerColor;
			scoreLabel.color = playerColor;
		}else{
			positionLabel.color = _startingColor;
			nicknameLabel.color = _startingColor;
			scoreLabel.color = _startingColor;				
		}			
	}		
}

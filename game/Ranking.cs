using System.Collections.Generic;
using UnityEngine;

public class Ranking : MonoBehaviour {

	public RankLine[] line;
	/// <summary>
	/// Colour for the local player's row; other rows use the grey colour below.
	/// </summary>
	public static Color32 self  = new Color32( 220, 64, 64, 241 );
	public static Color32 other = new Color32( 220, 220, 220, 241 );
	[HideInInspector]
	public MultiState container;

	/// <summary>
	/// With race false the points column shows the player's running total and the time column is
	/// left blank.
	/// </summary>
	public void SetLines( List<PlayerPos> show_pos, bool race = true ) {
		int i = -1;
		if( show_pos != null ) {
			foreach( PlayerPos pos in show_pos ) {
				i++;
				string timeDistance;
				string pointsTot;
				if( race ) {
					timeDistance = pos.timeDistance;
					pointsTot = string.Empty + pos.points;
				} else {
					timeDistance = string.Empty;
					pointsTot = string.Empty + pos.pc.player.GetPoints();
				}
				this.line[i].Set( "#" + (i+1), pos.pc.player.name,
						timeDistance, pointsTot );
				// The row is highlighted when it belongs to the player owned by this screen's
				// manager.
				if( pos.idx == this.container.manager.playerContainer.player.idx ) {
					this.line[i].SetColor( self );
				} else {
					this.line[i].SetColor( other );
				}
			}
		}
		// Rows after the last filled one are cleared; the table always has four rows, so more than
		// four entries would overrun the array.
		i++;
		for( ; i < 4 /* fixed table size */; i++ ) {
			this.line[i].Clear();
		}
	}
}

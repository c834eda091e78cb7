/*
 * One row of a ranking table, made of four labels that can be filled, blanked or recoloured
 * together.
 */
using UnityEngine;

public class RankLine : MonoBehaviour {
	public UILabel rank;
	public UILabel timeDistance;
	public UILabel pointsTot;
	public UILabel name;

	/// <summary>
	/// The parameter names shadow the label fields, so this. is needed to reach the labels.
	/// </summary>
	public void Set( string rank, string name, string time_distance, string points_tot ) {
		this.rank.text = rank;
		this.name.text = name;
		this.timeDistance.text = time_distance;
		this.pointsTot.text = points_tot;
	}

	public void Clear() {
		// Blanking rather than hiding leaves the row in place, which Ranking relies on for unused
		// slots.
		rank.text  		= string.Empty;
		name.text  		= string.Empty;
		timeDistance.text 	= string.Empty;
		pointsTot.text 	= string.Empty;
	}

	public void SetColor( Color32 col ) {
		rank.color = col;
		name.color = col;
		timeDistance.color = col;
		pointsTot.color = col;
	}
}

/// <summary>
/// Pack that trips the user's playerPrev, failing when there is none.
/// </summary>
public class PackSlow : PackContent {
	public override bool Use(Player player) {
		if (!player.playerPrev)
			return false;
		
		player.playerPrev.Trip();
		return true;
	}
}

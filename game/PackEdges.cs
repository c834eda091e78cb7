/// <summary>
/// Pack that trips the multiplayer playerFirst and starts a burst on playerLast, ignoring the user.
/// It reports success if either exists.
/// </summary>
public class PackEdges : PackContent {
	public override bool Use(Player player) {
		bool wasUsed = false;
			
		if (ActiveDirector.multi.playerFirst) {
			ActiveDirector.multi.playerFirst.Trip();
			wasUsed = true;
		}
			
		if (ActiveDirector.multi.playerLast) {
			ActiveDirector.multi.playerLast.mcpe.ActivateBurst(true);
			wasUsed = true;
		}
			
		return wasUsed;
	}
}

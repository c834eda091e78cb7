/// <summary>
/// Pack aimed at the multiplayer playerFirst. It fails with no playerFirst. When the user is
/// playerFirst, it just discards the pack and succeeds. Otherwise it fires only at an alive,
/// running playerFirst.
/// </summary>
public class PackLightningBolt : PackContent {
	public override bool Use(Player player) {
		if (!ActiveDirector.multi.playerFirst)
			return false;
		
		if (ActiveDirector.multi.playerFirst == player) {
			player.DiscardPack();
			return true;
		}
			
		if (!ActiveDirector.multi.playerFirst.isAliveAndRunning)
			return false;
	
		return FireEffect (ActiveDirector.multi.playerFirst);
	}
}

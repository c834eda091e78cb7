/// <summary>
/// Pack that spawns its spawns item through the active director's world for the user; it always
/// succeeds.
/// </summary>
public class PackMimic : PackContent {
	public override bool Use(Player player) {
	
		ActiveDirector.director.world.InstantiateGameItem(spawns, player);
		
		return true;
	}
}

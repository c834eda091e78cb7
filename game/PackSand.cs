/// <summary>
/// Pack that spawns its item, casts it to Element, and moves it to the user's position without
/// local offset. It then moves the item 10 units along the item's own forward direction, and always
/// succeeds.
/// </summary>
public class PackSand : PackContent {
	public override bool Use(Player player) {
	
		Element elem;

		elem = (Element) ActiveDirector.director.world.InstantiateGameItem(spawns, player);

		elem.transform.position = player.megaMovePlayer.GetPositionWithoutLocalOffset();
		elem.transform.position += (elem.transform.forward*10);
		return true;
	}
}

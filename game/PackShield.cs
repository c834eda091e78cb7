/// <summary>
/// Pack that activates the user's shield effect and always succeeds.
/// </summary>
public class PackShield : PackContent {
	public override bool Use(Player player) {
		player.mcpe.ActivateShield();
		return true;
	}
}

/*
 * Base for what a pack can hold. Pack checks CanBePickedBy while drawing contents, OnCollect
 * stores the content as the player's power, and Use applies it later. Contents that act at once
 * use FireEffect instead.
 */
using UnityEngine;

public abstract class PackContent : MonoBehaviour {
	public string image_name;
	public enum AvailableFor {ANYONE, NO_FIRST, NO_LAST, LAST_ONLY}
	public AvailableFor availableFor;
	public MetaItem spawns; //The Game Object actually working as the Power-Up created or fired
	public string nameId;
	public string helpId;

	public string text { get { return Localization.instance.Get (nameId); } }
	public string help { get { return Localization.instance.Get (helpId); } }

	public virtual bool CanBePickedBy(Player player) {
		// NO_FIRST excludes playerFirst, NO_LAST excludes playerLast, and LAST_ONLY allows only
		// playerLast.
		if (availableFor == AvailableFor.ANYONE) {
			return true;
		}
		if (availableFor == AvailableFor.NO_FIRST && player != ActiveDirector.multi.playerFirst) {
			return true;
		}
		if (availableFor == AvailableFor.NO_LAST && player != ActiveDirector.multi.playerLast) {
			return true;
		}
		if (availableFor == AvailableFor.LAST_ONLY && player == ActiveDirector.multi.playerLast) {
			return true;
		}
		return false;
	}

	public virtual bool OnCollect (Player player) {
		// A player holds one power at a time. While one is stored, this returns false, and Pack
		// then skips its own collection, so the pack stays.
		if (player.collectedPower) {
			return false;
		}
		player.collectedPower = this;
		player.manager.BroadcastMessage ("GotPower", this);
		return true;
	}
	
	public abstract bool Use (Player player);

	protected bool FireEffect (Player player) {
		if (!spawns) {
			return false;
		}
		// spawns must hold an Effect or the cast throws. SendMessage reaches the protected
		// SetPlayer by name.
		Effect effectInstance = (Effect) Instantiate (spawns, player.tform.position, player.tform.rotation);
		effectInstance.SendMessage ("SetPlayer", player);
		return true;
	}
}

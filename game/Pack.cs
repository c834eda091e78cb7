using UnityEngine;
using System.Collections.Generic;

//The item that contains power-ups for multiplayer mode and is collected by CoinCollector
public class Pack : GameItem
{
	public PackContent[] contents;

	private List<PackContent> _contents;

	void Awake () {
		//Transform the PackContent[] array into a List<PackContent>
		_contents = new List<PackContent> ();
		foreach (PackContent content in contents) {
			_contents.Add (content);
		}
		contents = null;
	}

	public override void OnEnable () {
		base.OnEnable ();
		SetGfxActive (true);
	}

	public override void OnTriggerEnter (Collider triggerCollider) {
        if (!active) {
			return;
		}
		float now = Time.realtimeSinceStartup;
		if (triggerCollider.gameObject.CompareTag ("CoinCollector")) {
			Player player = triggerCollider.transform.parent.GetComponent<MainCharacterPowerUpEffects> ().player;
			// A player still in pack cooldown cannot collect, and the pack stays active for
			// others.
			if (player.PackCollectCooldown (now)) {
				return;
			}
			// A content is picked before the owner check, so a random draw is consumed even when
			// the owner is refused.
			PackContent picked = PickRandomContent (player);
			if (player == owner) {
				//Dont collect if the player is the packs owner.
				return;
			}
			// The pack disappears only if the content accepts; a player already holding a power
			// leaves it in place.
			if (picked.OnCollect (player)) {
				OnCollect ();
				player.CollectedPack(now);
			}
		}
	}

	protected override int OnCollect () {
		base.OnCollect ();
		Despawn ();
		return 0;
	}

	//Randomly picks a content uniformly (i.e. all with the same probability) but only if the given player is allowed to grab it
	private PackContent PickRandomContent (Player player) {
		List<PackContent> list = new List<PackContent>(_contents);
		
		// Draws without replacement until a permitted item turns up; the last remaining item is
		// returned unchecked, so a pack always gives something. An empty pack throws.
		while(list.Count > 1) {
			PackContent picked;
			int index = Random.Range(0, list.Count);
			picked = list[index];
			list.RemoveAt(index);
			if(picked.CanBePickedBy(player)) {
				return picked;
			}
		}
		if(list.Count < 1) {
		    throw new UnityException("0-length List");
		}
		return list[0]; //Last item, doesn't need comparison
	}
}

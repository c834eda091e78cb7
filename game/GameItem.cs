/*
 * Base for collectable pickups. OnEnable resets the owner and the active flag and shows the
 * graphics, and Update spins them. Despawn clears active before handing the item to the world, and
 * subclasses ignore contacts while active is false.
 */
using UnityEngine;

public abstract class GameItem : MetaItem {
	public abstract void OnTriggerEnter(Collider triggerCollider);

	public Renderer[] gfx;
	public float rotationSpeed = 0.1f;
	public Component[] other;
	[HideInInspector]
	public Player owner = null;
	protected bool active;
	private ParticleSystem _ps = null;

	public virtual void OnEnable () {
		this.owner = null;
		this.active = true;
		SetGfxActive (true);
		PlaySoundActivate ();
		if (_ps == null) {
			// The first ParticleSystem among the children, inactive ones included, is cached and
			// stopped once. An item with none throws here.
			_ps = gameObject.GetComponentsInChildren<ParticleSystem>(true)[0];
			_ps.Stop ();
		}
	}

	public virtual void Update () {
		RotateGfx ();
	}
	
	protected void SetGfxActive (bool value) {
        foreach (Renderer rend in gfx) {
            rend.gameObject.SetActive (value);
        }
        foreach (Component comp in other) {
            comp.gameObject.SetActive (value);
        }
    }
	
	protected void RotateGfx () {
        foreach (Renderer rend in gfx) {
            // Transform.Rotate takes degrees, so rotationSpeed is in degrees per second about the
            // local forward axis.
            rend.transform.Rotate (Vector3.forward, rotationSpeed * Time.deltaTime);
        }
	}

	protected void PlayParticles () {
		_ps.gameObject.SetActive (true);
		_ps.Play ();
	}

	protected virtual int OnCollect () {
		PlaySoundHit ();
		// Unity's object check treats a destroyed particle system as absent.
		if (_ps) {
			_ps.Play ();
		}
		return 0;
	}

	protected void Deactivate () {
	    active = false;
	}
	
	protected void Despawn () {
	    Deactivate ();
		ActiveDirector.director.world.DespawnGameItem (this);
	}
}

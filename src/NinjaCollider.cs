/*
 * Relays hits on a ninja body-part collider to the NinjaMove on the nearest ancestor tagged Ninja.
 * Start walks up the parent chain once and caches that component. A player shuriken that is not
 * yet stuck is forwarded after a fresh walk up the chain. A FireShot is forwarded only while the
 * ninja is still alive.
 */
using UnityEngine;

public class NinjaCollider : MonoBehaviour {

	private NinjaMove myNinja;
	
	// Use this for initialization
	void Start () {

		GameObject ninjaObject = gameObject;
		// The object itself counts if it is tagged Ninja; if no ancestor carries the tag, the walk
		// stops at the root, logs an error, and myNinja stays null.
		while (!ninjaObject.CompareTag("Ninja")) {
			Transform parent = ninjaObject.transform.parent;
			if(parent != null) {
				ninjaObject = parent.gameObject;
			} else {
				Debug.LogError("could not find parent ninja game object for ninja collision");
				return;
			}
		}

		myNinja = ninjaObject.GetComponent<NinjaMove>();
	}

	public bool IsKilled () {
		return myNinja.IsKilled();
	}
	
	protected void OnCollisionEnter (Collision collision) {
		
		if (collision.collider.tag.Equals("Shuriken")) {
			Shuriken shuriken = collision.collider.gameObject.GetComponent<Shuriken>();
			// A stuck shuriken has already hit something, so its contact is ignored. IsKilled is
			// not checked here because ExternalHit itself skips the kill logic once the ninja is
			// dead.
			if(!shuriken.isStuck()) {
					GameObject ninjaObject = gameObject;
					while (!ninjaObject.CompareTag("Ninja")) {
						Transform parent = ninjaObject.transform.parent;
						if(parent != null) {
							ninjaObject = parent.gameObject;
						} else {
							Debug.LogError("could not find parent ninja game object for ninja collision");
							return;
						}
					}
					ninjaObject.GetComponent<NinjaMove>().ExternalTrigger(collision.collider, this.collider);
			}
		} else if(collision.collider.tag.Equals("FireShot") && !this.IsKilled()) {
			TriggerNinjaHit(collision);
		}
	}

	private void TriggerNinjaHit(Collision collision) {
		myNinja.ExternalTrigger(collision.collider, this.collider);
	}
}

/*
 * An enemy star that turns benign once it touches anything but the player. A player shuriken
 * hitting it knocks it away, and it loses its glow on contact.
 */
using UnityEngine;

public class NinjaShuriken : Shuriken {
	
	public GameObject glow;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		// Stops base OnCollisionEnter from spawning the metal-hit effect for this star.
		this.hasHitEffect = false;
	}
	
	public bool isBenign { get; set; }
	
	protected override void OnCollisionEnter(Collision collision) {
		
		if (!collision.gameObject.CompareTag ("Player")) {
			isBenign = true;
		}
		
		if(collision.gameObject.CompareTag("Shuriken")) {
			Vector3 hitForce = collision.gameObject.rigidbody.velocity;
			
			this.rigidbody.AddForce(hitForce, ForceMode.Impulse);
		}
		Destroy (glow);
		
		base.OnCollisionEnter(collision);
	}
}

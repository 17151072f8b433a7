/*
 * A "gold" ninja that never throws or grabs. When hit, it enables the PowerUp under its grab point
 * and detaches it before reporting the kill, and on reset it is only destroyed.
 */
using UnityEngine;

public class GoldNinjaMove : NinjaMove {
	
	private const string NINJA_TYPE = "gold";
		
	public GoldNinjaMove() : base(NINJA_TYPE) {}
	
	protected override void Throw(Transform currentWaypoint, Transform nextWaypoint) {
	}

	public override void Grab(Gold obj) {
	}

	protected override void Hit(Vector3 position, Collider collider) {
		grabPos.GetComponentInChildren<PowerUp>().enabled = true;
		grabPos.DetachChildren();
		base.Hit(position, collider);
	}

	protected override void Reset() {
		Destroy(this.gameObject);
	}
}

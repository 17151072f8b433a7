/*
 * A "green" ninja that throws stars but never picks up gold.
 */
using UnityEngine;

public class GreenNinjaMove : NinjaMove {
	
	private const string NINJA_TYPE = "green";
		
	public GreenNinjaMove() : base(NINJA_TYPE) {}
	
	protected override void Throw(Transform currentWaypoint, Transform nextWaypoint) {
		base.Throw(currentWaypoint, nextWaypoint);
		// FixedUpdate checks isRunning before isThrowing, so clearing it is what lets the throw
		// timer branch run.
		isRunning = false;
	}

	public override void Grab(Gold obj) {}
}

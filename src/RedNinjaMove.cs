/*
 * A "red" ninja that runs on a throw waypoint instead of throwing, so it never spawns stars.
 */
using UnityEngine;

public class RedNinjaMove : NinjaMove {
	
	private const string NINJA_TYPE = "red";
	
	public RedNinjaMove() : base(NINJA_TYPE) {}
		
	protected override void Throw(Transform currentWaypoint, Transform nextWaypoint) {
		base.Run(currentWaypoint, nextWaypoint);
	}
}

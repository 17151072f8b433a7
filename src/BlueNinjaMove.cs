/*
 * A "blue" ninja that runs on a throw waypoint instead of throwing, so it never spawns stars.
 */
using UnityEngine;

public class BlueNinjaMove : NinjaMove {
	
	private const string NINJA_TYPE = "blue";
	
	public BlueNinjaMove() : base(NINJA_TYPE) {}
		
	protected override void Throw(Transform currentWaypoint, Transform nextWaypoint) {
		base.Run(currentWaypoint, nextWaypoint);
	}
}

/*
 * A follower that reacts to waypoints. On a run waypoint it faces the waypoint's lookDirection
 * target, or else the next waypoint, and then advances along its forward axis each physics step.
 * On a reset waypoint it jumps back to the first waypoint it ever entered.
 */
using UnityEngine;


public class SimpleFollower : Follower {
	public float runSpeed = 10;
	
	private bool isRunning = false;
	private Transform firstWaypoint;
	
	// Use this for initialization
	void Start () {
	}
	
	void FixedUpdate () {
		if(isRunning) {
			// Speed is runSpeed units per physics step rather than per second, so changing the
			// fixed timestep changes how fast it moves.
			transform.position += transform.forward * runSpeed;
		}
	}

	void Run(Transform currentWaypoint, Transform nextWaypoint){
		Waypoint waypoint = currentWaypoint.GetComponent<Waypoint>();

		if(waypoint != null && waypoint.lookDirection != null){
			transform.LookAt(waypoint.lookDirection.position);
		} else {
			transform.LookAt(nextWaypoint.position);
		}
		isRunning = true;
	}

	public override void OnWayPointEnter(Transform currentWaypoint, Transform nextWaypoint){
		WaypointAction action = currentWaypoint.GetComponent<Waypoint>().action;
		
		if(firstWaypoint == null){
			firstWaypoint = currentWaypoint;
		}
		
		if(action.Equals(WaypointAction.ACTION_RUN)) {
			Run(currentWaypoint, nextWaypoint);
		} else if(action.Equals(WaypointAction.ACTION_RESET)){
			if(firstWaypoint != null){
				nextWaypoint = firstWaypoint;
				transform.position = firstWaypoint.position;
			}
		}
	}
}

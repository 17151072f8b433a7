using UnityEngine;

/// <summary>
/// Base of anything a SimplePathfinder walks along its waypoints.
/// </summary>
public abstract class Follower : MonoBehaviour {

	public abstract void OnWayPointEnter(Transform currentWaypoint, Transform nextWaypoint);
}

using UnityEngine;

/// <summary>
/// Walks the children of waypointRoot in order: on coming within reach of the next waypoint it tells
/// the Follower on this object, with the waypoint after it. After the last it wraps to the first.
/// </summary>
public class SimplePathfinder : MonoBehaviour {
	public Transform waypointRoot;
	public float reach = 0.5f;

	private Follower follower;
	private int nextIndex = 0;

	void Start () {
		follower = GetComponent<Follower>();
	}

	void FixedUpdate () {
		if (waypointRoot == null || follower == null || waypointRoot.childCount == 0) {
			return;
		}
		Transform next = waypointRoot.GetChild(nextIndex);
		if (Vector3.Distance(transform.position, next.position) <= reach) {
			nextIndex = (nextIndex + 1) % waypointRoot.childCount;
			follower.OnWayPointEnter(next, waypointRoot.GetChild(nextIndex));
		}
	}
}

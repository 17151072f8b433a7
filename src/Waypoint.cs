using UnityEngine;

public enum WaypointAction { ACTION_RUN, ACTION_THROW, ACTION_JUMP, ACTION_CLIMB, ACTION_RESET }

/// <summary>
/// One point of a path: what a follower does on reaching it, and where it looks (optional).
/// </summary>
public class Waypoint : MonoBehaviour {
	public WaypointAction action;
	public Transform lookDirection;
}

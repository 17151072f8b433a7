using UnityEngine;

/// <summary>
/// A door that swings open about its hinge (y) while enter is set, and closes again on Reset.
/// </summary>
public class SwingingDoor : MonoBehaviour {
	public bool enter;
	public float openAngle = 90.0f;
	public float swingSpeed = 90.0f; // degrees per second

	private Quaternion closedRotation;
	private float angle;

	void Awake () {
		closedRotation = transform.localRotation;
	}

	void FixedUpdate () {
		if (enter && angle < Mathf.Abs(openAngle)) {
			angle = Mathf.Min(Mathf.Abs(openAngle), angle + swingSpeed * Time.deltaTime);
			transform.localRotation = closedRotation * Quaternion.Euler(0, angle * Mathf.Sign(openAngle), 0);
		}
	}

	public void Reset () {
		enter = false;
		angle = 0;
		transform.localRotation = closedRotation;
	}
}

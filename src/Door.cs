using UnityEngine;

/// <summary>
/// Slides a door along local z by openWidth after Start, then stays there until Reset.
/// </summary>
public class Door : MonoBehaviour {
	public float openWidth = 4.0f; // the amount the door will move along 'z'
	public float openSpeed = 1.0f; // how fast it opens
	public bool leftDirection = true; // which direction does it go towards?
	
	private float openZ;
	private Vector3 originalPos;
	
	
	// Use this for initialization
	void Start () {
		originalPos = transform.localPosition;
		// The door opens openWidth along +z, or along -z with leftDirection false.
		openZ = leftDirection ? originalPos.z + openWidth : originalPos.z - openWidth;
		
	}
	
	// FixedUpdate is called once per physics step
	void FixedUpdate () {
	
		if (leftDirection)
		{
			if (transform.localPosition.z < openZ)
			{
				Vector3 updatedDistance = transform.localPosition;
			
				// Movement can overshoot openZ by up to one step, since the check happens before
				// the move.
				updatedDistance.z += openSpeed * Time.deltaTime;
			
				transform.localPosition = updatedDistance;
			}
		}
		else
		{
			if (transform.localPosition.z > openZ)
			{
				Vector3 updatedDistance = transform.localPosition;
			
				updatedDistance.z -= openSpeed * Time.deltaTime;
			
				transform.localPosition = updatedDistance;
			}	
		}
	}
	
	/// <summary>
	/// Returns the door to its start position; FixedUpdate then opens it again on the next steps.
	/// </summary>
	public void Reset()
	{
		transform.localPosition = originalPos;
	}
}

/*
 * Pins the object's local position to its starting value in every LateUpdate, undoing any movement
 * applied earlier in the frame.
 */
using UnityEngine;

public class BoneStretchHack : MonoBehaviour
{
	private Vector3 startPosition;
	
	public void Start()
	{
		startPosition = this.transform.localPosition;
	}
	public void LateUpdate()
	{
		transform.localPosition = startPosition;
	}
}

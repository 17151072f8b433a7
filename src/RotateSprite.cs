/*
 * Spins the object each fixed step, with rotation given in degrees per second around each axis.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour {

    public Vector3 rotation = Vector3.right;
	
	void Start () {
	
	}
	
	void FixedUpdate () {
        transform.Rotate(rotation * Time.deltaTime);
	}
}

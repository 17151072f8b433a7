/*
 * Each physics step, floats the object upward and spins it about its y axis, at rates scaled by
 * frame time.
 */
using UnityEngine;

public class PowerUpIcon : MonoBehaviour {
	public float iconVertSpeed;
	public float iconRotSpeed;
	
	void FixedUpdate() {
		Vector3 pos = transform.position;
		pos.y += iconVertSpeed * Time.deltaTime;
		transform.position = pos;
		
		Vector3 rot = transform.localRotation.eulerAngles;
		rot.y += iconRotSpeed * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(rot);
	}
}

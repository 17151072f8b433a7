/*
 * Loops an object along its forward axis. Each fixed step moves it by speed units until it is
 * within res of endPos; it then jumps back to its start, pauses waitTime seconds in a coroutine
 * and starts again. Movement never steers toward endPos, so endPos must lie on the forward path.
 */
using UnityEngine;
using System.Collections;

public class ninjaGuiRush : MonoBehaviour {
	
	Vector3 startPos;
	public Vector3 endPos;
	public float res = 0.5f;
	public float speed = 0.5f;
	public short waitTime = 1;
	
	bool inMotion = true;
	// Use this for initialization
	void Start () {
		startPos = transform.position;
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(inMotion) {
			if(Vector3.Distance(transform.position, endPos) < res) {
				transform.position = startPos;
				inMotion = false;
				StartCoroutine(resetNinja());
			} else {
				// The step is per FixedUpdate and not scaled by time, e.g. speed 0.5 moves 0.5
				// units each physics step.
				transform.position += transform.forward * speed;
			}
		}
	
	}
	IEnumerator resetNinja()
	{
		yield return new WaitForSeconds(waitTime);
		inMotion = true;
	}
}

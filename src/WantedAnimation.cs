/*
 * At start, launches one coroutine per shuriken object. Each coroutine waits its matching entry in
 * delays, then pushes that object's rigidbody along its own forward axis with shurikenForce.
 * Objects past the end of delays are thrown at once: with three objects and delays {0.5}, the
 * second and third have no wait.
 */
using UnityEngine;
using System.Collections;

public class WantedAnimation : MonoBehaviour {

	public GameObject[] shurikenPrefabs;
	public float[] delays;
	public float shurikenForce;

	// Use this for initialization
	void Start () {
		for(int i =0; i < shurikenPrefabs.Length; i++) {
			Debug.Log("toss shuriken");
			if(delays.Length > i) {
				StartCoroutine(Toss (delays[i], shurikenPrefabs[i]));
			} else {
				StartCoroutine(Toss (0, shurikenPrefabs[i]));				
			}
		}
	}

	IEnumerator Toss (float delay, GameObject shurikenPrefab) {
		yield return new WaitForSeconds(delay);
		Debug.Log ("throwing shuriken, time: " + Time.time);
		shurikenPrefab.rigidbody.AddForce(shurikenPrefab.transform.forward * shurikenForce);
	}
}

/*
 * A thrown projectile that spins its mesh by spinRate degrees each physics step and is destroyed
 * on any collision, leaving a hit effect that lasts HIT_TIMEOUT seconds. When a first-generation
 * shot hits something tagged NinjaCollider, it first spawns two clones from clonePrefab, pushed
 * sideways at -90 and +90 degrees of yaw. The clones are marked non-initial, so they cannot split
 * again. Their collider is switched off for DISABLE_COLLIDER_INTIAL_TIMEOUT seconds after
 * spawning.
 */
using UnityEngine;
using System.Collections;

public class FireShot : MonoBehaviour {
	private const float HIT_TIMEOUT = 1;
	private const float NEW_FIRESHOTS_SPEED = 1200;
	private const float DISABLE_COLLIDER_INTIAL_TIMEOUT = 0.3f;
	
	public float aliveTimeSec;
	public GameObject particleTrail;
	public GameObject trailRenderer;
	public GameObject hitEffectPrefab;
	public Transform shurikenMesh;
	public float spinRate;
	public GameObject clonePrefab;
	public bool isInitialShot = true;
	
	// Use this for initialization
	void Start () {
		// The flag is checked in Start rather than Awake because Instantiate runs Awake before the
		// spawning shot sets isInitialShot to false.
		if(!isInitialShot) {
			StartCoroutine(DisableCollider());
			Debug.LogError("DISABLING COLLIDER");
		}
	}
	
	IEnumerator DisableCollider() {
		gameObject.collider.enabled = false;
		yield return new WaitForSeconds(DISABLE_COLLIDER_INTIAL_TIMEOUT);
		gameObject.collider.enabled = true;
	} 
	
	void Awake () {
		// A value of -1 keeps the shot alive until it hits something; any other value schedules
		// destruction after that many seconds.
		if(aliveTimeSec != -1){
			Destroy(gameObject, aliveTimeSec);
		}
	}
	
	void FixedUpdate () {
		shurikenMesh.transform.Rotate(0,0, spinRate, Space.Self);
	}
	
	protected virtual void OnCollisionEnter(Collision collision)
	{
		if(collision.collider.CompareTag("NinjaCollider") && isInitialShot) {	
			Debug.LogError("NINJA HTI");
			
			GameObject clone = (GameObject) Instantiate(clonePrefab, transform.position,
			                              Quaternion.Euler(0f, -90, 0f));
			clone.rigidbody.AddForce(clone.transform.forward * NEW_FIRESHOTS_SPEED);
			clone.GetComponent<FireShot>().isInitialShot = false;
			
			GameObject clone2 = (GameObject) Instantiate(clonePrefab, transform.position,
			                                             Quaternion.Euler(0f, 90, 0f));
			clone2.rigidbody.AddForce(clone2.transform.forward * NEW_FIRESHOTS_SPEED);
			clone2.GetComponent<FireShot>().isInitialShot = false;
			// Clearing the flag on the original stops a second collision in the same frame from
			// splitting it again, since Destroy only takes effect at the end of the frame.
			isInitialShot = false;
		}
		
		GameObject hitEffect = (GameObject) Instantiate(hitEffectPrefab, transform.position, Quaternion.identity);
		Destroy(hitEffect, HIT_TIMEOUT);
		trailRenderer.GetComponent<TrailRenderer>().enabled = false;
		Destroy(gameObject);
	}
}

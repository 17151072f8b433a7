/*
 * Drives an automatic gun that fires a round, slides and rotates toward a recoil pose, then eases
 * back to its rest pose and fires again, repeating for as long as firing is true. Start records
 * the rest pose, looks for a child named firePos to use as the muzzle point and begins the cycle
 * through Fire. Each phase measures elapsed time from its own timestamp. A phase ends when the
 * position comes within res of its target.
 */
using UnityEngine;

public class Gun : MonoBehaviour {
	public float recoilAngleRate = 1; 
	public float fireDelay = 0.2f;
	private Vector3 resetPos;
	public Vector3 recoilPos;
	public Vector3 recoilAngles;
	public float recoilRate = 1;
	public float resetRate = 0.5f;
	public float res = 0.5f;
	public float bulletForce;
	public GameObject bulletPrefab;
	
	public bool firing;
	private Vector3 resetAngles=  new Vector3(0,0,0);
	private float recoilDistance;
	private bool recoiling = false;
	
	private float timeOfFire;
	private float timeOfRecoil;
	private float timeOfReset;
	
	private Vector3 bulletPos = Vector3.zero;

	// Use this for initialization
	void Start () {
		resetPos = transform.position;
		resetAngles = transform.eulerAngles;
		// Travel is normalised by this distance: with recoilRate 1 and a 2-unit distance, the lerp
		// reaches the recoil pose after 2 seconds.
		recoilDistance = Vector3.Distance(resetPos, recoilPos);

		foreach(Transform t in transform) {
			if(t.name.Equals("firePos")) {
				// The muzzle point is stored once, in world space, so bullets keep spawning there
				// while the gun moves during recoil.
				bulletPos = t.position;
				break;
			}
		}
		
		// A zero value means no firePos child was found, or that it sits exactly at the origin;
		// the muzzle then falls back to 3 units along z from the rest position.
		if(bulletPos == Vector3.zero) {
			Debug.LogError("couldnt find bullet pos!");
			bulletPos = resetPos + new Vector3(0,0,3);
		}
		
		Fire();
	}
	
	void FixedUpdate () {
		if(firing) {
			if(recoiling){
				
				float distCovered = (Time.time - timeOfRecoil) * recoilRate;
				
				float fracJourney = distCovered / recoilDistance;
				
				transform.position = Vector3.Lerp (resetPos, recoilPos, fracJourney);	
				
				
				float angleCovered = (Time.time - timeOfRecoil) * recoilAngleRate;
				
				float fracAngle = angleCovered / Vector3.Distance(resetAngles, recoilAngles);
				
				transform.eulerAngles = Vector3.Slerp (resetAngles, recoilAngles, fracAngle);	

				// Lerp clamps its fraction at 1, so the position settles exactly on recoilPos and
				// this test passes once res is positive.
				if(Vector3.Distance(transform.position, recoilPos) < res){
					recoiling = false;
					timeOfReset = Time.time;
				}
			}
			
			else{
				float distCovered = (Time.time - timeOfReset) * resetRate;
				
				float fracJourney = distCovered / recoilDistance;
				
				transform.position = Vector3.Lerp (recoilPos, resetPos, fracJourney);	

				float angleCovered = (Time.time - timeOfReset) * recoilAngleRate;
				
				float fracAngle = angleCovered / Vector3.Distance(recoilAngles, resetAngles);
				
				transform.eulerAngles = Vector3.Slerp (recoilAngles, resetAngles, fracAngle);	

				if(Vector3.Distance(transform.position, resetPos) < res){
					recoiling = true;
					timeOfRecoil = Time.time;
					FireRound(fireDelay);
				}
			}
		}
		
	}
	
	public void Fire() {
		recoiling = true;
		firing = true; 
		timeOfFire = Time.time;
		timeOfRecoil = timeOfFire;
		FireRound(0);
	}
	
	private void FireRound(float delay = 0) {
		GameObject round = (GameObject) Instantiate(bulletPrefab, bulletPos, bulletPrefab.transform.rotation);
		// The force acts along world z only, whatever the round's rotation.
		round.rigidbody.AddForce(0,0,bulletForce);
	}
}

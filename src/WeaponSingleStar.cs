/*
 * The default shuriken weapon, with 5 rounds, a 1-second shot duration and a 2-second reload. Fire
 * checks AllowFire itself, then throws one star aimed at the target. CreateShots throws up to
 * three stars 0.1 seconds apart, each gated by AllowFire.
 */
using UnityEngine;
using System.Collections;

public class WeaponSingleStar : Weapon {
	private const float TIME_BETWEEN_SHOTS = 0.1f;
	private const int NUMBER_OF_SHOTS_IN_BURST = 3;
	
	public float shurikenForce = Constants.SHURIKEN_INITIAL_FORCE;

	protected override float maxNumRounds
	{
		get
		{
			return 5;
		}
	}
	protected override float fireDuration
	{
		get
		{
			return 1f;
		}
	}
	protected override float reloadTime
	{
		get
		{
			return 2f;
		}
	}
	
	public override float minDelay
	{
		get
		{
			return 0.2f;
		}
	}
	
	public override string weaponName
	{
		get
		{
			return "Shuriken";
		}
	}
	
	public override int ID
	{
		get{
			return Constants.WEAPON_ID_SHURIKEN;
		}
	}
	
	public override void Fire(Vector3 position , Vector3 targetPosition){
		Vector3 throwPosStart = position;
		// The spawn point moves along world z by SHURIKEN_Z_OFFSET before the star is aimed, so
		// the aim is taken from the shifted point.
		throwPosStart.z += Constants.SHURIKEN_Z_OFFSET;

		if(AllowFire()){
			GameObject ninjaStar = (GameObject) Instantiate(prefab, throwPosStart, prefab.transform.rotation);
			
			ninjaStar.transform.LookAt(targetPosition);
			Debug.DrawRay(throwPosStart, targetPosition - throwPosStart, Color.red, 3);
			ninjaStar.rigidbody.AddForce(ninjaStar.transform.forward * shurikenForce);
			// ProcessFire counts the shot against the 5-round magazine and returns it one second
			// later if firing is still allowed.
			StartCoroutine(ProcessFire());
		}
	}
	
	IEnumerator CreateShots(Vector3 throwPosStart, Vector3 targetPosition){
		
		for(int i = 0; i < NUMBER_OF_SHOTS_IN_BURST; ++i) {
			if(AllowFire()){
				GameObject ninjaStar = (GameObject) Instantiate(prefab, throwPosStart, prefab.transform.rotation);
			
				ninjaStar.transform.LookAt(targetPosition);
				Debug.DrawRay(throwPosStart, targetPosition - throwPosStart, Color.red, 3);
				ninjaStar.rigidbody.AddForce(ninjaStar.transform.forward * shurikenForce);
				StartCoroutine(ProcessFire());
				// The wait sits inside the check, so a refused shot adds no delay and the next
				// attempt follows at once.
				yield return new WaitForSeconds(TIME_BETWEEN_SHOTS);
			}
		}
		
	}
	
}

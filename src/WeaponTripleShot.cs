/*
 * Throws three stars per Fire, each aimed at the target and then yawed by -1, 0 and +1 degrees. It
 * has 3 rounds, a 2-second shot duration and a 2-second reload.
 */
using UnityEngine;

public class WeaponTripleShot : Weapon {
	public const float ANGLE_BETWEEN_SHOTS = 1f;
	
	public float shurikenForce = Constants.SHURIKEN_INITIAL_FORCE;

	protected override float maxNumRounds
	{
		get
		{
			return 3;
		}
	}
	protected override float fireDuration
	{
		get
		{
			return 2f;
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
			return "Triple Shot";
		}
	}
	
	public override int ID
	{
		get{
			return Constants.WEAPON_ID_TRIPLE_SHOT;
		}
	}
	
	public override void Fire(Vector3 position , Vector3 targetPosition){
		Vector3 throwPosStart = position;
		throwPosStart.z += Constants.SHURIKEN_Z_OFFSET;
		
		// These literal offsets set the spread; each star is rotated about its own y axis after
		// LookAt.
		float[] angles = {-1, 0, 1};
		foreach(float angle in angles){
			GameObject ninjaStar = (GameObject) Instantiate(prefab, throwPosStart, prefab.transform.rotation);
	
			ninjaStar.transform.LookAt(targetPosition);
			ninjaStar.transform.Rotate(0, angle, 0);
			ninjaStar.rigidbody.AddForce(ninjaStar.transform.forward * shurikenForce);
		}
		
		// A single ProcessFire covers the whole volley, so three stars count as one round toward
		// the reload.
		StartCoroutine(ProcessFire());
	}
}

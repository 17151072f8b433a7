/*
 * An exploding-shuriken weapon with 3 rounds, a 2-second shot duration and a 2-second reload. It
 * throws one star from the given position, offset along z, and aims it at the target with
 * shurikenForce.
 */
using UnityEngine;

public class WeaponFireShot : Weapon {
	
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
			return "Exploding Shuriken";
		}
	}
	
	public override int ID {
		get{
			return Constants.WEAPON_ID_EXPLODING_SHURIKEN;
		}
	}

	
	public override void Fire(Vector3 position , Vector3 targetPosition){
		Vector3 throwPosStart = position;
		throwPosStart.z += Constants.SHURIKEN_Z_OFFSET;
		
		GameObject ninjaStar = (GameObject) Instantiate(prefab, throwPosStart, prefab.transform.rotation);
		
		ninjaStar.transform.LookAt(targetPosition);
		// Draws the throw line in the Scene view for 3 seconds.
		Debug.DrawRay(throwPosStart, targetPosition - throwPosStart, Color.red, 3);
		ninjaStar.rigidbody.AddForce(ninjaStar.transform.forward * shurikenForce);
		// Counts this shot toward the reload bar and returns it after fireDuration if firing is
		// still allowed.
		StartCoroutine(ProcessFire());
	}
}

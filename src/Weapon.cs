/*
 * Base class for weapons that count shots in flight against a magazine size. Each ProcessFire
 * counts a shot and advances the shared reload bar by 1/maxNumRounds. After fireDuration it hands
 * the shot back if firing is still allowed. Once the count exceeds maxNumRounds, AllowFire starts
 * Reload, which blocks firing for reloadTime, then clears the count and the bar.
 */
using UnityEngine;
using System.Collections;

public abstract class Weapon : MonoBehaviour {
	
	public Texture2D storeTexture;
	public Texture2D guiSelectTexture;
	public GameObject prefab;
	
	public abstract int ID
	{
		get;
	}

	protected bool reloading = false;
	protected WeaponManager weaponManager;

	public abstract string weaponName
	{
		get;
	}

	protected abstract float maxNumRounds
	{
		get;
	}
	protected abstract float fireDuration
	{
		get;
	}
	protected abstract float reloadTime
	{
		get;
	}
	protected float fireStartTime = 0;
	private int numFired = 0;
	float roundsLive = 0;
	
	float progressInc;
	
	public int inventory
	{
		get;
		set;
	}
	
	protected MyPlayer playerInstance;

	
	public void AddInventory(int rounds) {
		inventory += rounds;
	}
	
	// Use this for initialization
	void Start () {
		weaponManager = WeaponManager.Instance;
		// Example: with 5 rounds, each shot moves the reload bar by 0.2.
		progressInc = 1.0f / maxNumRounds;
	}
	
	
	IEnumerator Reload() {
		reloading = true;
		weaponManager.ShowReloadFull();
		GA.API.Design.NewEvent("player.reload");
		
		yield return new WaitForSeconds(reloadTime);
		
		weaponManager.ResetReload();
		numFired = 0;
		reloading = false;
	}
	
	public abstract float minDelay
	{
		get;
	}

	public abstract void  Fire(Vector3 position , Vector3 targetPosition);
	
	
	
	public IEnumerator ProcessFire() {
		numFired ++;
		
		weaponManager.UpdateReloadDisplay(progressInc);
		yield return new WaitForSeconds(fireDuration);
		
		if(AllowFire()) {
			weaponManager.UpdateReloadDisplay(-progressInc);
			numFired --;
		}
	}
	
	public bool AllowFire() {
		if(reloading) {
			return false;
		}
		
		// The test is strictly greater, so with maxNumRounds 3 the reload starts only when a
		// fourth shot is still counted.
		if(numFired > maxNumRounds) {
			StartCoroutine(Reload());
			return false;
		}
		
		return true;
	}
}

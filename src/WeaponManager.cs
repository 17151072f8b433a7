/*
 * A lazily created singleton that owns the weapons and the reload indicator. Awake instantiates
 * three weapon prefabs from Resources, loads the triple-shot and exploding-shuriken inventories
 * from PlayerPrefs, and registers each weapon by ID with the single star active. It then finds the
 * reload text, bar and particle system under the GUIReload-tagged object. Firing is passed to the
 * active weapon. AllowFire also honours a lock that SetMinDelayWeaponLock holds for the active
 * weapon's minDelay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponManager : MonoBehaviour {
	private static WeaponManager mInstance = null;
	
	public static WeaponManager Instance
	{
		get {
			if (mInstance == null)
			{
				// AddComponent runs Awake immediately, so the weapons and reload GUI are built
				// before Instance returns.
				mInstance = new GameObject("WeaponManager").AddComponent<WeaponManager>();
			}
			return mInstance;
		}
	}

	public const float RELOAD_BAR_MAX = 1f;
	
	Weapon activeWeapon;
	Dictionary<int, Weapon> weapons = new Dictionary<int, Weapon>();
	
	private GameObject reloadText;
	private TweenCallback reloadTween;

	
	private UISlider reloadBar;
	private ParticleSystem reloadPS;
	private AudioSource audioReload;
	
	private bool minDelayWeaponLock = false;
	
	
	void Awake()
	{
		GameObject ninjaStars = (GameObject) Instantiate(Resources.Load<GameObject>("Prefab_WeaponShuriken"));
		Weapon singleStar = ninjaStars.GetComponent<WeaponSingleStar>();
		singleStar.inventory = Constants.WEAPON_INF_AMMO;
		
		GameObject tripleShot = (GameObject) Instantiate(Resources.Load<GameObject>("Prefab_WeaponTripleShot"));
		WeaponTripleShot triple = tripleShot.GetComponent<WeaponTripleShot>();
		// GetInt returns 0 for a missing key, so a player with no saved inventory starts with no
		// triple shots.
		triple.inventory = PlayerPrefs.GetInt("playprefTripShotInv");
		
		GameObject expShuriken = (GameObject) Instantiate(Resources.Load<GameObject>("Prefab_WeaponFireShot"));
		WeaponFireShot fire = expShuriken.GetComponent<WeaponFireShot>();
		fire.inventory = PlayerPrefs.GetInt("playprefExpShurikenInv");

		// Dictionary.Add throws if two weapons report the same ID.
		weapons.Add(singleStar.ID, singleStar);
		weapons.Add(triple.ID, triple);
		weapons.Add(fire.ID, fire);
		
		activeWeapon = singleStar;
		
		//Get the reload GUIs.
		GameObject reloadIndicator = GameObject.FindGameObjectWithTag("GUIReload");
		foreach(Transform child in reloadIndicator.transform){
			
			if(child.name.Equals("Reload Text")) {
				reloadText = child.gameObject;
				reloadTween = reloadText.GetComponent<TweenCallback>();
			}
			else if(child.name.Equals("Reload Bar")) {
				reloadBar = child.GetComponent<UISlider>();
				
				foreach(Transform psChild in child){
					if(psChild.name.Equals("ReloadPS")) {
						reloadPS = psChild.particleSystem;
						reloadPS.Stop();
					
						audioReload = psChild.gameObject.audio;
						AudioManager mixer = GameObject.FindObjectOfType<AudioManager>();
						
						mixer.RegisterSound(audioReload, AudioManager.AUDIO_TYPE.SFX, true);
					}
				}
			}
		}
	}
	
	public void SwitchWeapon(int id) {
		// The indexer throws for an unknown id, so the null check below only catches a stored
		// null.
		Weapon weapon = weapons[id];
		if(weapon != null){
			activeWeapon = weapon;
			ResetReload();
		}
	}
	
	public Weapon GetActiveWeapon() {
		return activeWeapon;
	}
	
	public Weapon GetWeapon(int id) {
		return weapons[id];
	}
	
	public void Fire(Vector3 position , Vector3 targetPosition) {
		activeWeapon.Fire(position, targetPosition);
	}
	
	public bool AllowFire() {
		if(minDelayWeaponLock) {
			return false;
		}

		return activeWeapon.AllowFire();
	}
	
	public void ShowReloadFull() {
		reloadText.SetActive(true);
		// Unity's bool conversion is false when the text had no TweenCallback component.
		if(reloadTween){
			reloadTween.startTween();
		}
		
		reloadBar.sliderValue = RELOAD_BAR_MAX;
		
		reloadPS.Play();
		if(audioReload != null) {
			audioReload.Play();
		}
	}
	
	public void ResetReload() {
		reloadText.SetActive(false);
		reloadBar.sliderValue = 0;
	}
	
	public void UpdateReloadDisplay(float reloadDelta) {
		reloadBar.sliderValue += reloadDelta;
	}
	
	public IEnumerator SetMinDelayWeaponLock() {
		minDelayWeaponLock = true;
		// minDelay is read when the lock starts, so switching weapons during the lock does not
		// change its length.
		yield return new WaitForSeconds(activeWeapon.minDelay);
		minDelayWeaponLock = false;
	}
}

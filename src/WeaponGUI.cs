/*
 * A weapon button that passes its weaponID to the shared weapon-select controller on click, which
 * either opens the selection menu or picks that weapon.
 */
using UnityEngine;

public class WeaponGUI : MonoBehaviour {

	public int weaponID;

	private WeaponSelectGUIController guiController;

	// Use this for initialization
	void Start () {
		this.guiController = WeaponSelectGUIController.Instance;
	}
	
	void OnClick () {
		Debug.LogError("Weapon Selected : " + weaponID);
		guiController.SelectWeapon(weaponID);
	}
}

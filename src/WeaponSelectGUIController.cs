/*
 * Runs a pop-out weapon picker. The first click on any weapon button shows every tagged button
 * with its default weapon's sprite. The next click switches to the clicked weapon, copies its
 * sprite onto the active-weapon button and hides the rest. Buttons are collected once in Start
 * from children of AnchorBottomLeft tagged GUI_WeaponSelect, keyed by object name, with each
 * button's own weaponID kept as its default. isWeaponSelectActive alternates between the two
 * meanings of a click.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponSelectGUIController : MonoBehaviour {

	/// <summary>
	/// Name of the button that stays visible and shows the current weapon; it must be one of the
	/// tagged children, or the map lookup in SelectWeapon throws KeyNotFoundException.
	/// </summary>
	private const string ACTIVE_WEAPON_GUI = "WeaponSelect_A";

	bool isWeaponSelectActive;
	private Dictionary <string, GameObject> weaponGUIMap = new Dictionary<string, GameObject>();
	private Dictionary <string, int> defaultWeaponGUIWeapons = new Dictionary<string, int>();

	private WeaponManager weaponManager;

	private static WeaponSelectGUIController mInstance;

	/// <summary>
	/// Returns the cached instance or creates a new GameObject carrying this component; only this
	/// getter ever sets mInstance.
	/// </summary>
	public static WeaponSelectGUIController Instance {
		get {
			if(mInstance == null) {
				mInstance = new GameObject ("WeaponSelectGUIController").AddComponent<WeaponSelectGUIController>();
			}
			
			return mInstance;
		}
	}

	// Use this for initialization
	void Start () {
		weaponManager = WeaponManager.Instance;

		this.isWeaponSelectActive = false;
		//find all the game objects that are of the weapon gui
		GameObject anchor = GameObject.Find("AnchorBottomLeft");
		foreach (Transform child in anchor.transform) {
			if(child.CompareTag ("GUI_WeaponSelect")) {
				WeaponGUI weaponGUI = child.gameObject.GetComponent<WeaponGUI>();
				// Dictionary.Add throws on a repeated key, so each tagged child needs a unique
				// name.
				weaponGUIMap.Add (child.gameObject.name, child.gameObject);
				defaultWeaponGUIWeapons.Add(child.gameObject.name, weaponGUI.weaponID);
			}
		}
		Debug.LogError("ADDING WEAPONS");
	}

	public void SelectWeapon(int id) {
		// While the menu is closed, the clicked id is ignored and the click only opens the menu.
		if(isWeaponSelectActive) {
			this.weaponManager.SwitchWeapon(id);

			//update the active weapon gui with the selected texture
			GameObject activeWeaponGO = weaponGUIMap[ACTIVE_WEAPON_GUI];
			UISprite sprite = activeWeaponGO.GetComponentInChildren<UISprite>();
			sprite.spriteName = this.weaponManager.GetActiveWeapon().guiSelectTexture.name;
			sprite.MarkAsChanged();
			Debug.LogError("Setting active menu sprite : " + sprite.spriteName);
			HideMenu();
		} else {
			ShowMenu();
		}
	}

	private void HideMenu() {
		foreach(var item in weaponGUIMap) {
			// The active-weapon button is left visible, so the current choice still shows after
			// the menu closes.
			if(!item.Key.Equals(ACTIVE_WEAPON_GUI)) {
				GameObject go = item.Value;
				if(go != null) {
					go.SetActive(false);
				}
			}
		}

		isWeaponSelectActive = false;
	}

	private void ShowMenu() {
		Debug.LogError("Showing Menu");
		foreach(var item in weaponGUIMap) {
			Debug.LogError("Shwoing item : " + item.Key);
			GameObject go = item.Value;
			if(go != null) {
				go.SetActive(true);
				//update the sprite with the default weapon's texture
				UISprite sprite = go.GetComponentInChildren<UISprite>();
				
				//find the weapon id
				int weaponID = defaultWeaponGUIWeapons[item.Key];
				Debug.LogError("getting weapon for id: " + weaponID);

				// Resetting each sprite to its default weapon undoes the sprite copied onto the
				// active button at the last selection while the menu is open.
				sprite.spriteName = weaponManager.GetWeapon (weaponID).guiSelectTexture.name;
				sprite.MarkAsChanged();
			}
		}
		isWeaponSelectActive = true;
	}
}

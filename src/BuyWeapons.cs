/*
 * A menu shuriken whose click only runs the base class spin.
 */
using UnityEngine;

public class BuyWeapons : ShurikenMenu {
	
	protected override void OnMouseDown(){
		
		base.OnMouseDown();
	}
	
	
}

/*
 * A menu shuriken whose click only performs the base class spin.
 */
using UnityEngine;

public class LoadLeaderboard: ShurikenMenu{
	
	protected override void OnMouseDown(){

		
		base.OnMouseDown();
	}
}

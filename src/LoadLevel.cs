/*
 * A menu shuriken that caches all Door-tagged swinging doors at startup. On a click it spins,
 * opens the doors, then loads the first level scene at the starting level.
 */
using UnityEngine;
using System.Collections;

public class LoadLevel : ShurikenMenu {
	private SwingingDoor[] doors;
	
	void Start() {
		base.Start();
		GameObject[] doorObjs = GameObject.FindGameObjectsWithTag("Door");
		int size = doorObjs.Length;
		doors = new SwingingDoor[size];
		for(int i = 0; i < size; i++) {
			doors[i] = doorObjs[i].GetComponent<SwingingDoor>();
		}
	}
	
	protected override void OnMouseDown(){
		base.OnMouseDown();

		StartCoroutine(OpenDoors());
		// Both coroutines start together, so both delays count from the click: the doors open at 1
		// second and the scene loads at 2 seconds.
		StartCoroutine(StartGame());
	}
	
	IEnumerator OpenDoors() {
		yield return new WaitForSeconds(1);
		foreach(SwingingDoor door in doors) {
			door.enter = true;
		}
	}
	
	IEnumerator StartGame() {
		yield return new WaitForSeconds(2);
		LevelDefinitions.currentLevel = LevelDefinitions.STARTING_LEVEL;
		Application.LoadLevel("Level_1_Scene");
	}
}

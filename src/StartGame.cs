/*
 * Starts the game through the scene's LevelController when clicked; the lookup happens once in
 * Start.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {

	LevelController lc;

	// Use this for initialization
	void Start () {
		lc = FindObjectOfType<LevelController>();
	}
	
	void OnClick () {
		lc.StartGame();
	}
}

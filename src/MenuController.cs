using UnityEngine;

/// <summary>
/// Collects the View on each object tagged Menu_View.
/// </summary>
public class MenuController : MonoBehaviour {
	
	View[] views;
	
	// Use this for initialization
	void Start () {
		GameObject[] viewObjects = GameObject.FindGameObjectsWithTag("Menu_View");
		views = new View[viewObjects.Length];
		for(int i = 0; i < viewObjects.Length; i++) {
			views[i] = viewObjects[i].GetComponent<View>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
}

using UnityEngine;

public class Room : MonoBehaviour {

	// Use this for initialization
	private void Start () {
	
	}

	/// <summary>
	/// These methods have empty bodies.
	/// </summary>
	public void preWarmRoom() {
	}

	public void resetRoom() {
	}

	// Update is called once per frame
	private void Update () {
	
	}
}

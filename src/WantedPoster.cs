using UnityEngine;

public class WantedPoster : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider obj)
	{
		// Sticks any shuriken that enters the poster trigger.
		if(obj.gameObject.CompareTag ("Shuriken")) {
			Shuriken s = obj.gameObject.GetComponent<Shuriken> ();
			s.Stick(obj.gameObject);
		}
	}
}

using UnityEngine;

/// <summary>
/// Menu button with a continuous spin and no click action.
/// </summary>
public class BuyShields : MonoBehaviour {
	
	void OnGUI () {
		// Runs on every OnGUI pass, so a new looping tween is added each time.
		iTween.RotateBy(gameObject, iTween.Hash("z",.25, "loopType", "loop", "easeType", "linear"));
	}
	
	void OnMouseDown(){
		
	}
	
}

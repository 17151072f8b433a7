using UnityEngine;

/// <summary>
/// Menu button with a continuous spin and no click action.
/// </summary>
public class BuyShields : MonoBehaviour {
	
	void Start () {
		// One looping tween keeps the button spinning.
		iTween.RotateBy(gameObject, iTween.Hash("z",.25, "loopType", "loop", "easeType", "linear"));
	}
	
	void OnMouseDown(){
		
	}
	
}

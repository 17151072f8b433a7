/*
 * Base for clickable menu shurikens. A mouse click or any trigger entry starts a linear z spin by
 * initialRotateFactor over accelerationTime. iTween's oncomplete message then chains a second spin
 * by rotateFactor over finalRotateTime. Subclasses override OnMouseDown and call the base to keep
 * the spin.
 */
using UnityEngine;

public class ShurikenMenu : MonoBehaviour {
	
	public float scaleFactor;
	public float rotateFactor;
	public float initialRotateFactor;
	public float accelerationTime;
	public float finalRotateTime;
	
	// Use this for initialization
	protected void Start () {
	}
	
	protected virtual void OnMouseDown(){
		setRotate();
	}
	
	
	
	protected void OnTriggerEnter(Collider obj) {
		OnMouseDown();
	}
	protected void setRotate(){
	 iTween.RotateBy(gameObject, iTween.Hash("z", initialRotateFactor, 
		                                         "loopType", iTween.LoopType.none, 
		                                         "easeType", iTween.EaseType.linear,
												"oncomplete", "setFinalRotate",
												"time", accelerationTime));
	}
	
	/// <summary>
	/// Reached by name through the oncomplete message, so renaming this method silently breaks the
	/// chained spin.
	/// </summary>
	protected void setFinalRotate(){
		iTween.RotateBy(gameObject, iTween.Hash("z", rotateFactor,
												"loopType", iTween.LoopType.none,
												"easeType", iTween.EaseType.linear,
												"time", finalRotateTime));
	}
	
}

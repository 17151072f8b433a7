/*
 * Plays a grow-then-shrink scale pulse on a UI widget: startTween scales from initScale to
 * finalScale, and each tween-finished callback sets up the next step. NotifyFinished plays the
 * same tween backward and redirects its callback to NotifyFinishedReverse, which logs an error if
 * the scale did not return to initScale.
 */
using UnityEngine;

public class TweenCallback : MonoBehaviour {

	const float INIT_SCALE = 30;
	const float FINAL_SCALE = 80;
	public const float TWEEN_DURATION = 0.25f;

	public Vector3 initScale = new Vector3(INIT_SCALE, INIT_SCALE, 1);
	public Vector3 finalScale = new Vector3(FINAL_SCALE, FINAL_SCALE, 1);

	UIWidget widget;

	public void NotifyFinished (UITweener tween) {
		// Play(false) runs the tween in reverse, from finalScale back to initScale.
		tween.Play(false);
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "NotifyFinishedReverse";
		widget.MarkAsChanged();
	}

	public void NotifyFinishedReverse (UITweener tween) {
		if(gameObject.transform.localScale != initScale) {
			Debug.LogError("TWEEN ERROR HAS OCCURED!!");
		}
		widget.MarkAsChanged();
	}

	// Use this for initialization
	void Start () {
		widget = gameObject.GetComponent<UIWidget> ();
	}

	public void startTween () {
		// Setting the start scale first makes each pulse begin at 30 by 30, even if an earlier
		// pulse was cut short.
		this.gameObject.transform.localScale = initScale;

		TweenScale tween = TweenScale.Begin(this.gameObject, TWEEN_DURATION, finalScale);
		tween.updateTable = true;
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "NotifyFinished";
		tween.style = UITweener.Style.Once;
		
		// The widget is fetched here as well in case startTween runs before Start.
		if(widget != null) {
			widget.MarkAsChanged();
		} else {
			widget = gameObject.GetComponent<UIWidget> ();
			widget.MarkAsChanged();				
		}
	}
}

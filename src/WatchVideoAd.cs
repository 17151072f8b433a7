/*
 * Shows a video ad from the MyAdService object's AdService when clicked, logging an analytics
 * event first. Clicks do nothing if the service was not found, or if an ad is already visible, so
 * a click during an ad requests no second one.
 */
using UnityEngine;

public class WatchVideoAd : MonoBehaviour {

	AdService adService;

	// Use this for initialization
	void Start () {
		GameObject adGO = GameObject.Find ("MyAdService");
		if(adGO != null) {
			adService = adGO.GetComponent<AdService>();
			if(adService == null) {
				Debug.LogError("Error getting adService, no IAdService type on MyAdService GO");
			}
		} else {
			Debug.LogError("Could not find ad service: MyAdService");
		}
	
	}
	
	protected void OnClick() {

		if(adService != null && !adService.IsAdVisible()) {
			GA.API.Design.NewEvent("game.watchvideo");
			adService.ShowVideo();
		}
	}
}

/*
 * Forwards ad requests to one active provider, created in Awake, and relays enable and disable
 * events to every registered provider. When a video is fully watched, it grants an item through a
 * store component found by name in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdService : MonoBehaviour {

	IAdService activeService;
	StoreService store;
	List<IAdService> adServices = new List<IAdService>(); 
	
	void Awake (){
		// Awake runs before OnEnable, so the provider is already listed when the first enable
		// event is relayed.
		activeService = new ChartboostAdService(this);
		adServices.Add(activeService);
	}
	
	void Start (){
		GameObject go = GameObject.Find("MyStoreService");
		if(go!=null){
			store = go.GetComponent<StoreService>();
			if(store==null){
				Debug.LogError("Error getting store service, no StoreService type on MyStoreService GO");
			}
		}else{
			Debug.LogError("Could not find ad service: MyStoreService");
		}
	}
	
	public void ShowInterstitial (){
		activeService.ShowInterstitial();
	}
	
	public bool IsAdVisible (){
		return activeService.IsAdVisible();
	}
	
	public void ShowVideo(){
		activeService.ShowVideo();
	}
	public void WatchedVideo(bool watched){
		// If Start found no store, a watched video grants nothing.
		if(watched && store != null){
    		store.GiveItem("continue.id", 1);
			// Refreshing the open menu lets it reflect the granted item.
			AnimatedGuiElement menu = GuiManager.Instance.GetCurrentMenu();
			if(menu!=null){
				menu.Refresh();
			}
		}
	}
	
	void OnEnable () {
		foreach(IAdService adService in adServices){
			adService.OnEnable();
		}
	}

	void OnDisable () {
		foreach(IAdService adService in adServices){
			adService.OnDisable();
		}
	}
}

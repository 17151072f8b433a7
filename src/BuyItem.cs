/*
 * Purchase button that passes its product id to StoreService on click. Start finds the store and
 * ad services by fixed GameObject names and logs an error for each one that is missing. A click
 * does nothing if the store wasn't found, or while the ad service reports a visible ad.
 */
using UnityEngine;

public class BuyItem : MonoBehaviour {

	public string PID;
    private StoreService store;

    /// <summary>
    /// Optional: when it is missing, purchases are never blocked by an ad.
    /// </summary>
    AdService adService;
	// Use this for initialization
	void Start () {
	    // GameObject.Find returns only active objects, so MyStoreService must be active when Start
	    // runs.
	    GameObject myStoreService = GameObject.Find("MyStoreService");
        if (myStoreService != null)
        {
            store = myStoreService.GetComponent<StoreService>();
            if (store == null)
            {
                Debug.LogError("Error getting store service, no StoreService type on MyStoreService GO");
            }
        }
        else
        {
            Debug.LogError("Could not find ad service: MyStoreService");
        }
        
        // we need to check if the timed add is visible or not
        GameObject myAdService = GameObject.Find("MyAdService");
        if (myAdService != null)
        {
            adService = myAdService.GetComponent<AdService>();
            if (adService == null)
            {
                Debug.LogError("Error getting adService, no IAdService type on MyAdService GO");
            } 
        }
        else
        {
            Debug.LogError("Could not find ad service: MyAdService");
        }
	}
	
	void OnClick() {
        if (store != null)
        {
            if (adService != null && adService.IsAdVisible())
            {
                // no clicking on IAP buttons if the ad is visible
                return;
            }
            store.Buy(PID);
        }
	}
}

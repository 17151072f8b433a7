/*
 * Shows the remaining continues by reading the Soomla balance for CONTINUE_ID.
 */
using UnityEngine;

public class ContinueLabel : MonoBehaviour {

    private int numContinues;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        // Read on every enable, so the count is current each time the label reappears.
        numContinues = Soomla.Store.StoreInventory.GetItemBalance(StoreService.CONTINUE_ID);
        gameObject.GetComponent<UILabel>().text = numContinues + " Remain";
    }
}

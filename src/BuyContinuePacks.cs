/*
 * Button for a continue pack. At Start it writes price into its child named Label_price; on click
 * it records a design event naming numContinue, then navigates like DisplayMenu.
 */
using UnityEngine;

public class BuyContinuePacks : DisplayMenu {

    public string price;
    public int numContinue;

	// Use this for initialization
	void Start () {
	    // Only direct children are searched, matched by exact name.
	    foreach (Transform t in gameObject.transform)
	    {
	        if (t.name.Equals("Label_price"))
	        {
	            UILabel priceLabel = t.GetComponent<UILabel>();
                if (priceLabel != null)
                { 
                    priceLabel.text = price;
                }
	        }
	    }
	}
	
	/// <summary>
	/// The event is sent first, then DisplayMenu's navigation to nextMenu, or back if nextMenu is
	/// unset.
	/// </summary>
	protected new void OnClick()
	{
        GA.API.Design.NewEvent("Buy:Continue:" + numContinue);
        Debug.Log("CER: Buy:Continue:" + numContinue);
	    base.OnClick();
	}
}

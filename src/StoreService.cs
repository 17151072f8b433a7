/*
 * Defines the store catalogue for a single-use Continue good and three packs of it, all bought
 * through the market, plus a component that starts the Soomla store with that catalogue. On the
 * first run on a device, the component grants a starting stock of continues, tracked by a
 * PlayerPrefs flag. Market purchases, item purchases and direct buys each refresh whichever menu
 * GuiManager reports as current. UseContinue spends one continue only when the balance is
 * positive.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class NGRStoreAssets : IStoreAssets
{
	public const string CONTINUE_VG_ID = "continue.id";
	public const string CONTINUE_PACK_5_PID = "continue.5";
	public const string CONTINUE_PACK_10_PID = "continue.10";
	public const string CONTINUE_PACK_25_PID = "continue.25";
	
	public const double CONTINUE_PRICE = 0.20;
	public const double CONTINUE_PACK_5_PRICE = 0.99;
	public const double CONTINUE_PACK_10_PRICE = 1.50;
	public const double CONTINUE_PACK_25_PRICE = 2.99;

	/// <summary>
	/// The single good costs CONTINUE_PRICE through the market; the packs below name CONTINUE_VG_ID
	/// as their good, so buying a pack adds its count to this good's balance.
	/// </summary>
	public static VirtualGood CONTINUE_VG = new SingleUseVG(
		"1 Continue",                       		// name
		"1 Continue.",                              // description
		CONTINUE_VG_ID,                             // item id
		new PurchaseWithMarket(CONTINUE_VG_ID, CONTINUE_PRICE));                     // purchase type
	
	public static VirtualGood CONTINUE_PACK_5_GOOD = new SingleUsePackVG(
		CONTINUE_VG_ID,                        		// must be ID of the good whose pack it is
		5,                                          // the number of goods in pack
		"5 Continues",                      		// name
		"Pack of 5 Continues.",                     // description
		CONTINUE_PACK_5_PID,                             // item id
		new PurchaseWithMarket(CONTINUE_PACK_5_PID, CONTINUE_PACK_5_PRICE));                     // purchase type
	
	public static VirtualGood CONTINUE_PACK_10_GOOD = new SingleUsePackVG(
		CONTINUE_VG_ID,                        		// must be ID of the good whose pack it is
		10,                                          // the number of goods in pack
		"10 Continues",                      		// name
		"Pack of 10 Continues.",                     // description
		CONTINUE_PACK_10_PID,                             // item id
		new PurchaseWithMarket(CONTINUE_PACK_10_PID, CONTINUE_PACK_10_PRICE));                     // purchase type
	
	public static VirtualGood CONTINUE_PACK_25_GOOD = new SingleUsePackVG(
		CONTINUE_VG_ID,                        		// must be ID of the good whose pack it is
		25,                                          // the number of goods in pack
		"25 Continues",                      		// name
		"Pack of 25 Continues.",                     // description
		CONTINUE_PACK_25_PID,                             // item id
		new PurchaseWithMarket(CONTINUE_PACK_25_PID, CONTINUE_PACK_25_PRICE));                     // purchase type
	
	/// <summary>
	/// The category lists only the three pack ids, not the single continue.
	/// </summary>
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(          
		"General", new List<string>(new string[] { CONTINUE_PACK_5_PID, CONTINUE_PACK_10_PID, CONTINUE_PACK_25_PID })               
		);          

	/** IStoreAssets **/

	public int GetVersion() {
		return 3;
	}

	public VirtualCurrency[] GetCurrencies() {
		// No virtual currency or currency pack is defined, so every item here is priced through
		// the market.
		return new VirtualCurrency[]{};
	}
	
	public VirtualGood[] GetGoods() {

		return new VirtualGood[] {CONTINUE_VG, CONTINUE_PACK_5_GOOD, CONTINUE_PACK_10_GOOD, CONTINUE_PACK_25_GOOD};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] {GENERAL_CATEGORY};
	}
}

public class StoreService : MonoBehaviour
{
	public static string CONTINUE_ID = NGRStoreAssets.CONTINUE_VG_ID;

	void Start() {
		// A failed initialization is logged and swallowed, so the first-play grant and the event
		// hookups below still run.
		try {
			SoomlaStore.Initialize(new NGRStoreAssets());
		} catch (System.Exception ex) {
			Debug.LogError("Exception caught during Soomla Store login. " + ex);
		}
	
		int firstPlay = PlayerPrefs.GetInt("playprefFirstPlay", 0);
		// GetInt returns the default 0 when the key is absent, so only a device with no flag gets
		// Constants.STARTING_NUM_CONTINUES; the flag is written before the grant.
		if(firstPlay == 0) {
			Debug.Log("Soomla: This is the first time playing. The player will receive continues.");
			PlayerPrefs.SetInt("playprefFirstPlay",1);
			StoreInventory.GiveItem(CONTINUE_ID, Constants.STARTING_NUM_CONTINUES);
		}
		
		
		// Both market and item purchase events lead to the same current-menu refresh.
		StoreEvents.OnMarketPurchase+=onMarketPurchase;
		StoreEvents.OnItemPurchased+=onItemPurchased;
	}
	
	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		Debug.Log("On market purchase called");
		AnimatedGuiElement anim = GuiManager.Instance.GetCurrentMenu();
		if(anim != null) {
			anim.Refresh();
		}
		
	}
	
	public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
		Debug.Log("On item purchase called");

		AnimatedGuiElement anim = GuiManager.Instance.GetCurrentMenu();
		if(anim != null) {
			anim.Refresh();
		}
	}
	
	/// <summary>
	/// The menu is refreshed right after the purchase is requested; a market purchase finishes
	/// later and refreshes it again through onMarketPurchase.
	/// </summary>
	public void Buy(string PID) {
		StoreInventory.BuyItem(PID);
		
		AnimatedGuiElement anim = GuiManager.Instance.GetCurrentMenu();
		if(anim != null) {
			anim.Refresh();
		}
	}
	
	public void GiveItem(string PID, int num) {
		StoreInventory.GiveItem(PID, num);
	}
	
	public bool UseContinue() {
		// With a zero balance the inventory is left untouched and false tells the caller no
		// continue was spent.
		if(StoreInventory.GetItemBalance(CONTINUE_ID) > 0){
			StoreInventory.TakeItem(CONTINUE_ID, 1);
			return true;
		}
		return false;
	}
}

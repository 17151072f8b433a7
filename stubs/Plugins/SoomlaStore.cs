// Stand-in for the Soomla Store plug-in, a billing service that is not rebuilt: the catalogue comes
// from IStoreAssets, StoreInventory keeps real balances (with the PlayerPrefs), and BuyItem goes to
// a market stand-in that answers unpaid. Only a test's own call (MarketPays) makes it answer paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class PurchaseType {}

	public class PurchaseWithMarket : PurchaseType
	{
		public string ProductId;
		public double Price;

		public PurchaseWithMarket(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchasableVirtualItem
	{
		public string Name, Description, ItemId;
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) {
			Name = name;
			Description = description;
			ItemId = itemId;
			PurchaseType = purchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) {}
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) {}
	}

	public class SingleUsePackVG : VirtualGood
	{
		public string GoodItemId;
		public int GoodAmount;

		public SingleUsePackVG(string goodItemId, int amount, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) {
			GoodItemId = goodItemId;
			GoodAmount = amount;
		}
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public class VirtualCurrency {}
	public class VirtualCurrencyPack {}

	public static class SoomlaStore
	{
		static IStoreAssets assets;
		internal static bool MarketPays;

		public static void Initialize(IStoreAssets storeAssets) { assets = storeAssets; }

		internal static PurchasableVirtualItem Item(string itemId) {
			// Only goods are searched, so a currency or currency pack id is not found; Soomla's
			// own lookup covers every kind of virtual item.
			return assets == null ? null : assets.GetGoods().FirstOrDefault(g => g.ItemId == itemId);
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
	}

	public static class StoreInventory
	{
		static string Key(string itemId) { return "soomla.balance." + itemId; }

		public static int GetItemBalance(string itemId) { return PlayerPrefs.GetInt(Key(itemId), 0); }
		public static void GiveItem(string itemId, int amount) { PlayerPrefs.SetInt(Key(itemId), GetItemBalance(itemId) + amount); }
		public static void TakeItem(string itemId, int amount) { PlayerPrefs.SetInt(Key(itemId), Math.Max(0, GetItemBalance(itemId) - amount)); }

		public static void BuyItem(string itemId) {
			PurchasableVirtualItem item = SoomlaStore.Item(itemId);
			// A missing item only logs an error in this stub, while Soomla's BuyItem throws
			// VirtualItemNotFoundException.
			if (item == null) {
				Debug.LogError("Soomla: no item " + itemId + " in the store");
				return;
			}
			if (!SoomlaStore.MarketPays) {
				Debug.Log("Market: purchase of " + itemId + " was not paid");
				return;
			}
			SingleUsePackVG pack = item as SingleUsePackVG;
			if (pack != null) GiveItem(pack.GoodItemId, pack.GoodAmount); else GiveItem(itemId, 1);
			if (StoreEvents.OnMarketPurchase != null) StoreEvents.OnMarketPurchase(item, "", new Dictionary<string, string>());
			if (StoreEvents.OnItemPurchased != null) StoreEvents.OnItemPurchased(item, "");
		}
	}
}

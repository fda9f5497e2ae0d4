// Stand-in for the Unibill billing plug-in: loads the purchasable item ids from Resources
// "unibillInventory.json" (a JSON list of ids) and answers every purchase unpaid (onPurchaseFailed).
// Only a test may make purchases pay, through the internal switch Unibiller.testPays.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace Unibill
{
	public enum UnibillState
	{
		SUCCESS,
		CRITICAL_ERROR,
	}

	public class PurchasableItem
	{
		public string Id;
		public string name;
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;
	}

	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchasableItem> onPurchaseCancelled;
		public static event Action<PurchasableItem> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<PurchasableItem> onPurchaseDeferred;
		public static event Action<PurchasableItem, int> onDownloadProgressedEvent;
		public static event Action<PurchasableItem, string> onDownloadFailedEvent;
		public static event Action<PurchasableItem, string> onDownloadCompletedEventString;

		// Test-only: when true, purchases complete (onPurchaseCompleteEvent) and are counted.
		internal static bool testPays;

		static Dictionary<string, PurchasableItem> items;
		static readonly Dictionary<PurchasableItem, int> purchases = new Dictionary<PurchasableItem, int>();

		public static void Initialise(List<PurchasableItem> extraItems)
		{
			TextAsset inventory = Resources.Load("unibillInventory.json") as TextAsset;
			if (inventory == null)
			{
				if (onBillerReady != null)
					onBillerReady(UnibillState.CRITICAL_ERROR);
				return;
			}
			items = new Dictionary<string, PurchasableItem>();
			foreach (Match m in Regex.Matches(inventory.text, "\"([^\"]*)\""))
				items[m.Groups[1].Value] = new PurchasableItem { Id = m.Groups[1].Value, name = m.Groups[1].Value };
			if (onBillerReady != null)
				onBillerReady(UnibillState.SUCCESS);
		}

		public static void initiatePurchase(string purchasableId, string developerPayload)
		{
			PurchasableItem item;
			if (items == null || !items.TryGetValue(purchasableId, out item))
			{
				Debug.LogError("Unibill: unknown item " + purchasableId);
				return;
			}
			if (!testPays)
			{
				if (onPurchaseFailed != null)
					onPurchaseFailed(item);
				return;
			}
			purchases[item] = GetPurchaseCount(item) + 1;
			if (onPurchaseCompleteEvent != null)
				onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = "test receipt " + item.Id + " " + purchases[item] });
		}

		public static int GetPurchaseCount(PurchasableItem item)
		{
			int count;
			return purchases.TryGetValue(item, out count) ? count : 0;
		}
	}
}

// Stand-in for EasyMobile's InAppPurchasing: no store; every purchase fails (unpaid) unless a test sets it paid with SetPurchased.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
	public class IAPProduct
	{
		public string Name;
		public string Price = "";
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public static class InAppPurchasing
	{
		static bool initialized;
		static readonly HashSet<string> paid = new HashSet<string>();
		static readonly HashSet<string> owned = new HashSet<string>();

		public static event Action<IAPProduct> PurchaseCompleted;
		public static event Action<IAPProduct, string> PurchaseFailed;
		public static event Action RestoreCompleted;
		public static event Action RestoreFailed;

		static InAppPurchasing()
		{
			Engine.onReset += () => {
				initialized = false;
				paid.Clear();
				owned.Clear();
				PurchaseCompleted = null;
				PurchaseFailed = null;
				RestoreCompleted = null;
				RestoreFailed = null;
			};
		}

		// Stand-in only: the next Purchase of this product is paid and succeeds.
		public static void SetPurchased(string productName) { paid.Add(productName); }

		public static void InitializePurchasing() { initialized = true; }
		public static bool IsInitialized() { return initialized; }
		public static bool IsProductOwned(string productName) { return owned.Contains(productName); }
		public static IAPProduct GetIAPProductByName(string productName) { return new IAPProduct { Name = productName }; }

		public static ProductMetadata GetProductLocalizedData(string productName)
		{
			return new ProductMetadata { localizedPriceString = GetIAPProductByName(productName).Price };
		}

		public static void Purchase(string productName)
		{
			IAPProduct product = GetIAPProductByName(productName);
			if (!initialized || !paid.Remove(productName)) {
				if (PurchaseFailed != null) PurchaseFailed(product, initialized ? "Payment declined: no store in the stand-in." : "IAP not initialized.");
				return;
			}
			owned.Add(productName);
			if (PurchaseCompleted != null) PurchaseCompleted(product);
		}

		public static void RestorePurchases()
		{
			if (!initialized) {
				if (RestoreFailed != null) RestoreFailed();
				return;
			}
			foreach (string name in new List<string>(owned))
				if (PurchaseCompleted != null) PurchaseCompleted(GetIAPProductByName(name));
			if (RestoreCompleted != null) RestoreCompleted();
		}

		public static void CheckPurchases() { }
	}
}

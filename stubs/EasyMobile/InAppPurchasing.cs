// Stand-in for EasyMobile's InAppPurchasing: no store; every purchase fails (unpaid) unless a test sets it paid with SetPurchased.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
	public class IAPProduct
	{
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "";
	}

	public static class InAppPurchasing
	{
		static bool initialized;
		static readonly HashSet<string> paid = new HashSet<string>();

		public static event Action<IAPProduct> PurchaseCompleted;
		public static event Action<IAPProduct, string> PurchaseFailed;

		static InAppPurchasing()
		{
			Engine.onReset += () => {
				initialized = false;
				paid.Clear();
				PurchaseCompleted = null;
				PurchaseFailed = null;
			};
		}

		// Stand-in only: the next Purchase of this product is paid and succeeds.
		public static void SetPurchased(string productName) { paid.Add(productName); }

		public static void InitializePurchasing() { initialized = true; }
		public static bool IsInitialized() { return initialized; }
		public static ProductMetadata GetProductLocalizedData(string productName) { return new ProductMetadata(); }

		public static void Purchase(string productName)
		{
			IAPProduct product = new IAPProduct();
			if (!initialized || !paid.Remove(productName)) {
				if (PurchaseFailed != null) PurchaseFailed(product, initialized ? "Payment declined: no store in the stand-in." : "IAP not initialized.");
				return;
			}
			if (PurchaseCompleted != null) PurchaseCompleted(product);
		}

		public static void CheckPurchases() { }
	}
}

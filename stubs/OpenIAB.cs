// Stand-in for OpenIAB billing (OnePF), not a rebuild: the store never reports a purchase, an
// inventory or billing support by itself, so nothing is ever paid for. The events are plain
// public delegates: only a test's own call delivers a store's answer.
using System;
using System.Collections.Generic;

namespace OnePF {

	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options {
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase {
		public string Sku;
	}

	public class SkuDetails {
		public string Price;
	}

	public class Inventory {
		public Dictionary<string, SkuDetails> skuDetails = new Dictionary<string, SkuDetails> ();
		public List<Purchase> purchases = new List<Purchase> ();

		public SkuDetails GetSkuDetails (string sku) {
			return skuDetails [sku];
		}

		public List<Purchase> GetAllPurchases () {
			return purchases;
		}
	}

	public static class OpenIAB {
		public static void mapSku (string sku, string storeName, string storeSku) {
		}

		public static void init (Options options) {
			Console.WriteLine ("Billing (stand-in) started: the store does not answer.");
		}

		public static void purchaseProduct (string sku, string developerPayload = "") {
			Console.WriteLine ("Store (stand-in): " + sku + " not paid for; nothing credited.");
		}

		public static void queryInventory (string[] skus) {
		}

		public static void consumeProduct (Purchase purchase) {
			Console.WriteLine ("Store (stand-in): " + purchase.Sku + " consumed.");
		}
	}
}

public static class OpenIABEventManager {
	public static Action<OnePF.Purchase> purchaseSucceededEvent;
	public static Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static Action billingSupportedEvent;
}

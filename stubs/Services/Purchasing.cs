// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that declines every payment unless a
// test sets Store.Paying.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	// A product's id in each store, filled with { "id", store } pairs.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		internal Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, string store) { byStore[store] = id; }

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		public PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

		public T Configure<T>() { return this is T config ? config : default(T); }

		public void SetPublicKey(string key) { Runner.Print("[store] Google Play public key set"); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string store = Application.platform == RuntimePlatform.IPhonePlayer ? AppleAppStore.Name : GooglePlay.Name;
			string storeId = storeIDs != null && storeIDs.byStore.TryGetValue(store, out string sid) ? sid : id;
			products.Add(new Product(new ProductDefinition(id, storeId, type)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Runner.Print("[store] initialised with " + builder.products.Count + " products");
			Store store = new Store(listener, builder.products);
			// Initialisation always succeeds, and OnInitialized runs before Initialize returns, so
			// OnInitializeFailed is never called; the real call finishes asynchronously and can
			// fail.
			listener.OnInitialized(store, store);
		}
	}

	// The store's controller and extensions. It answers at once.
	public class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		// Whether payments go through. Only a test's own call sets it: no setting, file or command
		// line does, so the game never gets a paid item otherwise.
		public static bool Paying;

		IStoreListener listener;
		List<Product> products;

		internal Store(IStoreListener listener, List<Product> products)
		{
			this.listener = listener;
			this.products = products;
		}

		public T GetExtension<T>() { return this is T extension ? extension : default(T); }

		public void InitiatePurchase(string productId)
		{
			Product product = products.Find(p => p.definition.id == productId);
			if (product == null) {
				Runner.Print("[store] unknown product " + productId);
				listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!Paying) {
				Runner.Print("[store] purchase of " + productId + " declined: no payment");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			Runner.Print("[store] purchase of " + productId + " paid");
			// The returned PurchaseProcessingResult is ignored; with the real store, a Pending
			// result leaves the transaction open until it is confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// No restored purchase is replayed through ProcessPurchase here, and the callback only
			// reports Paying; the real restore calls ProcessPurchase for each restored product.
			Runner.Print(Paying ? "[store] restore done" : "[store] restore: no purchases found");
			if (callback != null) callback(Paying);
		}
	}
}

// Stand-in for Unity IAP (UnityEngine.Purchasing) over the store's billing: no payment can be made here, so every purchase is answered unpaid (PaymentDeclined).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
	public static class Billing
	{
		// test-only: a test sets this to have purchases answered as paid.
		public static bool Paid;
	}

	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ProductDefinition
	{
		public readonly string id;
		public readonly ProductType type;

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class Product
	{
		public readonly ProductDefinition definition;
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}
	}

	public class ProductCollection
	{
		public readonly Product[] all;

		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return System.Array.Find(all, p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// Both module arguments are ignored in this stub, unlike Unity IAP, which sets up the
		/// store from them.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] modules)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Initialization always reports success on a later frame through Runtime.Post and never
		/// calls OnInitializeFailed, whereas Unity IAP reports failures such as unavailable
		/// purchasing through it.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.products.ConvertAll(d => new Product(d)).ToArray());
			Runtime.Post(() => listener.OnInitialized(store, store));
		}

		class Store : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, Product[] all)
			{
				this.listener = listener;
				products = new ProductCollection(all);
			}

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				Runtime.Post(() =>
				{
					if (product == null)
						listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
					else if (Billing.Paid)
					{
						product.transactionID = System.Guid.NewGuid().ToString("N");
						product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
						// The PurchaseProcessingResult returned here is ignored, so Pending has no
						// effect in this stub, whereas Unity IAP keeps a pending purchase open
						// until ConfirmPendingPurchase is called.
						listener.ProcessPurchase(new PurchaseEventArgs(product));
					}
					else
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}
		}
	}
}

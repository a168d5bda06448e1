/*
 * Runs in-app purchases through OpenIAB for one store that a subclass chooses; the subclass
 * supplies the SKU mapping, the billing options and the store name. Start subscribes to OpenIAB's
 * billing and purchase events and initialises billing, but the service counts as running only once
 * billingSupportedEvent arrives. Before that, or after Stop, a purchase fails at once with code
 * -1. A successful purchase is looked up by its SKU, consumed, reported to analytics and Wizzo
 * when they exist, and then handed to the success callbacks.
 */
using System;
using UnityEngine;
using OnePF;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace GALTARIO.Common.Service.Store
{
	/// <summary>
	/// In-app store over OpenIAB. Start maps the SKUs (product ID to store ID) and initialises
	/// billing with the subclass's options; the service runs once billing is supported. The outcome
	/// of a purchase reaches the callbacks registered through IStore.
	/// </summary>
	public abstract class OpenIABStore : AbstractService, IStore
	{
		private static Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Each of these callback fields is a multicast delegate, null while nothing is registered.
		/// </summary>
		private Action<ProductModel> _purchaseSuccess;
		private Action<int, string> _purchaseError;
		private Action<int, string> _storeError;

		protected abstract Options MakeOptions();
		protected abstract void MapSKU();
		protected abstract string GetCurrentStore();

		protected virtual string DecryptStoreName()
		{
			return GetCurrentStore();
		}

		/// <summary>
		/// Options that offer the given store only.
		/// </summary>
		protected static Options MakeOptions(string storeName)
		{
			Options options = new Options();
			// Both timeouts are in milliseconds, so inventory gets 20 s and store discovery 10 s.
			options.checkInventoryTimeoutMs = 20000;
			options.discoveryTimeoutMs = 10000;
			options.checkInventory = false;
			options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
			// With the same single name as both the preferred and the only available store, no
			// other store can be picked.
			options.prefferedStoreNames = new [] { storeName };
			options.availableStoreNames = new [] { storeName };
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			return options;
		}

		public override void Start()
		{
			// Initialisation happens on the first call only, even when Start is called again.
			if (!_initialized)
			{
				Initialize();
			}

			// Once billing support has started the service, a later Start neither resubscribes nor
			// re-initialises OpenIAB.
			if (_running)
			{
				return;
			}

			// Removing before adding keeps one subscription when Start is called again.
			OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
			OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
			OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
			OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			OpenIABEventManager.purchaseFailedEvent -= _onPurchaseError;
			OpenIABEventManager.purchaseFailedEvent += _onPurchaseError;

			// The SKU mapping is set up before OpenIAB.init, so it is already in place when
			// billing starts.
			MapSKU();
			OpenIAB.init(MakeOptions());
		}

		public override void Stop()
		{
			OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
			OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
			OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
			OpenIABEventManager.purchaseFailedEvent -= _onPurchaseError;
			// The service is unbound after the handlers are removed, so no late event reaches this
			// object.
			OpenIAB.unbindService();

			base.Stop();
		}

		public virtual void PurchaseProduct(ProductModel model)
		{
			if (!_running)
			{
				// Failures go through the same path as OpenIAB's purchaseFailedEvent, so callers
				// see one error shape.
				_onPurchaseError(-1, "Store not running");
				return;
			}

			OpenIAB.purchaseProduct(model.Id.ToString(), CreatePayload(model));
		}

		/// <summary>
		/// The developer payload: ties the purchase to this device and product.
		/// </summary>
		protected string CreatePayload(ProductModel model)
		{
			// The payload is the hash of the device identifier joined with the product id; for
			// device "abc" and product 7, the hashed string is "abc7".
			return "payload:(" + (SystemInfo.deviceUniqueIdentifier + model.Id.ToString()).GetHashCode() + ")";
		}

		protected void _onPurchaseItem(ProductModel model)
		{
			logger.Log("Purchased {0} in {1}", model.Id, DecryptStoreName());
			if (_purchaseSuccess != null)
			{
				_purchaseSuccess(model);
			}
		}

		protected void _onPurchaseError(int code, string message)
		{
			logger.LogWarning("Purchase error {0}: {1}", code, message);
			if (_purchaseError != null)
			{
				_purchaseError(code, message);
			}
		}

		private void OnBillingSupported()
		{
			// The service runs only from this point, so purchases can start only after billing
			// support is confirmed.
			base.Start();
		}

		private void OnBillingNotSupported(string error)
		{
			logger.LogWarning("Billing not supported: {0}", error);
			if (_storeError != null)
			{
				_storeError(-1, error);
			}
		}

		private void OnPurchaseSucceeded(Purchase purchase)
		{
			// The SKU is turned back into a product id and looked up in Storage.
			ProductModel product = Storage.GetProduct(ID.StrToID(purchase.Sku));
			if (product == null)
			{
				// An unknown SKU is reported as an error and is not consumed.
				_onPurchaseError(-1, "Unknown product " + purchase.Sku);
				return;
			}

			// The products are consumable: a used-up purchase can be bought again.
			OpenIAB.consumeProduct(purchase);

			if (ServiceLocator.Analytics != null)
			{
				ServiceLocator.Analytics.Purchase(purchase.Sku, DecryptStoreName(), product.Price, purchase.Receipt);
			}
			if (ServiceLocator.Wizzo != null)
			{
				ServiceLocator.Wizzo.TrackPurchase(product.Price, product.CurrencyCode, purchase.OrderId);
			}

			// Subscribers are told only after the purchase is consumed and tracked.
			_onPurchaseItem(product);
		}

		public void RegisterPurchaseSuccess(Action<ProductModel> callback)
		{
			_purchaseSuccess += callback;
		}

		public void UnregisterPurchaseSuccess(Action<ProductModel> callback)
		{
			_purchaseSuccess -= callback;
		}

		public void RegisterPurchaseError(Action<int, string> callback)
		{
			_purchaseError += callback;
		}

		public void UnregisterPurchaseError(Action<int, string> callback)
		{
			_purchaseError -= callback;
		}

		public void RegisterStoreError(Action<int, string> callback)
		{
			_storeError += callback;
		}

		public void UnregisterStoreError(Action<int, string> callback)
		{
			_storeError -= callback;
		}
	}
}

/*
 * Configures the OpenIAB store flow for the iOS App Store. The options are restricted to that
 * store, and every product id is mapped to the product's AppleStoreId.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using OnePF;
using UnityEngine;

namespace GALTARIO.Common.Service.Store
{
	public class AppleStore : OpenIABStore
	{
		public AppleStore () : base()
		{
		}

		protected override Options MakeOptions()
		{
			Options options = new Options();
			// Inventory is not checked on start and purchases are not verified locally; timeouts
			// are 20 s for inventory and 10 s for discovery.
			options.checkInventoryTimeoutMs = 20000;
			options.discoveryTimeoutMs = 10000;
			options.checkInventory = false;
			options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
			options.prefferedStoreNames = new [] { OpenIAB_iOS.STORE};
			options.availableStoreNames = new [] { OpenIAB_iOS.STORE};
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			return options;
		}

		protected override string GetCurrentStore()
		{
			return (string)StoreName.AppStore;
		}

		protected override void MapSKU()
		{
			int[] productIds = Storage.Instance.GetCollection(ModelCollectionType.PRODUCT).GetModelsId();
			
			for (int i = 0; i < productIds.Length; i++)
			{
				ProductModel product = Storage.GetProduct(productIds[i]);
				// Logs each mapping, e.g. "mapping 7 --> " followed by the Apple id, then
				// registers it under the product id as a string.
				Debug.Log("mapping " + product.Id.ToString() + " --> " + product.AppleStoreId);
				OpenIAB.mapSku(product.Id.ToString(), OpenIAB_iOS.STORE, product.AppleStoreId);
			}
		}
	}
}

/*
 * Configures the shared OpenIAB store flow for the Amazon Appstore. The options limit discovery to
 * Amazon, and each product's id is mapped to its Amazon SKU.
 */
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using OnePF;
using UnityEngine;

namespace GALTARIO.Common.Service.Store
{
	public class AmazonStore : OpenIABStore
	{
		public AmazonStore () : base()
		{
		}

		protected override Options MakeOptions()
		{
			Options options = new Options();
			// Timeouts are in milliseconds, 20 s for inventory and 10 s for discovery. The
			// inventory check is off, and receipts are not verified on the device.
			options.checkInventoryTimeoutMs = 20000;
			options.discoveryTimeoutMs = 10000;
			options.checkInventory = false;
			options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
			options.prefferedStoreNames = new [] {OpenIAB_Android.STORE_AMAZON};
			options.availableStoreNames = new [] { OpenIAB_Android.STORE_AMAZON};
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			return options;
		}

		protected override void MapSKU()
		{
			int[] productIds = Storage.Instance.GetCollection(ModelCollectionType.PRODUCT).GetModelsId();
			
			for (int i = 0; i < productIds.Length; i++)
			{
				ProductModel product = Storage.GetProduct(productIds[i]);
				// Product id 7 becomes SKU "7", mapped to that product's AmazonStoreId.
				OpenIAB.mapSku(product.Id.ToString(), OpenIAB_Android.STORE_AMAZON, product.AmazonStoreId);
			}
		}

		protected override string GetCurrentStore()
		{
			return (string)StoreName.AmazonStore;
		}
	}
}

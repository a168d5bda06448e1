/*
 * Configures the OpenIAB store flow for Google Play. The options restrict the search to Google
 * Play and supply the store key, and each product id is mapped to its GoogleStoreId with a log
 * line.
 */
using System.Collections.Generic;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using OnePF;
using UnityEngine;

namespace GALTARIO.Common.Service.Store
{
	public class GooglePlayStore : OpenIABStore
	{
		public GooglePlayStore () : base()
		{
		}

		/// <summary>
		/// Registered as the Google Play key in storeKeys, although the options still skip local
		/// receipt verification.
		/// </summary>
		private static readonly string googlePublicKey = "GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER";

		protected override Options MakeOptions()
		{
			Options options = new Options();
			options.checkInventoryTimeoutMs = 20000;
			options.discoveryTimeoutMs = 10000;
			options.checkInventory = false;
			options.storeKeys = new Dictionary<string,string>{{OpenIAB_Android.STORE_GOOGLE, googlePublicKey}};
			options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
			options.prefferedStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE};
			options.availableStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE};
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			
			
			return options;
		}

		protected override void MapSKU()
		{
			int[] productIds = Storage.Instance.GetCollection(ModelCollectionType.PRODUCT).GetModelsId();
			
			for (int i = 0; i < productIds.Length; i++)
			{
				ProductModel product = Storage.GetProduct(productIds[i]);
				Debug.Log("mapping " + product.Id.ToString() + " --> " + product.GoogleStoreId);
				// The SKU is the product id as a string, e.g. id 12 maps "12" to the product's
				// GoogleStoreId.
				OpenIAB.mapSku(product.Id.ToString(), OpenIAB_Android.STORE_GOOGLE, product.GoogleStoreId);
			}
		}

		protected override string GetCurrentStore()
		{
			return (string)StoreName.GooglePlayStore;
		}
	}
}

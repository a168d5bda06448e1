/*
 * Runs the store service without OpenIAB. Start only flips the running state and notifies the
 * listener. A purchase sends a fixed receipt set plus the product's payload to the server's
 * validateIAP endpoint over SecurePost. Any success response grants the product through
 * _onPurchaseItem, and the response body is not read.
 */
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using OnePF;

namespace GALTARIO.Common.Service.Store
{
	public class FakeStore : OpenIABStore
	{
		public FakeStore () : base()
		{
		}

		/// <summary>
		/// Built once when the type is first used, so a later change to ApiServerAddress does not
		/// reach it.
		/// </summary>
		private static readonly string validationUrl = Storage.GameConfig.ApiServerAddress + "validateIAP";

		/// <summary>
		/// Inside this class the property hides the StoreName type used by the other stores, so
		/// GetCurrentStore and DecryptStoreName both return "FakeStore".
		/// </summary>
		public string StoreName
		{
			get{
				return "FakeStore";
			}
		}
		
		public override void Start()
		{
			// The base Start is not called. Initialize runs once, and the MakeOptions call returns
			// null, so only the run state and the listener change.
			if(!_initialized)
			{
				Initialize();
			}
			
			if (!_running)
			{
				_running = true;
				
				MakeOptions();
				
				if(runStateListener != null)
					runStateListener(true);
			}
		}

		public override void PurchaseProduct(ProductModel model)
		{
			// Without a running HTTP service, the purchase fails at once with status -1 and no
			// request is sent.
			if (ServiceLocator.HTTP == null || !ServiceLocator.HTTP.IsRunning)
			{
				_onPurchaseError(-1, "HTTP Service not running");
				return;
			}
			
			// Amazon-shaped receipt fields; only the payload depends on the product.
			Dictionary<string, string> postData = AmazonDataData(model);

			ServiceLocator.HTTP.SecurePost(validationUrl, postData, 
			                               new SuccessCallback( (object rawData, Dictionary<string, string> headers) =>
					{
						_onPurchaseItem(model);
					}),
			                               new ErrorCallback( (int status, Dictionary<string, string> headers) =>
					{
						Debug.LogError("Server returned error " + status);
						_onPurchaseError(status, "Server returned error " + status);
					})); 
		}

		protected override Options MakeOptions()
		{
			return null;
		}

		protected override void MapSKU()
		{
			int[] productIds = Storage.Instance.GetCollection(ModelCollectionType.PRODUCT).GetModelsId();
			
			for (int i = 0; i < productIds.Length; i++)
			{
				ProductModel product = Storage.GetProduct(productIds[i]);
			}
		}
		
		private Dictionary<string, string> GoogleData(ProductModel model)
		{
			return new Dictionary<string, string>
				{
					{"jsonData", "{\"orderId\":\"12999763169054705758.1366733446200802\",\"packageName\":\"com.example.game\",\"productId\":\"100_gold\",\"purchaseTime\":1436526872437,\"purchaseState\":0,\"developerPayload\":\"payload:(-1310952030)\",\"purchaseToken\":\"PURCHASE_TOKEN_PLACEHOLDER\"}"},
					{"signature","SIGNATURE_PLACEHOLDER"},
					{"payload",CreatePayload(model)},
					{"receipt", string.Empty},
					{"store", "google_play"}
				}
					;
		}

		private Dictionary<string, string> AmazonDataData(ProductModel model)
		{
			return new Dictionary<string, string>
				{
					{"jsonData", "{\"purchaseToken\": \"PURCHASE_TOKEN_PLACEHOLDER\",\"purchaseStatus\": \"SUCCESSFUL\",\"orderId\": \"8dc8d61d-22e1-4706-a9d8-f7e8fd41dcf3\",\"itemType\": \"CONSUMABLE\",\"userId\": \"USER_ID_PLACEHOLDER\",\"productId\": \"1000_gold\"}"},
					{"signature",string.Empty},
					{"payload",CreatePayload(model)},
					{"receipt", string.Empty},
					{"store", "amazon_store"}
				}
					;
		}

		protected override string GetCurrentStore()
		{
			return StoreName;
		}

		protected override string DecryptStoreName()
		{
			return StoreName;
		}

		public override void Stop()
		{
			// Notifies the listener only on a real change from running to stopped.
			if (_running)
			{
				_running = false;
				if(runStateListener != null)
					runStateListener(false);
			}
		}
	}
}

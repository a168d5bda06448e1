/*
 * Store contract where PurchaseProduct returns nothing, so outcomes arrive through registered
 * callbacks: a product on success, or an integer code and message on error.
 */
using System;
using GALTARIO.Common.Model;

namespace GALTARIO.Common.Service
{
	public interface IStore
	{
		void PurchaseProduct(ProductModel model);
		void RegisterPurchaseError(Action<int, string> callback);
        void RegisterStoreError(Action<int, string> callback);
        void RegisterPurchaseSuccess(Action<ProductModel> callback);
        void UnregisterPurchaseError(Action<int, string> callback);
        void UnregisterStoreError(Action<int, string> callback);
        void UnregisterPurchaseSuccess(Action<ProductModel> callback);
    }
}

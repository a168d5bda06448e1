/*
 * Store contract: fetch the product list, buy one product and restore earlier purchases.
 */
using GALTARIO.Common.Model;

namespace GALTARIO.Common.Service.Store
{
	public interface IStoreService : IService
	{
        void RequestProducts();
		void PurchaseProduct(ProductModel model);
		void RestorePurchase();
	}
}

/*
 * OpenIAB store setup for the Samsung Android store. It builds options naming that store and
 * reports it as the current store. For every stored product, it registers a SKU mapping from the
 * product's numeric Id, as a string, to its SamsungStoreId.
 */
using GALTARIO.Common;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using OnePF;

namespace GALTARIO.Common.Service.Store
{
	public class SamsungStore : OpenIABStore
	{

		protected override Options MakeOptions()
		{
			return OpenIABStore.MakeOptions(OpenIAB_Android.STORE_SAMSUNG);
		}

		protected override void MapSKU()
		{
			int[] ids = Storage.Instance.GetCollection(ModelCollectionType.PRODUCT).GetModelsId();

			for(int i = 0; i < ids.Length; i++)
			{
				ProductModel model = Storage.GetProduct(ids[i]);

				OpenIAB.mapSku(model.Id.ToString(), OpenIAB_Android.STORE_SAMSUNG, model.SamsungStoreId);
			}
		}

		protected override string GetCurrentStore()
		{
			return OpenIAB_Android.STORE_SAMSUNG;
		}

		
	}
}

/*
 * Defines the five G.O.L.D. currency packs, each with its own product IDs for the Google, Amazon
 * and Apple stores, and passes them to the callback in ascending size. All prices and labels are
 * in euros.
 */
using System.Collections.Generic;
using GALTARIO.Common;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model.Loader
{
    public class ProductModelLoader : ModelLoader
    {
        public ModelCollectionType ModelType = ModelCollectionType.PRODUCT;

        public static ProductModelLoader Get
        {
            get { return new ProductModelLoader(); }
        }

        public override void LoadModels(LoadCallback onModelsLoaded)
        {
            var result = new List<IModel>();

            // Store IDs share one numeric suffix across the three stores, running from 001 here to
            // 005 for the largest pack.
            result.Add(new GALTARIO.Common.Model.ProductModel(ID.Products.Gold100)
            {
                ProductName = "100 G.O.L.D.",
                Description = "100 Units of G.O.L.D",
                ProductType = "GOLD",
                Price = 0.99f,
                Quantity = 100,
                GoogleStoreId = "galtario.gp.gold.001",
                AmazonStoreId = "galtario.am.gold.001",
                AppleStoreId = "galtario.ap.gold.001",
                CurrencyCode = "EUR",
                PriceLabel = "€0.99",
                PriceValue = "0.99",
            });
            // PriceValue is a string kept apart from the float Price and from PriceLabel; from
            // this pack on it holds Price rounded to a whole number, 4.99 giving 5, while only the
            // first pack keeps 0.99.
            result.Add(new GALTARIO.Common.Model.ProductModel(ID.Products.Gold600)
            {
                ProductName = "600 G.O.L.D.",
                Description = "600 Units of G.O.L.D",
                ProductType = "GOLD",
                Price = 4.99f,
                Quantity = 600,
                GoogleStoreId = "galtario.gp.gold.002",
                AmazonStoreId = "galtario.am.gold.002",
                AppleStoreId = "galtario.ap.gold.002",

                CurrencyCode = "EUR",
                PriceLabel = "€4.99",
                PriceValue = "5"

            });
            // Larger packs give more gold per euro: 100 for 0.99 is about 101 per euro, 600 for
            // 4.99 about 120, 1300 for 9.99 about 130, 2800 for 19.99 about 140 and 7500 for 49.99
            // about 150.
            result.Add(new GALTARIO.Common.Model.ProductModel(ID.Products.Gold1300)
            {
                ProductName = "1300 G.O.L.D.",
                Description = "1300 Units of G.O.L.D",
                ProductType = "GOLD",
                Price = 9.99f,
                Quantity = 1300,
                GoogleStoreId = "galtario.gp.gold.003",
                AmazonStoreId = "galtario.am.gold.003",
                AppleStoreId = "galtario.ap.gold.003",

                CurrencyCode = "EUR",
                PriceLabel = "€9.99",
                PriceValue = "10"
           });
            result.Add(new GALTARIO.Common.Model.ProductModel(ID.Products.Gold2800)
            {
                ProductName = "2800 G.O.L.D.",
                Description = "2800 Units of G.O.L.D",
                ProductType = "GOLD",
                Price = 19.99f,
                Quantity = 2800,
                GoogleStoreId = "galtario.gp.gold.004",
                AmazonStoreId = "galtario.am.gold.004",
                AppleStoreId = "galtario.ap.gold.004",

                CurrencyCode = "EUR",
                PriceLabel = "€19.99",
                PriceValue = "20"
            });
            // The amount is repeated in ProductName, Description and Quantity, so a size change
            // touches all three.
            result.Add(new GALTARIO.Common.Model.ProductModel(ID.Products.Gold7500)
            {
                ProductName = "7500 G.O.L.D.",
                Description = "7500 Units of G.O.L.D",
                ProductType = "GOLD",
                Price = 49.99f,
                Quantity = 7500,
                GoogleStoreId = "galtario.gp.gold.005",
                AmazonStoreId = "galtario.am.gold.005",
                AppleStoreId = "galtario.ap.gold.005",

                CurrencyCode = "EUR",
                PriceLabel = "€49.99",
                PriceValue = "50"
            });

            // The callback runs synchronously; with a null callback nothing receives the packs.
            if (onModelsLoaded != null)
                onModelsLoaded(result);
        }
    }
}

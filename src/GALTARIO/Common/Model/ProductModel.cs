/*
 * Describes one store product, with price and store ids per platform; nearly all fields are
 * Anti-Cheat Toolkit obscured types, while Quantity is a plain int.
 */
using GALTARIO.Util;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace GALTARIO.Common.Model
{
	//! Model for store product information
	public class ProductModel : IModel
	{

		public ObscuredString ProductName;
		public ObscuredString Description;
		public ObscuredString ProductType;
		public ObscuredFloat Price;
		public int Quantity;
		public ObscuredString GoogleStoreId;
		public ObscuredString AmazonStoreId;
		public ObscuredString AppleStoreId;
		public ObscuredString SamsungStoreId;

		// extended for unity
		public ObscuredString CurrencyCode;
		public ObscuredString PriceLabel;
		public ObscuredString PriceValue;

		public ProductModel() : this(ID.UNASSIGNED) {}

		public ProductModel(ID id) : base(id) {}

		/// <summary>
		/// Always returns null and ignores assignments, so this model has no PersistentInfo.
		/// </summary>
		public override PersistentInfo Info { get{return null;} set{} }
	}
}

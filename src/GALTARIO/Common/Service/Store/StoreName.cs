using CodeStage.AntiCheat.ObscuredTypes;
using OnePF;

namespace GALTARIO.Common.Service.Store
{
	/// <summary>
	/// The OpenIAB names of the stores, kept obscured in memory like the other store data.
	/// </summary>
	public static class StoreName
	{
		public static readonly ObscuredString GooglePlayStore = OpenIAB_Android.STORE_GOOGLE;
		public static readonly ObscuredString AmazonStore = OpenIAB_Android.STORE_AMAZON;
		public static readonly ObscuredString AppStore = OpenIAB_iOS.STORE;
	}
}

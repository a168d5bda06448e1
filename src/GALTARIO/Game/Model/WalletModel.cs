/*
 * Wallet model under the fixed ID.General.Wallet id that keeps balances in
 * ObscuredPersistentWalletInfo and checks whether a cost can be paid.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
	public class WalletModel : IModel
	{
		public WalletModel () : this(ID.General.Wallet)
		{
		}

		public WalletModel (ID id) : base(id)
		{
			this._info = new ObscuredPersistentWalletInfo ();
		}

		/// <summary>
		/// True only if every balance covers its requested amount: with GOLD at 100, a gold cost of
		/// 150 returns false.
		/// </summary>
		public bool HasEnoughCurrency(int tech, int nano, int gold)
		{
			ObscuredPersistentWalletInfo walletInfo = this._info as ObscuredPersistentWalletInfo;
			if((int)walletInfo.TechPoints < tech || (int)walletInfo.NanoPoints < nano || (int)walletInfo.GOLD < gold)
			{
				return false;
			}

			return true;
		}

		public ObscuredPersistentWalletInfo GetInfo ()
		{
			return this.Info as ObscuredPersistentWalletInfo;
		}
	}
}

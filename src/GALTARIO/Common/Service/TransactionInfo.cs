/*
 * Plain data holder for one purchase: store and internal transaction ids, receipt and signature.
 */
using GALTARIO.Common.Model;

namespace GALTARIO.Common.Service
{
	public class TransactionInfo
	{
		public string StoreTransactionId;
		public string InternalTransactionId;

		public string Receipt;
		public string Signature;
	}
}

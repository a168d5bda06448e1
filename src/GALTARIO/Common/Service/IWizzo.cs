/*
 * Interface tracking WappierAction events and purchases with revenue, currency code and receipt.
 */
namespace GALTARIO.Common.Service
{
    public interface IWizzo
    {
        void Track(WappierAction action);
        void TrackPurchase(float revenue, string currencyCode, string receiptNumber);
    }
}

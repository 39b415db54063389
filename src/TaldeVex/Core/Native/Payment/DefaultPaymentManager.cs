/*
 * Payment variant without support: it reports that payments cannot be made and ignores every
 * purchase request.
 */
namespace TaldeVex.Core.Native.Payment {
	public class DefaultPaymentManager : PaymentManager {
		
		public DefaultPaymentManager(){}
		
		public override bool CanMakePayments ()
		{
			return false;
		}

		public override void PurchaseProduct (string productId, int count)
		{
		}
	}
}

/*
 * Behaves like the default variant: CanMakePayments returns false and PurchaseProduct does
 * nothing.
 */
namespace TaldeVex.Core.Native.Payment {
	public class IOSPaymentManager : PaymentManager {
		
		public IOSPaymentManager(){}
		
		public override bool CanMakePayments ()
		{
			return false;
		}

		public override void PurchaseProduct (string productId, int count)
		{
		}
	}
}

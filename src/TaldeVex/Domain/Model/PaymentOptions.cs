/*
 * Collects which payment methods are enabled, together with their display strings for price,
 * balance and product id. Clone makes an independent copy, and ToString lists every field. It uses
 * default field serialization, so the field names act as the saved keys, and renaming a field
 * affects reading data saved earlier.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [System.Serializable]
	public class PaymentOptions
	{
		private bool uleCardEnabled;
		
		private bool smsEnabled;

		private bool eWalletEnabled;

		private bool couponEnabled;

        private bool inAppPurchaseEnabled;

        private string inAppPurchaseProductID;

		/// <summary>
		/// The balance and the three prices are kept as strings; this class never parses or checks
		/// them.
		/// </summary>
		private string couponsBalance;

		private string uleCardPrice;
		
		private string smsPrice;
		
		private string eWalletPrice;
		
		public PaymentOptions () 
		{
		}

		public bool UleCardEnabled {

			get { return uleCardEnabled; }
			set { uleCardEnabled = value; }
		}

		public bool SmsEnabled {

			get { return smsEnabled; }
			set { smsEnabled = value; }
		}

		public bool EWalletEnabled {

			get { return eWalletEnabled; }
			set { eWalletEnabled = value; }
		}

		public bool CouponEnabled {

			get { return couponEnabled; }
			set { couponEnabled = value; }
		}

        public bool InAppPurchaseEnabled
        {

            get { return inAppPurchaseEnabled; }
            set { inAppPurchaseEnabled = value; }
        }

        public string InAppPurchaseProductID
        {

            get { return inAppPurchaseProductID; }
            set { inAppPurchaseProductID = value; }
        }

		public string CouponsBalance {

			get { return couponsBalance; }
			set { couponsBalance = value; }
		}

		public string UleCardPrice {
			
			get { return uleCardPrice; }
			set { uleCardPrice = value; }
		}
		
		public string SmsPrice {
			
			get { return smsPrice; }
			set { smsPrice = value; }
		}
		
		public string EWalletPrice {
			
			get { return eWalletPrice; }
			set { eWalletPrice = value; }
		}

        /// <summary>
        /// Copies all ten properties into a new object. The fields are bools and immutable strings,
        /// so changing the copy never affects the original.
        /// </summary>
        public PaymentOptions Clone()
        {
            return new PaymentOptions()
            {
                CouponEnabled = this.CouponEnabled,
                UleCardEnabled = this.UleCardEnabled,
                SmsEnabled = this.SmsEnabled,
                EWalletEnabled = this.EWalletEnabled,
                InAppPurchaseEnabled = this.InAppPurchaseEnabled,
                InAppPurchaseProductID = this.InAppPurchaseProductID,
                CouponsBalance = this.CouponsBalance,
                UleCardPrice = this.UleCardPrice,
                SmsPrice = this.SmsPrice,
                EWalletPrice = this.EWalletPrice
            };
        }

        public override string ToString()
        {
            return string.Format("[PaymentOptions: UleCardEnabled={0}, SmsEnabled={1}, EWalletEnabled={2}, CouponEnabled={3}, InAppPurchaseEnabled={4}, InAppPurchaseProductID={5}, CouponsBalance={6}, UleCardPrice={7}, SmsPrice={8}, EWalletPrice={9}]", UleCardEnabled, SmsEnabled, EWalletEnabled, CouponEnabled, InAppPurchaseEnabled, InAppPurchaseProductID, CouponsBalance, UleCardPrice, SmsPrice, EWalletPrice);
        }
    }
}

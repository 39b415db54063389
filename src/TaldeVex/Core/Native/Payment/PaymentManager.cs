/*
 * Abstract singleton for in-app payments. GetInstance builds the object once, checking for null
 * before and inside the lock so that concurrent first calls create a single object. _getInstance
 * always picks IOSPaymentManager.
 */
using System;
namespace TaldeVex.Core.Native.Payment {
	public abstract class PaymentManager {
		private static PaymentManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		public static PaymentManager GetInstance(){
			if (instance == null){
				lock (padlock){
					if (instance != null){
						return instance;
					}
					instance = _getInstance();
				}
			}
			return instance;
		}
		
		private static PaymentManager _getInstance(){
			PaymentManager instance = null;
			instance = new IOSPaymentManager();
			return instance;
		}
		
		protected PaymentManager(){}
		
		public abstract bool CanMakePayments();
		
		public abstract void PurchaseProduct (String productId, int count);
	}
}

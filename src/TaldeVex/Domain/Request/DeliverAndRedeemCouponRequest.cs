/*
 * Redeems a coupon held in a basket item on a background thread and reports the outcome through
 * Status. Execute starts a thread that checks the local coupon state, synchronizes the basket if
 * it is out of date and checks again, then asks the data controller to redeem with the given key.
 * The server's return code is mapped to an EStatus value. On success or an already redeemed
 * answer, the returned basket item is parsed and written back to the local basket before the final
 * status is set.
 */
using System;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Request;
using TaldeVex.Domain.Response;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;

namespace TaldeVex.Domain.Request
{
	/// <summary>
	/// Derives from RequestReturnCodes so the shared codes are reachable through it. The constants
	/// are const strings, so they can serve as switch case labels.
	/// </summary>
	public class DeliverAndRedeemCouponRequestReturnCodes : RequestReturnCodes
	{
		/** The campaign was not found. **/
		public const string CampaignNotFound = "CAMPAIGN_NOT_FOUND";
		
		/** The requested content does not exist **/
		public const string ContentNotFound = "CONTENT_NOT_FOUND";
		
		/** BasketItemNotFound **/
		public const string BasketItemNotFound = "BASKET_ITEM_NOT_FOUND";
		
		/** Coupons exhausted (no more left) **/
		public const string CouponsExhausted = "COUPONS_EXHAUSTED";
		
		/** The coupon has already been redeemed **/
		public const string AlreadRedeemed = "COUPON_REDEEMED";
		
		/** The redemption passcode is incorrect **/
		public const string InvalidPasscode = "INVALID_PASSCODE";
	}
	
	public class DeliverAndRedeemCouponRequest
	{
		public enum EStatus
		{
			WAITING_FOR_SERVER,
			COUPONS_EXHAUSTED,
			ALREADY_REDEEMED,
			BAD_CODE,
			CONNECTION_FAILURE,
			LOGIC_FAILURE,
			SUCCESS
		}

		/// <summary>
		/// Keeps the value given to the constructor until ExecuteAsync overwrites it; ExecuteAsync
		/// never sets WAITING_FOR_SERVER itself.
		/// </summary>
		public EStatus Status { get; private set; }
		
		public BasketItemCacheId BasketItemId { get; private set; }
		
		public string RedemptionKey { get; private set; }
		
		public DeliverAndRedeemCouponRequest (BasketItemCacheId basketItemId, string redemptionKey, EStatus status)
		{
			Status = status;
			BasketItemId = basketItemId;
			RedemptionKey = redemptionKey;
		}
		
		/// <summary>
		/// Returns at once, and Status changes later on the new thread. Calling Execute twice
		/// starts two threads that share this instance.
		/// </summary>
		public void Execute()
		{
			//Execute server call in separate thread.
			new System.Threading.Thread(ExecuteAsync).Start();
		}

		private bool PreExecutionChecks()
		{
			// Locks on the request itself, the same object that ExecuteAsync locks around the
			// server call, so a check and a redemption on one instance never overlap.
			lock (this)
			{
				RedeemStatus redeemStatus;

				try
				{
					redeemStatus = TaldeVex.Core.Controller.ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(BasketItemId).RedeemStatus;
				}
				catch (System.Exception e)
				{
					CoreLogger.LogError("Exception getting coupon = " + e, CoreLogger.LogTag.Untagged);
					Status = EStatus.LOGIC_FAILURE;
					return false;
				}

				// REDEEMED stops the request with ALREADY_REDEEMED and ERROR with LOGIC_FAILURE;
				// any other coupon status passes. An exception while looking up the coupon is
				// logged and also gives LOGIC_FAILURE.
				if (redeemStatus == RedeemStatus.REDEEMED)
				{
					Status = EStatus.ALREADY_REDEEMED;
					return false;
				}
				if (redeemStatus == RedeemStatus.ERROR)
				{
					CoreLogger.LogError(this, "Redeem Status is Error. Error Redeeming coupon");
					Status = EStatus.LOGIC_FAILURE;
					return false;
				}

				return true;
			}
		}
		
		private void ExecuteAsync()
		{
			CoreLogger.LogDebug(this, "ExecuteAsync");
			if (!PreExecutionChecks())
				return;

			var basketController = ControllerRepository.GetBasketControllerInstance();
			var playerController = ControllerRepository.GetPlayerControllerInstance();

			//If the basket is not synchronized synchronize it.
			if (basketController.GetSyncStatus(BasketItemId) == SynchStatus.NOTSYNCHED)
			{
				//If we cannot sync fail.
				if (!basketController.SynchBasket())
				{
					Status = EStatus.CONNECTION_FAILURE;
					return;
				}

				// The checks run again because synchronizing may have changed the local coupon
				// state, for example to REDEEMED.
				if (!PreExecutionChecks())
					return;
			}

			lock (this)
			{
				try
				{
					CoreLogger.LogDebug(this, "ExecuteAsync, within lock");
					// Passed by ref to RedeemCoupon, which can set it, and then handed to
					// ParseBasketItem together with the returned basket item.
					string campaignDataSignature = string.Empty;

					var basketItem = basketController.GetBasketItemById(BasketItemId);
					if (basketItem == null)
					{
						CoreLogger.LogError(this, "Could not redeem the coupon: basketItem is null;");
						Status = EStatus.LOGIC_FAILURE;
						return;
					}
					//Redeem coupon
					var redeemCouponResponse = ControllerRepository.GetDataControllerInstance().RedeemCoupon(playerController.GetApplicationId(), basketItem.Content.CampaignId, basketItem.BasketItemId, RedemptionKey, ref campaignDataSignature);
					if (redeemCouponResponse == null || redeemCouponResponse.Status == null)
					{
						throw new ServerErrorException("Could not redeem the coupon: response or responseStatus is null.");
					}
					
					CoreLogger.LogDebug(this, "RETURN CODE = " + redeemCouponResponse.Status.ReturnCode);
					// Check return codes
					switch (redeemCouponResponse.Status.ReturnCode)
					{
						// SUCCESS and COUPON_REDEEMED both go on to store the server's basket
						// item; every other code ends the request here. SERVER_ERROR, RETRY and
						// UNKNOWN count as connection failures, and any unlisted code falls to
						// default as a logic failure.
						case RequestReturnCodes.Success:
						case DeliverAndRedeemCouponRequestReturnCodes.AlreadRedeemed:
							break;
						case DeliverAndRedeemCouponRequestReturnCodes.CouponsExhausted:
							Status = EStatus.COUPONS_EXHAUSTED;
							return;
						case DeliverAndRedeemCouponRequestReturnCodes.InvalidPasscode:
							Status = EStatus.BAD_CODE;
							return;
						case RequestReturnCodes.ServerError:
						case RequestReturnCodes.Retry:
						case RequestReturnCodes.Unknown:
							Status = EStatus.CONNECTION_FAILURE;
							return;
						case RequestReturnCodes.ApplicationIdNotFound:
						case DeliverAndRedeemCouponRequestReturnCodes.CampaignNotFound:
						case DeliverAndRedeemCouponRequestReturnCodes.BasketItemNotFound:
						case DeliverAndRedeemCouponRequestReturnCodes.ContentNotFound:
						case RequestReturnCodes.InvalidRequestParameters:
						case RequestReturnCodes.RequestError:
						case RequestReturnCodes.SystemError:
						default:
							CoreLogger.LogError("Logic error due to unhandled return code = " + redeemCouponResponse.Status.ReturnCode, CoreLogger.LogTag.Untagged);
							Status = EStatus.LOGIC_FAILURE;
							return;
					}
					
					//Parse the BasketItem and update the local copy from here.
					if (redeemCouponResponse.BasketItem == null)
					{
						CoreLogger.LogError(this, "Could not redeem the coupon: basketItem is null for a positive returnCode = " + redeemCouponResponse.Status.ReturnCode);
						Status = EStatus.LOGIC_FAILURE;
						return;
					}
					// A null parse result sets LOGIC_FAILURE and then throws
					// InvalidOperationException. Neither catch clause below takes that type, so it
					// escapes the thread.
					var newbasketItem = CampaignDataConverter.ParseBasketItem(redeemCouponResponse.BasketItem, campaignDataSignature);
					if(newbasketItem == null)
					{
						Status = EStatus.LOGIC_FAILURE;
						throw new InvalidOperationException("DataController.RedeemCoupon returned null basketItem. Not handled, considered logic error.");
					}

					// The stored basket item is replaced before the final status is set.
					basketController.UpdateBasketItem(newbasketItem);

					// Return SUCCESS or ALREADY_REDEEMED
					switch (redeemCouponResponse.Status.ReturnCode)
					{
						case RequestReturnCodes.Success:
							Status = EStatus.SUCCESS;
							break;
						case DeliverAndRedeemCouponRequestReturnCodes.AlreadRedeemed:
							Status = EStatus.ALREADY_REDEEMED;
							break;
						default:
							// Only SUCCESS and COUPON_REDEEMED get past the first switch, so this
							// default is reached only if the two switches stop agreeing.
							throw new InvalidOperationException("Switch statement logic failure.");
					}
				}
				catch (ServerErrorException serverErrorException)
				{
					// Also covers the null response thrown above. The error is logged and the
					// request ends as CONNECTION_FAILURE without rethrowing.
					CoreLogger.LogError(string.Empty + serverErrorException, CoreLogger.LogTag.Untagged);
					Status = EStatus.CONNECTION_FAILURE;
					return;
				}
				catch (ApplicationException ex)
				{
					CoreLogger.LogError(this, "Error Redeeming coupon from server. Exception is [" + ex + "]");
					Status = EStatus.LOGIC_FAILURE;
					// Rethrows after setting LOGIC_FAILURE, so the exception leaves ExecuteAsync
					// and its thread.
					throw;
				}
			}
		}
	}
}

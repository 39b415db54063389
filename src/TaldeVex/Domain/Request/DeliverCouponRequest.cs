/*
 * Delivers a basket item's coupon by calling RedeemCoupon with no redemption key on a background
 * thread, and reports the outcome through Status. The flow matches the redeem request. It checks
 * the local coupon state, synchronizes the basket if needed and checks again, calls the data
 * controller, maps the return code, then parses and stores the returned basket item. Only SUCCESS
 * goes on to update the basket. Any other code, including the one the redeem request treats as
 * already redeemed, ends the request.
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
	/// Adds the coupon delivery codes to the shared set; as const strings they can be used directly
	/// as switch case labels.
	/// </summary>
	public class DeliverCouponRequestReturnCodes : RequestReturnCodes
	{
		/** The campaign was not found. **/
		public const string CampaignNotFound = "CAMPAIGN_NOT_FOUND";
		
		/** The requested content does not exist **/
		public const string ContentNotFound = "CONTENT_NOT_FOUND";
		
		/** BasketItemNotFound **/
		public const string BasketItemNotFound = "BASKET_ITEM_NOT_FOUND";
		
		/** Coupons exhausted (no more left) **/
		public const string CouponsExhausted = "COUPONS_EXHAUSTED";
	}
	
	public class DeliverCouponRequest
	{
		public enum EStatus
		{
			WAITING_FOR_SERVER,
			CONNECTION_FAILURE,
			COUPONS_EXHAUSTED,
			ALREADY_DELIVERED,
			LOGIC_FAILURE,
			SUCCESS
		}

		/// <summary>
		/// Keeps the constructor's value until ExecuteAsync overwrites it; nothing here sets
		/// WAITING_FOR_SERVER.
		/// </summary>
		public EStatus Status { get; private set; }

		public BasketItemCacheId BasketItemId { get; private set; }
		
		public DeliverCouponRequest (BasketItemCacheId basketItemId, EStatus status)
		{
			Status = status;
			BasketItemId = basketItemId;
		}
		
		/// <summary>
		/// Returns at once; the outcome is in Status after the thread finishes.
		/// </summary>
		public void Execute()
		{
			//Execute server call in separate thread.
			new System.Threading.Thread(ExecuteAsync).Start();
		}

		/// <summary>
		/// Here DELIVERED (delivered, not redeemed) stops the request with ALREADY_DELIVERED, and
		/// ERROR gives LOGIC_FAILURE. The bare catch turns any exception into LOGIC_FAILURE without
		/// logging it.
		/// </summary>
		private bool PreExecutionChecks()
		{
			// Uses the same lock object as the server call in ExecuteAsync, so checks and delivery
			// on one instance never overlap.
			lock (this)
			{
				RedeemStatus redeemStatus;

				try
				{
					redeemStatus = ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(BasketItemId).RedeemStatus;
				}
				catch
				{
					Status = EStatus.LOGIC_FAILURE;
					return false;
				}
				
				// Only DELIVERED and ERROR stop the request, so a coupon whose local status is
				// REDEEMED passes these checks.
				if (redeemStatus == RedeemStatus.DELIVERED)
				{
					Status = EStatus.ALREADY_DELIVERED;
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

				// Checked again because synchronizing can change the local coupon state, for
				// example to DELIVERED.
				if (!PreExecutionChecks())
					return;
			}

			lock (this)
			{
				try
				{
					// Passed by ref to RedeemCoupon, which can set it, and then given to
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
					var redeemCouponResponse = ControllerRepository.GetDataControllerInstance().RedeemCoupon(playerController.GetApplicationId(), basketItem.Content.CampaignId, basketItem.BasketItemId, null, ref campaignDataSignature);
					// A null response or status becomes a ServerErrorException, which is caught
					// below as a connection failure.
					if (redeemCouponResponse == null || redeemCouponResponse.Status == null)
					{
						throw new ServerErrorException("Couldnot redeem the coupon");
					}
					
					CoreLogger.LogDebug(this, "RETURN CODE = " + redeemCouponResponse.Status.ReturnCode);
					// Check return codes
					switch (redeemCouponResponse.Status.ReturnCode)
					{
						// Only SUCCESS continues. SERVER_ERROR, RETRY and UNKNOWN end as
						// CONNECTION_FAILURE, and every other code, listed or not, ends as
						// LOGIC_FAILURE.
						case RequestReturnCodes.Success:
							break;
						case DeliverCouponRequestReturnCodes.CouponsExhausted:
							Status = EStatus.COUPONS_EXHAUSTED;
							return;
						case RequestReturnCodes.ServerError:
						case RequestReturnCodes.Retry:
						case RequestReturnCodes.Unknown:
							Status = EStatus.CONNECTION_FAILURE;
							return;
						case RequestReturnCodes.ApplicationIdNotFound:
						case DeliverCouponRequestReturnCodes.CampaignNotFound:
						case DeliverCouponRequestReturnCodes.BasketItemNotFound:
						case DeliverCouponRequestReturnCodes.ContentNotFound:
						case RequestReturnCodes.InvalidRequestParameters:
						case RequestReturnCodes.RequestError:
						case RequestReturnCodes.SystemError:
						default:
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
					// InvalidOperationException. Neither catch clause takes that type, so it
					// escapes the thread.
					var newbasketItem = CampaignDataConverter.ParseBasketItem(redeemCouponResponse.BasketItem, campaignDataSignature);
					if(newbasketItem == null)
					{
						Status = EStatus.LOGIC_FAILURE;
						throw new InvalidOperationException("DataController.RedeemCoupon returned null basketItem. Not handled, considered logic error.");
					}

					// Status becomes SUCCESS only after the local basket item has been replaced
					// with the server's copy.
					basketController.UpdateBasketItem(newbasketItem);

					Status = EStatus.SUCCESS;
				}
				catch (ServerErrorException serverErrorException)
				{
					CoreLogger.LogError(string.Empty + serverErrorException, CoreLogger.LogTag.Untagged);
					Status = EStatus.CONNECTION_FAILURE;
					return;
				}
				catch (ApplicationException ex)
				{
					CoreLogger.LogError(this, "Error Redeeming coupon from server. Exception is [" + ex + "]");
					Status = EStatus.LOGIC_FAILURE;
					// Rethrows after logging and setting LOGIC_FAILURE, so the exception leaves
					// ExecuteAsync and its thread.
					throw;
				}
			}
		}
	}
}

/*
 * Drives a coupon-entry page. InitialisePage fills the heading and clears the entry box. Update
 * reads the proceed button and, when the typed text passes the checks, starts a deliver-and-redeem
 * request through the basket COM instance. While a request is held, Update polls its Status each
 * frame and ignores the button. When the status is final, it fills the shared generic popup text,
 * runs the matching success or error script and drops the request. Awake keeps one instance
 * registered in LocalGlobal.
 */
using UnityEngine;

using TaldeVex.Backend.Domain.Entities;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Request;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Com;

public class CouponVerifyManager : MonoBehaviour
{
	#region Interface Variables
	public TextBox couponRedeemItem;
	public TextBox entryText;
	
	public Button proceedButton;


	/// <summary>
	/// Run in the same frame that a valid code's request is started, before any status is known.
	/// </summary>
	public Script	submitCode;
	
	
	
	/// <summary>
	/// Run instead of submitting, and no request is made.
	/// </summary>
	public Script	errorDigitsOnly;
	public Script	errorGenericPopup;
	public Script	errorPopupButton;
	
	public Script	showSuccessPopup;
	public Script	successPopupButton;
	#endregion
	
	#region Local Variables
    /// <summary>
    /// The name of the coupon item that we are redeeming this coupon against.
    /// </summary>
    private string couponItemName;

    /// <summary>
    /// A handle to the pending coupon redeem request.
    /// </summary>
	private DeliverAndRedeemCouponRequest couponRedeemRequest;
	#endregion
	
	#region Public functions
	public CouponVerifyManager()
	{
	}
	private void Awake()
	{
		// The first instance wins: a later object that finds the slot filled destroys its whole
		// GameObject and returns, so the registered instance stays in place.
		if (LocalGlobal.couponVerifyManager != null)
		{
			DestroyObject (gameObject);
			return;
		}
        LocalGlobal.couponVerifyManager = this;
	}
	
	/// <summary>
	/// Stores the item name for the success popup body and formats it into the heading text, where
	/// any {0} placeholder receives the name. The entry box is emptied for a fresh code.
	/// </summary>
	public void InitialisePage(string couponItemName)
	{
		this.couponItemName = couponItemName;
		
		couponRedeemItem.SetText(string.Format(Global.textManager.GetText("#CM_COUPON_VERIFY_REDEEM"), couponItemName));
		entryText.SetText(string.Empty);
	}
	#endregion
	
	#region Private functions
	private void Start()
	{
    }

    /// <summary>
    /// Submit a redeem coupon request to the server. Polled in Update.
    /// </summary>
    /// <param name="basketId">Basket Id of the coupon.</param>
    /// <param name="keycode">The coupon keycode to redeem.</param>
    private void SubmitCouponRedeemRequest(BasketItemCacheId basketId, string keycode)
    {
        IBasketCOM basketCOM = COMRepository.GetBasketCOMInstance();
        // The handle kept here is what Update treats as a pending request; it stays set until a
        // final status clears it.
        this.couponRedeemRequest = basketCOM.RequestDeliverAndRedeemCoupon(Global.basketManager.activeBasketId, keycode);
    }
	
	private void Update()
	{
        // While a request exists, the return at the end of this block skips the button handling,
        // so presses cannot start a second request until this one finishes.
        if (this.couponRedeemRequest != null)
		{
            switch (this.couponRedeemRequest.Status)
			{
                case DeliverAndRedeemCouponRequest.EStatus.SUCCESS:
                    // The body reuses couponItemName, so InitialisePage must have run before the
                    // submission for the name to appear.
                    LocalGlobal.SetGenericPopupText("#CM_COUPON_VERIFY_SUBMIT_SUCCESS_TITLE",
					                                string.Format(Global.textManager.GetText("#CM_COUPON_VERIFY_SUBMIT_SUCCESS_BODY"), couponItemName), 
					                                "#CM_COUPON_VERIFY_SUBMIT_SUCCESS_BUTTON");
					showSuccessPopup.Run();
					
					// Done, stop waiting for result.
                    this.couponRedeemRequest = null;
					break;
					
                // Each failure case sets the same title and button keys with its own body key,
                // runs the shared error popup script and clears the request, so the button is read
                // again from the next frame.
                case TaldeVex.Domain.Request.DeliverAndRedeemCouponRequest.EStatus.ALREADY_REDEEMED:
					LocalGlobal.SetGenericPopupText("#CM_COUPON_VERIFY_SUBMIT_ERROR_TITLE",
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_ALREADY_USED", 
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_BUTTON");
					errorGenericPopup.Run();
					
					// Done, stop waiting for result.
                    this.couponRedeemRequest = null;
                    break;
                    
				case TaldeVex.Domain.Request.DeliverAndRedeemCouponRequest.EStatus.CONNECTION_FAILURE:
					LocalGlobal.SetGenericPopupText("#CM_COUPON_VERIFY_SUBMIT_ERROR_TITLE",
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_NO_CONNECTION", 
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_BUTTON");
					errorGenericPopup.Run();
					
					// Done, stop waiting for result.
                    this.couponRedeemRequest = null;
					break;
					
				case TaldeVex.Domain.Request.DeliverAndRedeemCouponRequest.EStatus.BAD_CODE:
					LocalGlobal.SetGenericPopupText("#CM_COUPON_VERIFY_SUBMIT_ERROR_TITLE",
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_BAD_CODE", 
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_BUTTON");
					errorGenericPopup.Run();

					// Done, stop waiting for result.
                    this.couponRedeemRequest = null;
					break;

				case TaldeVex.Domain.Request.DeliverAndRedeemCouponRequest.EStatus.COUPONS_EXHAUSTED:
					LocalGlobal.SetGenericPopupText("#CM_COUPON_VERIFY_SUBMIT_ERROR_TITLE",
					                                "#CM_COUPON_VERIFY_ERROR_COUPONS_EXHAUSTED", 
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_BUTTON");
					errorGenericPopup.Run();
					
					// Done, stop waiting for result.
                    this.couponRedeemRequest = null;
                    break;
                    
                case TaldeVex.Domain.Request.DeliverAndRedeemCouponRequest.EStatus.LOGIC_FAILURE:
                    // This case is also logged as an error before the general error body is shown.
                    CoreLogger.LogError(this, "BasketController.RedeemCouponRequest.EStatus.LOGIC_FAILURE");
					LocalGlobal.SetGenericPopupText("#CM_COUPON_VERIFY_SUBMIT_ERROR_TITLE",
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_GENERAL", 
					                                "#CM_COUPON_VERIFY_SUBMIT_ERROR_BUTTON");
					errorGenericPopup.Run();
					
					// Done, stop waiting for result.
                    this.couponRedeemRequest = null;
                    break;
                    
                // The request is still pending: keep the handle and poll it again next frame.
                case TaldeVex.Domain.Request.DeliverAndRedeemCouponRequest.EStatus.WAITING_FOR_SERVER:
                    break;
            }
            return;
        }

        // Button handling
        if (proceedButton.o_released)
        {
            // Check for at least one digit in output
            if (entryText.GetValidText().Length > 0 && Global.IsNumeric(entryText.GetValidText() ))
            {
                // The same text that passed both checks is sent unchanged.
                SubmitCouponRedeemRequest(Global.basketManager.activeBasketId, entryText.GetValidText());
                submitCode.Run();
            }
            else
            {
                // Reached for empty text or for text that Global.IsNumeric rejects.
                errorDigitsOnly.Run();
            }
        }
    }
	#endregion
}

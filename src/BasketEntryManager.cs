/*
 * Fills and runs the detail page for the basket item in Global.basketManager.activeBasketId.
 * InitialisePage sets the image, title and body, and picks the action button label from content
 * type, expiry, entry and redemption state. It then toggles the terms box and status overlays,
 * shrinks the scrolling view, and moves the terms box and bottom edge by the space those parts
 * take. Update polls release flags each frame: the action button, or the image of a non-expired
 * video, starts the content through the trigger manager, and the terms button opens the terms
 * page.
 */
using UnityEngine;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Com;

public class BasketEntryManager : MonoBehaviour {

	public FieldManager scrollingView;
	public GameObject mainImage;
	public TextBox titleText;
	public TextBox bodyText;
	public Button button;
	public Button tAndCbutton;
	public GameObject buttonFrame;
	public TextBox buttonText;
	public TextBox buttonDSText;
	public GameObject tAndC;
	public GameObject bottomEdge;



	public float buttonVerticalPerc;
	public float tAndCVerticalPerc;

	public Texture defaultBasketImage;

	public GameObject playButtonImage;

	public GameObject deleteButton;

	public GameObject enteredImage;
	public GameObject expiredImage;

	public Script showCompetitionEntry;
	public Script showCoupon;
	public Script showEntryTAndC;
	public Script showCouponVerify;

	public string analyticsPath;

    private float baseScrollingViewVertical;
    private float baseTAndCVerticalPos;
    private float baseBottomEdgeVerticalPos;

    /// <summary>
    /// Set by InitialisePage. Update reads it to decide whether the main image also acts as a play
    /// control.
    /// </summary>
    [HideInInspector]
    public IContent localIc;


	void Awake ()
	{
		if( Global.basketEntryManager != null )
		{
			DestroyObject( gameObject );
		}else{
			Global.basketEntryManager = this;

            // Base layout values are read only once, so each InitialisePage call computes
            // positions from the original layout instead of stacking shifts from earlier items.
            baseScrollingViewVertical = scrollingView.bottomPerc;
            baseTAndCVerticalPos = tAndC.GetComponent<PercentagePosition>().percentagePosition.y;
            baseBottomEdgeVerticalPos = bottomEdge.GetComponent<PercentagePosition>().percentagePosition.y;
		}	
	}

	void Start()
	{
	}

    // Update is called once per frame
    void Update ()
	{
		// For a video that has not expired, releasing the main image also starts it, unless the
		// delete button was released in the same frame.
		bool pressed = button.o_released;
		if (localIc != null && localIc.ContentType == ContentType.VIDEO && Global.basketCommand.GetStatus(Global.basketManager.activeBasketId) != BasketItemStatus.EXPIRED)
			pressed |= mainImage.GetComponent<Button>().o_released && !deleteButton.GetComponent<Button>().o_released;
		if(pressed)
		{
			IContent content = Global.basketCommand.GetContent(Global.basketManager.activeBasketId);
			Global.triggerManager.StartContent(Global.basketManager.activeBasketId, content, analyticsPath);
		}

		if(tAndCbutton.o_released)
		{
			COMRepository.GetAnalyticsCOMInstance().SendDefaultOpenSubBaskeItemPage("/MainMenu/Goodies/Content/ViewTAndC",Global.basketManager.activeBasketId);
			showEntryTAndC.Run();
		}
	}
	
	/// <summary>
	/// Must be called after activeBasketId is set: the status, consumption and coupon checks use
	/// that id, while the texts and image come from ic.
	/// </summary>
	public void InitialisePage(IContent ic)
	{
		CoreLogger.LogDebug(this, "______________________Initialising Basket Entry Page: " + ic.Title);
		localIc = ic;

		// Uses defaultBasketImage when there is no content image or it yields no Texture2D.
		if(ic.ContentImage != null && ic.ContentImage.AsTexture2D() != null)
		{
			mainImage.renderer.materials[0].SetTexture("_MainTex", ic.ContentImage.AsTexture2D());
		}
		else
		{
			CoreLogger.LogDebug(this, "No texture found for basket entry. Using default");
			mainImage.renderer.materials[0].SetTexture("_MainTex", defaultBasketImage);
		}
	
		titleText.SetText(ic.Title);
		bodyText.SetText(ic.Description);

		string buttonMessage = string.Empty;

		// Accumulates the terms and button heights. For example, a base bottom of 0.9 with
		// tAndCVerticalPerc 0.1 and buttonVerticalPerc 0.08 both applied gives
		// scrollingView.bottomPerc 0.72.
		float verticalShrink = 0;

		bool tandc = false;
		// When terms exist, their height joins the shrink, and the title key and terms text are
		// stored in global strings before the terms button can run showEntryTAndC.
		if(!string.IsNullOrEmpty(ic.TermsAndConditions))
		{
			CoreLogger.LogWarning("BasketEntryManager: POST-CHECK " +
				"\nic.TermsAndConditions.Length = " + ic.TermsAndConditions.Length +
				" \nic.TermsAndConditions = " + ic.TermsAndConditions);
			
			verticalShrink += tAndCVerticalPerc;
			LocalGlobal.data.SetGlobalString(GlobalData.eGStrings.EGSTRING_TEXT_PAGE_TITLE, "#CM_TANDC_TITLE");
			LocalGlobal.data.SetGlobalString(GlobalData.eGStrings.EGSTRING_TEXT_PAGE_BODY, localIc.TermsAndConditions);
			tandc = true;
		}

		// Throughout this method, useLocalShow is set false when an element applies to the item
		// and true when it does not.
		tAndC.GetComponent<ShowSystem>().useLocalShow = !tandc;

		// An already-entered competition and TEXT items get no label. Later checks also clear the
		// label for expired items and redeemed coupons, and an empty label hides the whole button
		// frame.
		switch(ic.ContentType)
		{
		case ContentType.COMPETITION:
			if (Global.basketCommand.IsConsumed(Global.basketManager.activeBasketId))
				buttonMessage = string.Empty;
			else buttonMessage = "#CM_BASKET_ENTRY_COMPETITION";
			break;
		case ContentType.COUPON:
			buttonMessage = "#CM_BASKET_ENTRY_COUPON";
			break;
		case ContentType.LINK:
			buttonMessage = "#CM_BASKET_ENTRY_LINK";
			break;
		case ContentType.VIDEO:
			buttonMessage = "#CM_BASKET_ENTRY_VIDEO";
			break;
		case ContentType.TEXT:
			break;

		}
		CoreLogger.LogDebug(this, "_____ContentType: " + ic.ContentType);

		if (Global.basketCommand.GetStatus(Global.basketManager.activeBasketId) == BasketItemStatus.EXPIRED)
		{
			buttonMessage = string.Empty;
		}

       if(ic.ContentType == ContentType.COUPON && (Global.basketCommand.GetBasketItemCoupon(Global.basketManager.activeBasketId)).RedeemStatus == RedeemStatus.REDEEMED)
        {
            buttonMessage = string.Empty;
        }

		if(buttonMessage.Length > 0)
		{
			buttonFrame.GetComponent<ShowSystem>().useLocalShow = false;
			buttonText.SetText(buttonMessage);
			buttonDSText.SetText(buttonMessage);
			verticalShrink += buttonVerticalPerc;

			CoreLogger.LogDebug(this, "_____Showing button with text: " + buttonMessage);
		}
		else
		{
			buttonFrame.GetComponent<ShowSystem>().useLocalShow = true;
		}

        // Move terms and conditions box
        PercentagePosition pos = tAndC.GetComponent<PercentagePosition>();
        // Without a button, the terms box shifts by buttonVerticalPerc into the button's slot. For
        // example, a base of 0.7 with 0.1 gives 0.8 without a button and stays 0.7 with one.
        tAndC.GetComponent<PercentagePosition>().SetNewPosition(pos.percentagePosition.x, baseTAndCVerticalPos + (buttonMessage.Length > 0 ? 0f : buttonVerticalPerc),
                                                                pos.percentagePosition.width, pos.percentagePosition.height);

		// Change vertical size
        scrollingView.bottomPerc = baseScrollingViewVertical - verticalShrink;
		scrollingView.RegenerateLimits();

		// Set overlays
		playButtonImage.GetComponent<ShowSystem>().useLocalShow = 
			!(ic.ContentType == ContentType.VIDEO && Global.basketCommand.GetStatus(Global.basketManager.activeBasketId) != BasketItemStatus.EXPIRED);


		// The entered overlay uses one animated texture: frame 0 marks an entered competition and
		// frame 1 a redeemed coupon.
		if(ic.ContentType == ContentType.COMPETITION && Global.basketCommand.IsConsumed(Global.basketManager.activeBasketId))
        {
			enteredImage.GetComponent<ShowSystem>().useLocalShow = false;
			enteredImage.GetComponent<AnimatedTextureExtendedUV>().SetFrame(0);
		}
		else if(ic.ContentType == ContentType.COUPON && (Global.basketCommand.GetBasketItemCoupon(Global.basketManager.activeBasketId)).RedeemStatus == RedeemStatus.REDEEMED)
		{
			enteredImage.GetComponent<ShowSystem>().useLocalShow = false;
			enteredImage.GetComponent<AnimatedTextureExtendedUV>().SetFrame(1);
		}
		else
		{
			enteredImage.GetComponent<ShowSystem>().useLocalShow = true;
		}

		expiredImage.GetComponent<ShowSystem>().useLocalShow = 
			!(Global.basketCommand.GetStatus(Global.basketManager.activeBasketId) == BasketItemStatus.EXPIRED);

		// Move bottom edge.
	    PercentagePosition pos2 = bottomEdge.GetComponent<PercentagePosition>();
        // Shifts by the same terms and button heights that shrink the scrolling view. For example,
        // a base of 0.95 minus 0.1 and 0.08 gives 0.77.
        bottomEdge.GetComponent<PercentagePosition>().SetNewPosition(pos2.percentagePosition.x, baseBottomEdgeVerticalPos - (tandc ? tAndCVerticalPerc : 0f) - (buttonMessage.Length > 0 ? buttonVerticalPerc : 0f),
                                                                     pos2.percentagePosition.width, pos2.percentagePosition.height);
	}

	public void SetCurrentBasketEntryRead()
	{
		Global.basketCommand.SetRead(Global.basketManager.activeBasketId);
	}
}

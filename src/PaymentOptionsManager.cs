/*
 * Drives a payment options page made of five button entries and registers itself in Global as the
 * single manager, destroying any later copy. Once a text manager exists, Update applies a default
 * set of options with every method enabled, and later calls to UpdatePaymentOptions do the same
 * with caller data. Each call records which entries are enabled and relabels their buttons with
 * localized text plus a balance or price suffix. It then stacks the enabled entries upward from
 * the first entry and hides the rest. Show, hide and fade requests are passed to the assigned
 * Script objects.
 */
using UnityEngine;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

public class PaymentOptionsManager : MonoBehaviour {

	public Script showScript;
	public Script hideScript;
	public Script fadeInScript;
	public Script fadeOutScript;
	public Script playerActivationScript;

	public GameObject[] entries = new GameObject[5];
	private bool[] showEntry = new bool[5];

	public float separationPerc = 10;

	public string defaultCurrencySymbol = "??";
	public Alignment defaultCurrencySymbolAlignment = Alignment.Left;

	public bool initialised = false;

	#region Monobehaviour methods
	#region awake
	void Awake()
	{
		// When a manager is already registered, this object is destroyed, so only the first
		// instance stays in Global.
		if (Global.paymentOptionsManager)
		{
			DestroyObject(this.gameObject);
			return;
		}
		Global.paymentOptionsManager = this;
	}
	#endregion

	#region start
	void Start()
	{
		for(int i = showEntry.Length - 1; i > -1; i--)
		{
			showEntry[i] = false;
		}

	}
	#endregion

	#region update
	void Update()
	{
		// This waits until Global.textManager exists, because UpdateButtonText reads labels
		// through it; setting initialised stops it from running again.
		if (!initialised && Global.textManager)
		{
			// Every method is enabled here, but no prices or coupon balance are set.
			PaymentOptions paymentOptions = new PaymentOptions();
			paymentOptions.CouponEnabled = true;
			paymentOptions.SmsEnabled = true;
			paymentOptions.InAppPurchaseEnabled = true;
			paymentOptions.EWalletEnabled = true;
			paymentOptions.UleCardEnabled = true;
			
			UpdatePaymentOptions(paymentOptions, defaultCurrencySymbol, defaultCurrencySymbolAlignment);
			
			initialised = true;
		}
	}
	#endregion
	#endregion

	#region Private methods

	#region Update page

	private void SetPageElementPositions()
	{
		//Count the number of elements on screen	
		int elemOnScreenCount = 0;
		
		float heightSep = PercentagePosition.GetPercentagePositionY(50 + separationPerc);
		
		for(int i = 0; i < entries.Length; i++)
		{
			if (showEntry[i])
			{
				// Each enabled entry takes the first entry's current position, raised by heightSep
				// for each enabled entry before it. For example, with entries 0, 2 and 3 enabled,
				// entry 2 sits one heightSep up and entry 3 two. If entry 0 is disabled, the first
				// enabled entry takes its place.
				entries[i].transform.position = new Vector3(entries[0].transform.position.x, entries[0].transform.position.y + heightSep * (float)elemOnScreenCount, entries[0].transform.position.z);
				elemOnScreenCount++;
			}
		}
	}
	
	private void SetPageElementVisibility()
	{
		for(int i = 0; i < entries.Length; i++)
		{
			
			// The flag passed here is the inverse of the enabled state, and disabled entries are
			// also hidden explicitly below.
			entries[i].GetComponent<ShowSystem>().SetLocalShowRecursive(!showEntry[i]);
			
			if (!showEntry[i])
			{
				entries[i].GetComponent<ShowSystem>().LocalShow(false);
			}
		}
	}
	#endregion

	#endregion

	#region Public methods
	/// <summary>
	/// Updates the payment options page.
	/// </summary>
	/// <param name='paymentOptions'>
	/// Payment options.
	/// </param>
	
	public void UpdatePaymentOptions(PaymentOptions paymentOptions, string currencySymbol, Alignment currencySymbolAlignment)
	{
		_InnerUpdatePaymentOptions(paymentOptions, currencySymbol, currencySymbolAlignment);
		
		// The flags must be set before the page update, because positions and visibility are both
		// read from showEntry.
		UpdatePage();
	}
	
	public void ShowPaymentOptions()
	{
		ShowScript.Run();
	}

	public void HidePaymentOptions()
	{
		HideScript.Run();		
	}
	public void FadeInPaymentOptions()
	{
		FadeInScript.Run();
	}
	
	public void FadeOutPaymentOptions()
	{
		FadeOutScript.Run();
	}


	private void UpdatePage()
	{
		SetPageElementPositions();
		SetPageElementVisibility();
	}
	
	
	#region Set Callbacks for buttons
	
	/// <summary>
	/// This method updates the HUD with all the payment options' information
	/// </summary>
	/// <param name="paymentOptions"></param>
		private void _InnerUpdatePaymentOptions(PaymentOptions paymentOptions, string currencySymbol, Alignment currencySymbolAlignment)
	{
		// With null options the flags and labels stay as they were, but the page is still relaid
		// out with the old flags.
		if (paymentOptions != null)
		{	
			// The entry order is fixed: 0 coupon, 1 ULE card, 2 SMS, 3 e-wallet, 4 in-app, so the
			// entries array must follow it.
			showEntry[0] = paymentOptions.CouponEnabled;
			showEntry[1] = paymentOptions.UleCardEnabled;
			showEntry[2] = paymentOptions.SmsEnabled;
			showEntry[3] = paymentOptions.EWalletEnabled;
			showEntry[4] = paymentOptions.InAppPurchaseEnabled;
			
			if (paymentOptions.CouponEnabled)
			{					
				UpdateButtonText(entries[0] , "#COUPON", " [" + paymentOptions.CouponsBalance + "]");
			}
			
			
			if (paymentOptions.UleCardEnabled)
			{
				
				//Setup the amount based on the user options
				if (currencySymbolAlignment == Alignment.Left)
				{
					UpdateButtonText(entries[1], "#ULECARD", " (" + currencySymbol + paymentOptions.UleCardPrice + ")");
				} else {
					UpdateButtonText(entries[1], "#ULECARD", " (" + paymentOptions.UleCardPrice + currencySymbol + ")");
				}
			}
			
			if (paymentOptions.SmsEnabled)
			{	

				//Setup the amount based on the user options
				if (currencySymbolAlignment == Alignment.Left)
				{
					UpdateButtonText(entries[2], "#PSMS", " (" + currencySymbol + paymentOptions.SmsPrice + ")");
				} else {
					UpdateButtonText(entries[2], "#PSMS", " (" + paymentOptions.SmsPrice + currencySymbol + ")");
				}
			}
			
			
			if (paymentOptions.EWalletEnabled)
			{
				//Setup the amount based on the user options
				if (currencySymbolAlignment == Alignment.Left)
				{
					UpdateButtonText(entries[3], "#EWALLET", " (" + currencySymbol + paymentOptions.EWalletPrice + ")");
				} else {
					UpdateButtonText(entries[3], "#EWALLET", " (" + paymentOptions.EWalletPrice + currencySymbol + ")");
				}
			}
			
			if (paymentOptions.InAppPurchaseEnabled)
			{				
				// The in-app button shows only its localized text, with no price suffix.
				UpdateButtonText(entries[4] , "#INAPP", string.Empty);
			}
		}
	}
	
	private void UpdateButtonText(GameObject button, string textKey, string additionalText)
	{
		TextBox textBox = button.transform.FindChild("ButtonText").GetComponent<TextBox>();
		// If the child has no TextBox, the label is left unchanged.
		if (textBox != null)
		{
			Global.Assert(Global.textManager, "No text manager");
			textBox.TbText = Global.textManager.GetText(textKey) + additionalText;
		}
		
	}
	#endregion
	#endregion
	
	#region Property
	public Script ShowScript{
		get{
			return showScript;
		}
	}

	public Script HideScript{
		get{
			return hideScript;
		}
	}

	public Script FadeInScript{
		get{
			return fadeInScript;
		}
	}

	public Script FadeOutScript{
		get{
			return fadeOutScript;
		}
	}

	public Script PlayerActivationScript{
		get{
			return playerActivationScript; 
		}
	}
	#endregion
}

#define LOG_WARNING
#define LOG_DEBUG
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using TaldeVex.Core.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that listens for triggers sent from the middleware and starts the proper popup flows and subsequent actions that follow
/// </summary>
public class TriggerManager : MonoBehaviour
{
	public Script popupSelect;
	public Script popupCancel;
	public Script prePopup;
	public Script couponRequestSubmit;
	public Script couponSuccess;
	public Script couponError;
	public Script couponException;
	public Script couponInvalid;
	public Script genericErrorPopup;
	public Script couponVerifyStart;
	public Script gotoRefreshedBasket;
	public Script gotoMainMenu;

	private bool forcedRemovedPopup = false;
	private bool triggerPopupShowing = false;
	private bool exceptionFound = false;
	private DeliverCouponRequest couponRequest = null;
	
	private List<ContentUnlockedCommand> _triggers = new List<ContentUnlockedCommand>();
	
	public void ProcessTriggers( bool show )
	{
		LocalGlobal.data.SetGlobalBool( GlobalData.eGBools.EGBOOL_PROCESS_TRIGGERS, show );
	}
	
	public bool TriggerPopupShowing {
		get{ return triggerPopupShowing;}
		set{
			// Only a true-to-false change made through this property drops the current campaign's
			// triggers. Writes to the field, as elsewhere in this class, remove nothing.
			if (triggerPopupShowing && !value)
			{
				RemoveCurrentCampaignTriggers();
			}
			triggerPopupShowing = value;
		}
	}
	
	/// <summary>
	/// The first instance wins. Later copies destroy themselves and return before touching
	/// Global.triggerManager.
	/// </summary>
	void Awake()
	{
		//Make sure only 1 TriggerManager exists ever
		if (Global.triggerManager != null)
		{
			GameObject.DestroyObject(gameObject);
			return;
		}
		else
		{
			Global.triggerManager = this;
		}
	}
	
	//API Call from TriggerController that sets the action of the Trigger
	public void AddTrigger( ContentUnlockedCommand cmd )
	{
		_triggers.Add(cmd);
		CoreLogger.LogWarning(this, "New trigger: " + cmd.Content.Title);
	}

	/// <summary>
	/// Clears any currently showing trigger popup and all triggers
	/// </summary>
	public void ClearTriggersAndPopup()
	{
		// Does nothing when no popup is showing, leaving queued triggers in place.
		if (triggerPopupShowing)
		{
			popupCancel.Run();
			ClearAllTriggers();
			triggerPopupShowing = false;
		}
	}

	/// <summary>
	/// Clears all the triggers without regard to whether the trigger popup is being displayed on screen
	/// </summary>
	public void ClearAllTriggers() {
		// Just make sure we start with a clean slate if this is called
		while (_triggers.Count > 0) {
			// Ends because each call removes at least the head trigger. An empty list skips the
			// loop.
			RemoveCurrentCampaignTriggers();
		}
	}

	void Update ()
	{
		Global.AddDebugText("                   ...Trigger listening: "+_triggers.Count);
		//Poll the pending triggers
		if( LocalGlobal.data.GetGlobalBool( GlobalData.eGBools.EGBOOL_PROCESS_TRIGGERS ) != null )
		{
			// Triggers are taken only while the flag is set and true. An unset flag skips the
			// queue, and triggers keep accumulating.
			if ( LocalGlobal.data.GetGlobalBool( GlobalData.eGBools.EGBOOL_PROCESS_TRIGGERS ) == true )
			{
				if ( _triggers.Count > 0)
				{
					// Only the head trigger is handled, at most one per frame. It stays queued
					// until its campaign's triggers are removed.
					IContent cmdContent = _triggers[0].Content;
					long campaignID = cmdContent.CampaignId;
					
					if (triggerPopupShowing)
					{
						//We already have a trigger active showing
						//Wait for this to clear
						if (LocalGlobal.data.GetGlobalBool(GlobalData.eGBools.EGBOOL_ALERT_SCREEN_ACTIVE).Value)
						{
							if (!forcedRemovedPopup)
							{
								//Check for triggers with diffferent campaignIds - this can happen when triggers come in at differnet times
								bool differentFound = false;
								// Starts at 1 because index 0 is the campaign already on screen.
								for (int i = 1; i < _triggers.Count && !differentFound; i++)
								{
									if (_triggers[i].Content.CampaignId != campaignID)
									{
										differentFound = true;
									}
								}
								if (differentFound)
								{
									CoreLogger.LogWarning(this, "A different Campaign is found so remove the existing campaign popup");
									popupCancel.Run();
									// Set so popupCancel runs once, not every frame while the
									// alert screen is still closing.
									forcedRemovedPopup = true;
								}
							}
						}
						else
						{
							if ( forcedRemovedPopup )
							{
								// Assigns the field, not the property, so no triggers are removed
								// at this point.
								triggerPopupShowing = false;
								CoreLogger.LogDebug(this, "Finished forced hide of popup");
							}
						}
					}
					else
					{
						if (!LocalGlobal.data.GetGlobalBool(GlobalData.eGBools.EGBOOL_ALERT_SCREEN_ACTIVE).Value)
						{
							// Cleared only when the next trigger is about to be shown.
							forcedRemovedPopup = false;
							if (_triggers.Count > 0)
							{
								CoreLogger.LogWarning(this, "...PROCESSING TRIGGER: "+cmdContent.ActionType + "    Title: "+cmdContent.Title);
								//////////////
								//Instantaneous or popup as the Action on the Explore Pane
								int alertType = 0;
								// Any other action type leaves alertType at 0, so nothing is shown
								// and the trigger stays at the head of the list.
								switch (cmdContent.ActionType)
								{
								case ActionType.POPUP:
									alertType = 2;
									break;
								case ActionType.INSTANTANEOUS:
									// The content is passed directly with no basket item. Coupon
									// content here would fail the basketId assertion in
									// StartContent.
									StartContent(null ,cmdContent, "/InstantTrigger");
									RemoveCurrentCampaignTriggers();
									break;
								case ActionType.BASKET:
									alertType = 1;
									break;
								}
								
								if (alertType==1)
								{
									//Make popup with Select or Cancel buttons showing the campaign art as logo content
									string[] text = new string[]{"#CM_TRIGGER_ACTION_BUTTON"};
									// Script order matches the buttons: select first, cancel
									// second.
									Script[] scriptSet = new Script[]{popupSelect,popupCancel};
									if (prePopup != null)
									{
										prePopup.Run();
									}
									COMRepository.GetAnalyticsCOMInstance().SendPopUpEvent("/Trigger/PopupGoodies",cmdContent.Description,false);
									// A campaign without a logo shows no image.
									Global.alertScreenManager.ShowAlertScreen(AlertScreenManager.AlertType.SINGLE_AND_CANCEL_BUTTON, cmdContent.Title, cmdContent.Description, text, scriptSet, null, (cmdContent.Logo==null?null:cmdContent.Logo.AsTexture2D()));
									LocalGlobal.data.Vibrate();
									Global.controlCOM.HideTouchScreen();
									// Set after the alert is shown, so later frames treat the
									// popup as active.
									triggerPopupShowing = true;
								}
								else if (alertType==2)
								{
									//Make popup with Okay button showing the campaign art as logo content
									//Script lookup for setting up alert screen button, if null button will do nothing
									string[] text = new string[]{"#CM_TRIGGER_POPUP_ONLY_BUTTON"};
									Script[] scriptSet = new Script[]{popupCancel};
									if (prePopup != null)
									{
										prePopup.Run();
									}
									COMRepository.GetAnalyticsCOMInstance().SendPopUpEvent("/Trigger/PopupOnly",cmdContent.Description,false);
									Global.alertScreenManager.ShowAlertScreen(AlertScreenManager.AlertType.SINGLE_BUTTON, cmdContent.Title, cmdContent.Description, text, scriptSet, null, (cmdContent.Logo==null?null:cmdContent.Logo.AsTexture2D()));
									LocalGlobal.data.Vibrate();
									Global.controlCOM.HideTouchScreen();
									triggerPopupShowing = true;
								}
							}
						}
					}
				}
			}
		}

		if ( couponRequest != null )
		{
			// WAITING_FOR_SERVER keeps the request so it is polled again next frame. Every other
			// status ends it by clearing couponRequest.
			switch ( couponRequest.Status )
			{
			case DeliverCouponRequest.EStatus.ALREADY_DELIVERED:
			// An already delivered coupon is handled like a new delivery.
			case DeliverCouponRequest.EStatus.SUCCESS:
				CoreLogger.LogWarning(this,"Redeem Coupon Request status: "+couponRequest.Status);
				// A delivered coupon without a barcode is reported as invalid rather than started.
				if ( Global.basketCommand.GetBasketItemCoupon(couponRequest.BasketItemId).Barcode == null )
				{
					couponInvalid.Run();
				}
				else
				{
					LocalGlobal.couponManager.StartCoupon(Global.basketCommand.GetBasketItemCoupon(couponRequest.BasketItemId));
					couponSuccess.Run();
				}
				couponRequest = null;
				break;
			case DeliverCouponRequest.EStatus.CONNECTION_FAILURE:
				CoreLogger.LogWarning(this,"Redeem Coupon Request status: "+couponRequest.Status);
				couponException.Run();
				couponRequest = null;
				break;
			case DeliverCouponRequest.EStatus.WAITING_FOR_SERVER:
				break;
			default:
				CoreLogger.LogWarning(this,"Redeem Coupon Request status: "+couponRequest.Status);
				couponError.Run();
				couponRequest = null;
				break;
			}
		}
	
	}

	/// <summary>
	/// This function is responsible for determining the action to take after the user initiates an trigger popup by inspecting the button which was selected
	/// </summary>
	/// <param name="proceed">The boolean value corresponding with which button on the popup was selected by the user (true== select/proceed; false== cancel)</param>
	public void ProcessTriggerButton( bool proceed )
	{
		CoreLogger.LogDebug(this,"ProcessTriggerButton: "+proceed);
		// Field write, so the explicit removal below is what drops this campaign's triggers.
		triggerPopupShowing = false;
		if ( proceed )
		{
			RemoveCurrentCampaignTriggers();
			gotoRefreshedBasket.Run();
		}
		else
		{	RemoveCurrentCampaignTriggers();
			// We need to check whether we are on the basket page or not. If we are in a
			//triggerpopup while on the basket page then we want to refresh the basket because
			//the trigger popup has taken focus away from the basket.
			if (LocalGlobal.data.GetGlobalFloat(GlobalData.eGFloats.EGFLOAT_PAGE_INDEX) == 1)
			{
				gotoRefreshedBasket.Run();
			}
		}
		// The alert is hidden after the follow-up scripts have been started.
		Global.alertScreenManager.HideAlertScreen( AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT );		
	}
	
	/// <summary>
	/// Removes every queued trigger whose campaign matches the head's, wherever it sits, not only a
	/// leading run. The index advances only on a miss because RemoveAt shifts the next item into
	/// place. For example, campaigns [5, 7, 5, 9] become [7, 9]. On an empty list it only logs.
	/// </summary>
	private void RemoveCurrentCampaignTriggers() {
		if (_triggers.Count > 0) {
			long campaignID = _triggers[0].Content.CampaignId;
			
			//Going to accept multiple triggers for a campaign
			int index = 0;
			CoreLogger.LogDebug(this, "RemoveCurrentCampaignTriggers: Current= " + campaignID + "   numTriggers= " + _triggers.Count);
			do
			{
				if (_triggers[index].Content.CampaignId == campaignID)
				{
					CoreLogger.LogDebug(this, "Removing current trigger: " + campaignID);
					_triggers.RemoveAt(index);
				}
				else
				{
					index++;
				}
			} while (_triggers.Count > index);
		} else {
			CoreLogger.LogWarning("No triggers to remove", CoreLogger.LogTag.Untagged);
		}
	}

	/// <summary>
	/// Start the Trigger content browser flow corresponding with the type of Content
	/// </summary>
	/// <param name="con">IContent which is specified in dot(.) notation or is provided as a param</param>
	public void StartContent(BasketItemCacheId basketId, IContent con, string analyticBreadcrumb)
	{
		// basketId may be null only when content is passed in. Otherwise the content is looked up
		// from the basket.
		if ( con == null )
		{
			con = Global.basketCommand.GetContent(basketId);
		}

		CoreLogger.LogDebug( this, "Starting Content Type: " + con.ContentType );
		ResourceAvailability availability = ResourceAvailability.UNSUPPORTED_RESOURCE_TYPE;
		switch( con.ContentType )
		{
			case ContentType.COMPETITION:
				Global.basketEntryManager.showCompetitionEntry.Run();
				break;
			case ContentType.COUPON:
				// Coupon content needs the basket item to read its redemption flow.
				Global.Assert( !(basketId == null), "Must pass in basketId if there is coupon content" );
				CoreLogger.LogWarning( this, "Coupon redemption flow: " + Global.basketCommand.GetBasketItemCoupon(basketId).RedemptionFlow );
				if ( Global.basketCommand.GetBasketItemCoupon(basketId).RedemptionFlow == CouponRedemptionFlow.KEYED )
				{
					// Keyed redemption checks connectivity up front. Other flows send a delivery
					// request that Update polls.
					if ( COMRepository.GetUtilityCOMInstance().IsInternetConnected() )
					{
						couponVerifyStart.Run();
					}
					else
					{
						couponException.Run();
					}
				}
				else
				{
					SubmitCouponRequest(basketId);
					couponRequestSubmit.Run();
				}
				break;

			case ContentType.LINK:
				// Without a basket item, the event is keyed by campaign and content id instead.
				if (basketId == null) {
					Global.Assert( COMRepository.GetAnalyticsCOMInstance() != null, "Link: TaldeVex.Backend.Com.COMRepository.GetAnalyticsCOMInstance() is null" );
					COMRepository.GetAnalyticsCOMInstance().SendOpenLinkEvent( analyticBreadcrumb+"/OpenLink", con.CampaignId, con.Id, con.ContentData.Name );
				}
				else {
					Global.Assert( COMRepository.GetAnalyticsCOMInstance() != null, "Link: TaldeVex.Backend.Com.COMRepository.GetAnalyticsCOMInstance() is null" );
					COMRepository.GetAnalyticsCOMInstance().SendOpenLinkEvent( analyticBreadcrumb+"/OpenLink", basketId, con.ContentData.Name );
				}

				availability = COMRepository.GetUtilityCOMInstance().GetResourceAvailability(con.ContentData.Name);
				// Any availability other than available shows the no-internet text.
				if ( availability == ResourceAvailability.AVIALABLE )
				{
					COMRepository.GetUtilityCOMInstance().ShowWebView(con.ContentData.Name, true);
				}
				else
				{
					LocalGlobal.SetGenericPopupText("#CM_LINK_ERROR_TITLE", "#CM_LINK_ERROR_NO_INTERNET", "#CM_LINK_ERROR_BUTTON");
					genericErrorPopup.Run();
				}
				break;

			case ContentType.VIDEO:
				if (basketId == null) {
					Global.Assert( COMRepository.GetAnalyticsCOMInstance() != null, "Video: TaldeVex.Backend.Com.COMRepository.GetAnalyticsCOMInstance() is null" );
					COMRepository.GetAnalyticsCOMInstance().SendPlayVideoEvent( analyticBreadcrumb+"/PlayVideo", con.CampaignId, con.Id, con.ContentData.Name );
				} else {
					Global.Assert( COMRepository.GetAnalyticsCOMInstance() != null, "Video: TaldeVex.Backend.Com.COMRepository.GetAnalyticsCOMInstance() is null" );
					COMRepository.GetAnalyticsCOMInstance().SendPlayVideoEvent( analyticBreadcrumb+"/PlayVideo", basketId, con.ContentData.Name );
				}
				availability = COMRepository.GetUtilityCOMInstance().GetResourceAvailability(con.ContentData.Name);
				switch ( availability )
				{
				case ResourceAvailability.AVIALABLE:
					//need to buy more time for screen to close, play the movie
					PlayVideo( con.ContentData.Name );
					break;
				case ResourceAvailability.NO_INTERNET_ACCESS:
					LocalGlobal.SetGenericPopupText("#CM_VIDEO_ERROR_TITLE", "#CM_VIDEO_ERROR_NO_INTERNET", "#CM_VIDEO_ERROR_BUTTON");
					genericErrorPopup.Run();
					break;
				case ResourceAvailability.RESOURCE_NOT_FOUND:
				// Not-found and unrecognised values share the resource message.
				// UNSUPPORTED_RESOURCE_TYPE keeps its own text, since case order does not matter
				// in a switch.
				default:
					LocalGlobal.SetGenericPopupText("#CM_VIDEO_ERROR_TITLE", "#CM_VIDEO_ERROR_RESOURCE", "#CM_VIDEO_ERROR_BUTTON");
					genericErrorPopup.Run();
					break;
				case ResourceAvailability.UNSUPPORTED_RESOURCE_TYPE:
					LocalGlobal.SetGenericPopupText("#CM_VIDEO_ERROR_TITLE", "#CM_VIDEO_ERROR_UNSUPPORTED", "#CM_VIDEO_ERROR_BUTTON");
					genericErrorPopup.Run();
					break;
				}
				break;
			default:
				break;
		}
	}

	private void PlayVideo(string url)
	{
		StartCoroutine(InnerPlayVideo(url));
	}

	IEnumerator InnerPlayVideo(string url)
	{
		//Ensure video can start
		yield return new WaitForSeconds(0.5f);
		COMRepository.GetUtilityCOMInstance().PlayMovie(url, 0, true, TaldeVex.Core.Native.Utils.ScalingMode.Fill, true, true, true);
	}

	private void SubmitCouponRequest(BasketItemCacheId basketId)
	{
		couponRequest = COMRepository.GetBasketCOMInstance().RequestDeliverCoupon(basketId);
	}
}

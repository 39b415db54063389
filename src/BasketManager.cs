/*
 * Tracks which basket panel and item are active and routes a press on a basket panel.
 * BasketButtonPressed turns the panel index into a basket item id and fills the entry page. It
 * then opens registration or the entry page, or wobbles the panel's expiry text when dates block
 * the item. Awake keeps one instance as Global.basketManager.
 */
using System.Collections.Generic;
using UnityEngine;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Com;

public class BasketManager : MonoBehaviour {

	public PanelPageManager basketPanel;
	
	/// <summary>
	/// Stays -1 until a panel is pressed.
	/// </summary>
	public int activeBasketPanel = -1;
	public BasketItemCacheId activeBasketId;

	public GameObject emptyBasketFrame;
	
	public Script showBasketEntry;
	public Script showRegistration;

	void Awake ()
	{
		if( Global.basketManager != null )
		{
			DestroyObject( gameObject );
		}else{
			Global.basketManager = this;
		}	
	}

	void Start ()
	{

	}
	
	/// <summary>
	/// Returns true when the field manager or its field list is null. Otherwise every field's
	/// ShowSystem must be initialised, and the field manager must be initialised with its limits
	/// set.
	/// </summary>
	public bool PanelsInitialised()
	{
		bool initialised = true;
		if(basketPanel.fm != null && basketPanel.fm.fields != null)
		{
			foreach(GameObject button in basketPanel.fm.fields)
			{
				if(!button.GetComponent<ShowSystem>().Initialised)
				{
					initialised = false;
				}
			}

			if(!basketPanel.fm.Initialised || !basketPanel.fm.LimitsSet)
			{
				initialised = false;
			}
		}
		return initialised;
	}

	public void BasketButtonPressed(int idx)
	{
		//Get the basket item from the idx
		CoreLogger.LogDebug(this,":::: Found basket button: " + basketPanel.fm.fields[idx].name);
		activeBasketPanel = idx;

		// The panel index is used directly as an index into the item list, so panels and items
		// must share one order.
		List<BasketItemCacheId> items = Global.basketCommand.GetBasketItemsList();
		activeBasketId = items[activeBasketPanel];

		Content content = (Content)Global.basketCommand.GetContent(activeBasketId);
		long duration = Global.basketCommand.GetBlockingDuration(activeBasketId);
		// Only a blocking duration of zero or less opens the item.
		if (duration <= 0)
		{
			// The entry page is filled before the registration check, so it is ready whichever
			// page is shown next.
			Global.basketEntryManager.InitialisePage(content);

			if (content.RegistrationRequired && !Global.basketCommand.IsRegistered())
			{
				COMRepository.GetAnalyticsCOMInstance().SendDefaultSubBaskeItemPageOpenEvent("/MainMenu/Goodies/GotoRegistration",Global.basketManager.activeBasketId);
				COMRepository.GetAnalyticsCOMInstance().SendDefaultOpenSubBaskeItemPage("/MainMenu/Goodies/RegistrationStart",Global.basketManager.activeBasketId);
				showRegistration.Run();
			}
			else
			{
				COMRepository.GetAnalyticsCOMInstance().SendBasketItemPageOpenEvent("/MainMenu/Goodies/GotoContent",
				                                                                    activeBasketId, 
				                                                                    Global.basketCommand.GetStatus(activeBasketId) == BasketItemStatus.EXPIRED);
				showBasketEntry.Run();
			}
		}
		else
		{
			CoreLogger.LogWarning(this, "Blocked basket entry becuase of start/expiry date: " + content.Title);
			basketPanel.fm.fields[idx].GetComponent<BasketPanel>().expiryText.GetComponent<Scaler>().
				Scale(Scaler.eScaleStyle.ESS_WOBBLE, 1.35f, 1.0f, 1.5f);
		}
	}

	void LateUpdate()
	{
	}
}

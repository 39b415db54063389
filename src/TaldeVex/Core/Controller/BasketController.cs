using UnityEngine;
using System;
using System.Collections.Generic;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Network;
using TaldeVex.Core.Task;
using TaldeVex.Core.Tools;
using System.Linq;


namespace  TaldeVex.Core.Controller {
	
	public class BasketController : BaseController
	{
		const string STORAGE_KEY_BASKET = "BasketController.Basket";
		const string CONFIG_KEY_BASKET_RESYNCH_INTERVAL = "BasketController.Cache.ReSynch.IntervalInMillis";
		
		private StorageController storageController;
		private PlayerController playerController;
		private ScheduleController scheduleController;
		private ConfigController configController;
		private DataController dataController;
		private ContentsController contentsController;
		private AssetCacheController assetCacheController;
		private CoreController coreController;
		private AnalyticsController analyticsController;
		
		private bool initialized = false;
		
		private ICommandListener commandListener;
		
		private long counter = 0;
		private Basket basket = new Basket();
		/// <summary>
		/// One hour in milliseconds (60 × 1000 × 60 = 3,600,000). Initialize replaces it with the
		/// configured interval.
		/// </summary>
		private int basketSynchInterval = (60 * 1000) * 60 ;
		private object _padLock = new object();
		private DateTime lastSynchTime = DateTime.MinValue;
	
        
		public BasketController() {
		}

		public override void Initialize()
		{
			CoreLogger.LogInfo(this, "Basket Controller Initialized");
			
			storageController = ControllerRepository.GetStorageControllerInstance();
			playerController = ControllerRepository.GetPlayerControllerInstance();
			configController = ControllerRepository.GetConfigControllerInstance();
			dataController = ControllerRepository.GetDataControllerInstance();
			contentsController = ControllerRepository.GetContentsControllerInstance();
			scheduleController = ControllerRepository.GetScheduleControllerInstance();
			assetCacheController = ControllerRepository.GetAssetCacheControllerInstance();
			coreController = ControllerRepository.GetCoreControllerInstance ();
			// Campaign unlocks can reach the basket before InitBasketSynch, so the listener is
			// known from here on.
			commandListener = coreController.CommandListener;
			basketSynchInterval = configController.GetConfigValueInt(CONFIG_KEY_BASKET_RESYNCH_INTERVAL);
			
			// try to load basket from store
			Basket basketFromStore = LoadBasketFromStore();
			// Without a stored basket the empty default basket is kept.
			if (basketFromStore != null)
			{
				basket = basketFromStore;
			}
			
			analyticsController = ControllerRepository.GetAnalyticsControllerInstance();
			
			initialized = true;
		}
		
		public void InitBasketSynch(ICommandListener commandListener)
		{
			CoreLogger.LogInfo(this,  "Trying to Synchronize Basket");
			
			// Initialize must run first, because the repository controllers and the stored basket
			// are loaded there.
			if (!initialized)
			{
				throw new System.ApplicationException("Basket controller needs to be initialized first");
			}
			
			this.commandListener = commandListener;
			
			// An empty basket sends a command with both flags false and no ids. A non-empty one
			// sends the ids of non-deleted items and saves the basket again.
			if (basket == null || basket.Count == 0)
			{
				CoreLogger.LogDebug(this,  "Basket on the client is empty. Sent an Empty Basket Command");
				commandListener.Process(new BasketCommand(this, false, false, null));
			}
			else
			{
				List<BasketItem> basketItems = basket.BuildOrderedBasketItemsList();
				commandListener.Process(new BasketCommand(this, true, true, basket.NonDeletedBasketItemIds));
				
				// download assets for basketItems
				DownloadAllAssetsForBasketItems(basketItems);
				PersistBasket();
			}
		
			// schedule basket synch
			scheduleController.ScheduleTaskAtFixedRate(new BasketSynchTask(), "BasketSynchTask", basketSynchInterval);
		}

		public bool SynchBasket()
		{
			CoreLogger.LogInfo(this, "basket synch called");
			// Serialises synch rounds, so the SYNCHING marks of one round cannot mix with another
			// round.
			lock(_padLock) {
				ApplicationException exception = null;
				bool status = true;
				
				List<BasketItemCacheId> basketItemIdsToSend = null;
				try
				{
					basketItemIdsToSend = InnerSynchBasket();
				}
				catch (ApplicationException e1)
				{
					CoreLogger.LogWarning(this,  "Error Synching Basket with server. Exception is [" + e1 + "]");
					exception = e1;
					status = false;
				}
				
				// if the first step failed, then dont go in next step
				BasketCommand basketCommand = new BasketCommand(this, true, (basketItemIdsToSend != null), basketItemIdsToSend);
				basketCommand.Exception = exception;
				commandListener.Process(basketCommand);
				
				if (status)
				{
					// Only a successful synch moves the timestamp. BasketSynchTask uses it to skip
					// retries within 10 seconds of the last success.
					lastSynchTime = DateTime.Now;
				}
				return status;
			}
		}

		private List<BasketItemCacheId> InnerSynchBasket()
		{
			List<BasketItem> basketItems = null;
			
			// Get Basket Items for Synching
			basketItems = new List<BasketItem>(basket.Values);
			// Only items changed locally (NOTSYNCHED) are sent, and they are flagged SYNCHING
			// while the request is in flight. The result is null when no item qualifies, and that
			// null is still passed to the server call.
			List<BasketItem> basketItemsToSynch = ChangeStatus(basketItems, SynchStatus.NOTSYNCHED, SynchStatus.SYNCHING);
			
			// Synch the Basket
			Dictionary<BasketItemCacheId,BasketItem> basketItemsFromServer = null;
			try
			{
				basketItemsFromServer = dataController.GetBasketSynchData(playerController.GetApplicationId(), basketItemsToSynch);
			}
			catch 
			{
				// Put the items back to NOTSYNCHED before rethrowing so the next round sends them
				// again. Otherwise they would stay SYNCHING and be dropped as absent from a later
				// response.
				ChangeStatus(basketItemsToSynch, SynchStatus.SYNCHING, SynchStatus.NOTSYNCHED);
				throw;
			}
			
			// Update the Loaded Basket
			List<BasketItem> basketItemsFromSynchResult = null;
			List<BasketItemCacheId> basketItemsFromSynchResultIds = null;
			if (basketItemsFromServer != null)
			{
				basketItemsFromSynchResult = new List<BasketItem>(basketItemsFromServer.Values);
				basketItemsFromSynchResultIds = UpdateAllBasketItems(basketItemsFromSynchResult);
			}
			else
			{
				ChangeStatus(basketItemsToSynch, SynchStatus.SYNCHING, SynchStatus.NOTSYNCHED);
			}
			
			// Remove Basket Items not Present in the response
			RemoveBasketItemsNotPresentInServerResponse(basketItemsFromServer);
			
			basketItems = basket.BuildOrderedBasketItemsList();
			
			// download assets for basketItems
			DownloadAllAssetsForBasketItems(basketItems);
			
			PersistBasket();

			return basketItemsFromSynchResultIds;
		}

		/// <param name='basketItemsFromServer'>the basketItems returned from the server</param>
		private List<BasketItemCacheId> UpdateAllBasketItems(List<BasketItem> basketItemsFromServer) 
		{
			CoreLogger.LogInfo(this,  "Trying to Update Basket");
			
			List<BasketItemCacheId> modifiedBasketItems = null;
			if (basketItemsFromServer != null && basketItemsFromServer.Count != 0) 
			{
				bool modified = false;
				foreach (BasketItem basketItemFromServer in basketItemsFromServer) 
				{
					if (basketItemFromServer != null) 
					{
						// Only items new to the basket count as modified. Merges into existing
						// items report false, so the returned list holds just newly added ids, or
						// null when none were added.
						modified = UpdateBasketItem(basketItemFromServer);
						if (modified)
						{
							if (modifiedBasketItems == null)
							{
								modifiedBasketItems = new List<BasketItemCacheId>();
							}
							modifiedBasketItems.Add(basketItemFromServer.BasketItemId);
						}
					}
				}
			}
			return modifiedBasketItems;
		}

		public bool UpdateBasketItem(BasketItem basketItemFromServer)
		{
			if (basketItemFromServer == null)
			{
				return false;
			}
			CoreLogger.LogDebug(this,  "Trying to Update BasketItem [" + basketItemFromServer + "] to basket");
			// If the Item is in our basket then see what to do and return false
			BasketItem existingBasketItem;
			if (basket.TryGetValue(basketItemFromServer.BasketItemId, out existingBasketItem))
			{
				lock (existingBasketItem.BasketItemId)
				{
					// The server answer confirms this item's in-flight change.
					if (existingBasketItem.SynchStatus == SynchStatus.SYNCHING)
					{
						existingBasketItem.SynchStatus = SynchStatus.SYNCHED;
					}
					// A locally deleted item keeps its local state, so the pending deletion is not
					// overwritten before it reaches the server.
					if (existingBasketItem.BasketItemStatus != BasketItemStatus.DELETED) 
					{
						existingBasketItem.BasketItemId = basketItemFromServer.BasketItemId;
						existingBasketItem.BasketItemStatus = basketItemFromServer.BasketItemStatus;
						existingBasketItem.Blocked = basketItemFromServer.Blocked;
						// The entry time is taken from the server only when it was never set
						// locally.
						if (existingBasketItem.EntryTimeStamp == DateTime.MinValue)
						{
							existingBasketItem.EntryTimeStamp = basketItemFromServer.EntryTimeStamp;
						}
						// if its a trigger driven content, there can be cases when client
						// think's its read but we don't know, so we have to check here for
						// existing content and if its read then update the server info to read
						if (basketItemFromServer.Read)
						{
							existingBasketItem.Read = basketItemFromServer.Read;
						}
						if (basketItemFromServer.Consumed)
						{
							existingBasketItem.Consumed = basketItemFromServer.Consumed;
						}
						
						if (existingBasketItem.IsCoupon())
						{
							// The server's coupon is used only when the local item has no coupon
							// code yet. A code already delivered locally is kept.
							if (existingBasketItem.Coupon == null ||
								string.IsNullOrEmpty(existingBasketItem.Coupon.CouponCode))
							{
								existingBasketItem.Coupon = basketItemFromServer.Coupon;
							}
						}
					}
				}
				// An existing item is merged in place and reported as unmodified, even when fields
				// changed.
				return false;
			}

			// set the synch status
			basketItemFromServer.SynchStatus = SynchStatus.SYNCHED;
			
			// add the basket to the basket
			basket.AddOrReplace(basketItemFromServer, false);
			// Asset download for a new item runs on its own thread and is not awaited.
			new System.Threading.Thread(new System.Threading.ThreadStart(
				() => contentsController.GetContentAssets((Content)basketItemFromServer.Content)
				)).Start();
			return true;
		}
	
		/// <param name='basketItemsFromServer'>basketItemsFromServer contains only 
		/// those basketItems that were returned from the server</param>
		private void RemoveBasketItemsNotPresentInServerResponse(
			Dictionary<BasketItemCacheId, BasketItem> basketItemsFromServer) 
		{
			// The values are copied so that items can be removed from the basket while looping.
			List<BasketItem> existingBasketItems = new List<BasketItem>(basket.Values);
			if (existingBasketItems.Count != 0) 
			{
				foreach (BasketItem existingBasketItem in existingBasketItems) 
				{
					// NOTSYNCHED items are kept even when the server omitted them, because their
					// local change (read, deletion) has not been sent yet.
					lock (existingBasketItem.BasketItemId)
					{
						if ((basketItemsFromServer == null || 
							!basketItemsFromServer.ContainsKey(existingBasketItem.BasketItemId)))
						{
							if (existingBasketItem.SynchStatus == SynchStatus.SYNCHED
								|| existingBasketItem.SynchStatus == SynchStatus.SYNCHING)
							{
								basket.Remove(existingBasketItem.BasketItemId);
							}
						}
					}
				}
			}
		}

		private List<BasketItem> ChangeStatus(List<BasketItem> basketItems, SynchStatus fromStatus, SynchStatus toStatus) 
		{
			// Returns null for a no-op transition, a null list, or when no item was in fromStatus.
			// Only items whose status actually moved are returned.
			if (fromStatus == toStatus || basketItems == null) 
			{
				return null;
			}
			
			List<BasketItem> itemsStatusChanged = null;
			foreach (BasketItem basketItem in basketItems) 
			{
				lock (basketItem.BasketItemId)
				{					
					if (basketItem.SynchStatus == fromStatus)
					{
						if (itemsStatusChanged == null) 
						{
							itemsStatusChanged = new List<BasketItem>();
						}
						basketItem.SynchStatus = toStatus;
						itemsStatusChanged.Add(basketItem);
					}
				}
			}
			return itemsStatusChanged;
		}

		private bool SynchBasketTest(ICommandListener commandListener)
		{
			for (int i = 0; i < 1; i++) 
			{
				BasketItem basketItem = CreateBasketItem(
					true/*redeemed*/, 
					BasketItemStatus.ACTIVE/*status*/, 
					false/*read*/, 
					1L/*contentId*/, 
					"Skyfall"/*contentTitle*/, 
					"Win tickets to the latest Bond film.\n\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE"/*contentDesc*/, 
					false/*sharable*/, 
					"http://news.bbcimg.co.uk/media/images/65168000/jpg/_65168775_skyfall1_464ap.jpg"/*contentImageUri*/, 
					0/*unlockAfterInMin*/, 
					false/*redemptionRequired*/, 
					DateTime.Now.AddMinutes(2 - i*4)/*contentStartDate*/, 
					DateTime.Now.AddMinutes(10)/*contentEndDate*/, 
					"http://www.standard.co.uk/panewsfeeds/article8433972.ece/ALTERNATES/w460/Skyfall,+Daniel+Craig's+latest+outing+as+James+Bond,+has+been+an+international+box-office+smash"/*logoUri*/, 
					false/*registrationRequired*/, 
					"Terms and conditions"/*termsAndConditions*/, 
					DateTime.Now.AddMinutes(-5)/*triggerTime*/
					);
				BasketItem basketItem2 = CreateBasketItem(
					false/*redeemed*/, 
					BasketItemStatus.ACTIVE/*status*/, 
					false/*read*/, 
					2L/*contentId*/, 
					"Life of Pi"/*contentTitle*/, 
					"Experience the thrill of playing with a real Bengal Tiger.\n\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE"/*contentDesc*/, 
					false/*sharable*/, 
					"http://static.guim.co.uk/sys-images/Guardian/About/General/2012/9/30/1349011068043/Suraj-Sharma-and-tiger-in-009.jpg"/*contentImageUri*/, 
					0/*unlockAfterInMin*/, 
					true/*redemptionRequired*/, 
					DateTime.Now.AddMinutes(-500)/*contentStartDate*/, 
					DateTime.Now.AddMinutes(10)/*contentEndDate*/, 
					"http://cdn.pastemagazine.com/www/articles/life%20of%20pi%20lead.jpg?1348579048"/*logoUri*/, 
					false/*registrationRequired*/, 
					"this is the terms and contiion text for this content"/*termsAndConditions*/, 
					DateTime.Now.AddMinutes(-10)/*triggerTime*/
					);
				BasketItem basketItem3 = CreateBasketItem(
					false/*redeemed*/, 
					BasketItemStatus.ACTIVE/*status*/, 
					false/*read*/, 
					3L/*contentId*/, 
					"Star Trek Into Darkness"/*contentTitle*/, 
					"Win a ride on the Starship Enterprise.\n\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE"/*contentDesc*/, 
					false/*sharable*/, 
					"http://www.treknews.net/wp-content/uploads/2013/04/star-trek-into-darkness-3d-trailer.jpg"/*contentImageUri*/, 
					0/*unlockAfterInMin*/, 
					true/*redemptionRequired*/, 
					DateTime.Now.AddMinutes(-500)/*contentStartDate*/, 
					DateTime.Now.AddMinutes(-10 + i*40)/*contentEndDate*/, 
					"http://cdn.pocket-lint.com/images/JxM3/star-trek-into-darkness-trailer-0.jpg?20121206-185039"/*logoUri*/, 
					false/*registrationRequired*/, 
					""/*termsAndConditions*/, 
					DateTime.Now.AddMinutes(10)/*triggerTime*/
					);
				BasketItem basketItem4 = CreateBasketItem(
					false/*redeemed*/, 
					BasketItemStatus.ACTIVE/*status*/, 
					false/*read*/, 
					4L/*contentId*/, 
					"The quick brown fox jumps over the lazy dog. "/*contentTitle*/, 
					"The quick brown fox jumps over the lazy dog.\n\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE\n" +
					"TESTLINE\nTESTLINE\nTESTLINE\nTESTLINE"/*contentDesc*/, 
					false/*sharable*/, 
					"http://www.treknews.net/wp-content/uploads/2013/04/star-trek-into-darkness-3d-trailer.jpg"/*contentImageUri*/, 
					0/*unlockAfterInMin*/, 
					false/*redemptionRequired*/, 
					DateTime.Now.AddMinutes(600 - i*800)/*contentStartDate*/, 
					DateTime.Now.AddMinutes(10000)/*contentEndDate*/, 
					"http://cdn.pocket-lint.com/images/JxM3/star-trek-into-darkness-trailer-0.jpg?20121206-185039"/*logoUri*/, 
					false/*registrationRequired*/, 
					""/*termsAndConditions*/, 
					DateTime.Now.AddMinutes(10)/*triggerTime*/
					);
				BasketItem couponBasketItem1 = CreateBasketItemCoupon(
					false/*redeemed*/, 
					BasketItemStatus.ACTIVE/*status*/, 
					false/*read*/, 
					5L/*contentId*/, 
					"Competition Winner"/*contentTitle*/, 
					"You have won something\n" +
					"TEST\nTEST\nTEST\nTEST\nTEST\nTEST\nTEST\n" +
					"TEST\nTEST\nTEST\nTEST\nTEST\nTEST"/*contentDesc*/, 
					false/*sharable*/, 
					"http://www.treknews.net/wp-content/uploads/2013/04/star-trek-into-darkness-3d-trailer.jpg"/*contentImageUri*/, 
					0/*unlockAfterInMin*/, 
					false/*redemptionRequired*/, 
					DateTime.Now.AddMinutes(600 - i*800)/*contentStartDate*/, 
					DateTime.Now.AddMinutes(10000)/*contentEndDate*/, 
					"http://cdn.pocket-lint.com/images/JxM3/star-trek-into-darkness-trailer-0.jpg?20121206-185039"/*logoUri*/, 
					false/*registrationRequired*/, 
					"TERMS ARE THIS"/*termsAndConditions*/, 
					DateTime.Now.AddMinutes(-1)/*triggerTime*/
					);
				BasketItem couponBasketItem2 = CreateBasketItemCoupon(
					false/*redeemed*/, 
					BasketItemStatus.ACTIVE/*status*/, 
					false/*read*/, 
					6L/*contentId*/, 
					"COUPON Winner"/*contentTitle*/, 
					"You have won some COUPON\n" +
					"TEST\nTEST\nTEST\nTEST\nTEST\nTEST\nTEST\n" +
					"TEST\nTEST\nTEST\nTEST\nTEST\nTEST"/*contentDesc*/, 
					false/*sharable*/, 
					"http://www.treknews.net/wp-content/uploads/2013/04/star-trek-into-darkness-3d-trailer.jpg"/*contentImageUri*/, 
					0/*unlockAfterInMin*/, 
					false/*redemptionRequired*/, 
					DateTime.Now.AddMinutes(600 - i*800)/*contentStartDate*/, 
					DateTime.Now.AddMinutes(10000)/*contentEndDate*/, 
					"http://cdn.pocket-lint.com/images/JxM3/star-trek-into-darkness-trailer-0.jpg?20121206-185039"/*logoUri*/, 
					true/*registrationRequired*/, 
					"TERMS ARE THIS AND THAT"/*termsAndConditions*/, 
					DateTime.Now.AddMinutes(-1)/*triggerTime*/
					);
				basket.AddOrReplace(basketItem, true);
				basket.AddOrReplace(basketItem2, true);
				basket.AddOrReplace(basketItem3, true);
				basket.AddOrReplace(basketItem4, true);
				basket.AddOrReplace(couponBasketItem1, true);
				basket.AddOrReplace(couponBasketItem2, true);
				
				Debug.LogError(basketItem);
				Debug.LogError(basketItem2);
				Debug.LogError(basketItem3);
				Debug.LogError(basketItem4);
				Debug.LogError(couponBasketItem1);
				Debug.LogError(couponBasketItem2);
			}
			
			// download assets for basketItems
			DownloadAllAssetsForBasketItems(new List<BasketItem>(basket.Values));
			
			commandListener.Process(new BasketCommand(this, true, true, basket.NonDeletedBasketItemIds));

			return true;
		}
		
		private BasketItem CreateBasketItemCoupon(bool redeemed, 
												  BasketItemStatus status, 
												  bool read, 
												  long contentId, 
												  string contentTitle, 
												  string contentDesc, 
												  bool sharable,				
												  string contentImageUri, 
												  int unlockAfterInMin,
												  bool redemptionRequired,
												  DateTime contentStartDate,
												  DateTime contentEndDate,
												  string logoUri,
												  bool registrationRequired,
												  string termsAndConditions,
												  DateTime triggerTime)
		{
			BasketItem basketItem = CreateBasketItem(ContentType.COUPON,
													 redeemed,
													 status,
													 read,
													 contentId,
													 contentTitle,
													 contentDesc,
													 sharable,
													 contentImageUri,
													 unlockAfterInMin,
													 redemptionRequired,
													 contentStartDate,
													 contentEndDate,
													 logoUri,
													 registrationRequired,
													 termsAndConditions,
													 triggerTime);
			Coupon coupon = new Coupon();
			coupon.CouponCode = "71MJ6J1J0MVX2IQYEV04D1";
			coupon.RepresentationFormat = RepresentationFormat.CODE_128;
			coupon.RedeemStatus = RedeemStatus.DELIVERED;
			basketItem.Coupon = coupon;
			return basketItem;
		}
		
		private BasketItem CreateBasketItem(bool redeemed, 
											BasketItemStatus status, 
											bool read, 
											long contentId, 
											string contentTitle, 
											string contentDesc, 
											bool sharable,				
											string contentImageUri, 
											int unlockAfterInMin,
											bool redemptionRequired,
											DateTime contentStartDate,
											DateTime contentEndDate,
											string logoUri,
											bool registrationRequired,
											string termsAndConditions,
											DateTime triggerTime)
		{
			return CreateBasketItem(ContentType.TEXT,
									redeemed,
									status,
									read,
									contentId,
									contentTitle,
									contentDesc,
									sharable,				
									contentImageUri, 
									unlockAfterInMin,
									redemptionRequired,
									contentStartDate,
									contentEndDate,
									logoUri,
									registrationRequired,
									termsAndConditions,
									triggerTime);
		}

		private BasketItem CreateBasketItem(ContentType contentType,
											bool redeemed, 
											BasketItemStatus status, 
											bool read, 
											long contentId,
											string contentTitle, 
											string contentDesc, 
											bool sharable,				
											string contentImageUri, 
											int unlockAfterInMin,
											bool redemptionRequired,
											DateTime contentStartDate,
											DateTime contentEndDate,
											string logoUri,
											bool registrationRequired,
											string termsAndConditions,
											DateTime triggerTime)
		{
			string id = Guid.NewGuid().ToString();
			BasketItem basketItem = new BasketItem(id, counter++);
			basketItem.BasketItemId.MultipleAllowed = true;
			basketItem.BasketItemId.ContentId = contentId;
			basketItem.BasketItemStatus = status;
			basketItem.Consumed = redeemed;
			basketItem.Read = read;
			basketItem.EntryTimeStamp = triggerTime;
			
			IContent content = new Content();
			content.ContentType = contentType;
			content.Id = contentId;
			content.Title = contentTitle;
			content.Description = contentDesc;
			content.Sharable = sharable;
			content.UnlockAfterInMin = unlockAfterInMin;
			content.RedemptionRequired = redemptionRequired;
			content.StartDate = contentStartDate;
			content.EndDate = contentEndDate;
			content.Logo = new Asset(logoUri, AssetType.IMAGE, null);
			content.RegistrationRequired = registrationRequired;
			content.ContentImage = new Asset(contentImageUri, AssetType.IMAGE, null);
			content.TermsAndConditions = termsAndConditions;
			content.AllowMultiple = true;
			basketItem.Content = content;
			
			return basketItem;
		}

		/// <summary>
		/// Gets the ordered BasketItems list .
		/// </summary>
		/// <returns>
		/// The ids of the non deleted basket items.
		/// </returns>
		public List<BasketItemCacheId> GetOrderedBasketItemsList()
		{
			// Returns the basket's list of non-deleted item ids, read under the basket lock that
			// DeleteBasketItem and SetRead also take.
			lock (basket)
			{
				return basket.NonDeletedBasketItemIds;
			}
		}


		public List<BasketItemCacheId> UnlockBasketItemsForGame(Campaign campaign, CampaignTrigger trigger, 
			DateTime triggerTime, List<Answer> playerAnswers)
		{
			CoreLogger.LogInfo(this, 
				"Basket Unlocked Item for Game Campaign Called for campaign with Id [" + 
				((campaign == null) ? "null" : campaign.CampaignId.ToString()) + "]");
			
			List<BasketItemCacheId> basketItemCacheIds = null;
			// Only GAME campaigns with at least one content are handled. Anything else returns
			// null without notifying.
			if (campaign != null && campaign.CampaignType == CampaignType.GAME && campaign.Contents != null && campaign.Contents.Count > 0)
			{
				Dictionary<string, Answer> playerAnswersMap = null;
				int correctAnswerCount = 0;
				if (playerAnswers != null && playerAnswers.Count > 0)
				{
					foreach (Answer playerAnswer in playerAnswers)
					{
						if (playerAnswersMap == null)
						{
							playerAnswersMap = new Dictionary<string, Answer>();
						}
						// Keys are 1-based question numbers (sequence number + 1), which is the
						// numbering used in prize codes. Two answers with the same sequence number
						// make Dictionary.Add throw.
						playerAnswersMap.Add((playerAnswer.QuestionSequenceNumber + 1).ToString(), playerAnswer);
						if (playerAnswer.Success != null)
						{
							if (playerAnswer.Success.Value)
							{
								correctAnswerCount ++;
							}
						}
					}
				}
				BasketItem basketItem = null;
				bool status = false;
				Content koContent = null;
				List<IContent> contents = new List<IContent>();
				List<bool> statuses = new List<bool>();
				foreach (Content content in campaign.Contents.Values)
				{
					status = false;
					basketItem = null;
					switch (content.PrizeAwardingGroup)
					{
						case PrizeAwardingGroupType.ONE2ONE:
							if (playerAnswersMap != null)
							{
								// A prize code of "0" unlocks the content whatever the answers
								// were, as long as any answers were given.
								if ("0".Equals(content.PrizeCode.Trim()))
								{
									status = UnlockBasketItem(content, trigger, triggerTime, out basketItem);
								}
								else
								{
									Answer correctAnswer;
									// Otherwise the prize code names one 1-based question, and the
									// content unlocks only if that answer succeeded.
									if (playerAnswersMap.TryGetValue(content.PrizeCode, out correctAnswer) && correctAnswer != null)
									{
										if (correctAnswer.Success != null)
										{
											if (correctAnswer.Success.Value)
											{
												status = UnlockBasketItem(content, trigger, triggerTime, out basketItem);
											}
										}
									}
								}
							}
							break;
						case PrizeAwardingGroupType.SUBSETCORRECT:
							if (GetSubSetCorrect(playerAnswersMap, content.PrizeCode, correctAnswerCount))
							{
								status = UnlockBasketItem(content, trigger, triggerTime, out basketItem);
							}
							break;
						// Knockout content is not unlocked inside the loop. Only the last matching
						// knockout content is kept, and it is unlocked after every other content.
						case PrizeAwardingGroupType.ONKNOCKOUT:
							Answer koAnswer; 
							if (playerAnswersMap != null && playerAnswersMap.TryGetValue(content.PrizeCode, out koAnswer) && koAnswer != null)
							{
								if (koAnswer.Success != null)
								{
									if (koAnswer.Success.Value)
									{
										koContent = content;
									}
								}
							}
							break;
					}
					if (status && basketItem != null)
					{
						if (basketItemCacheIds == null)
						{
							basketItemCacheIds = new List<BasketItemCacheId>();
						}
						basketItemCacheIds.Add(basketItem.BasketItemId);
					}
					// An item already in the basket comes back with status false and is still
					// notified as not newly unlocked. A POPUP content has no basket item and is
					// notified with the campaign content.
					if (basketItem != null)
					{
						contents.Add(basketItem.Content);
						statuses.Add(status);
					}
					else if (status)
					{
						contents.Add(content);
						statuses.Add(status);
					}
				}
				// handle knock out item
				if (koContent != null)
				{
					status = UnlockBasketItem(koContent, trigger, triggerTime, out basketItem);
					if (status && basketItem != null)
					{
						if (basketItemCacheIds == null)
						{
							basketItemCacheIds = new List<BasketItemCacheId>();
						}
						basketItemCacheIds.Add(basketItem.BasketItemId);
					}
					if (basketItem != null)
					{
						contents.Add(basketItem.Content);
						statuses.Add(status);
					}
					else if (status)
					{
						contents.Add(koContent);
						statuses.Add(status);
					}
				}
				
				// this is to prevent multiple popups from coming in case of content from migration
				if (!(trigger.ActualEvent is MigrationEvent))
				{
					// Notifications go out in reverse unlock order, so the knockout item, added
					// last, is notified first.
					for (int i = contents.Count - 1; i > -1; i--)
					{
						contentsController.NotifyContentUnlocked(commandListener, contents[i], statuses[i]);
					}
				}
				
				// The basket is saved and the listener told only when at least one item was newly
				// added.
				if (basketItemCacheIds != null)
				{
					BasketCommand basketCommand = new BasketCommand(this, true, true, basketItemCacheIds);
		    		commandListener.Process(basketCommand);
		    		
		    		PersistBasket();
				}
			}
			return basketItemCacheIds;
		}

		private bool GetSubSetCorrect(Dictionary<string, Answer> playerAnswersMap, string prizeCode, int correctAnswerCount)
		{
			if (string.IsNullOrEmpty(prizeCode))
			{
				return false;
			}
			try
			{
				prizeCode = prizeCode.Trim();
				int totalCorrectAnswerSubSet = -1;
				// The prize code has the form "total" or "total[q1,q2,...]". For "2[1,3]": total
				// is 2, and the text between the brackets is "1,3", cut by dropping the trailing
				// character. It unlocks when both questions 1 and 3 were answered correctly.
				int bracketIndex = prizeCode.IndexOf('[');
				string subSetCorrectStr = null;
				if (bracketIndex > -1)
				{
					totalCorrectAnswerSubSet = Int32.Parse(prizeCode.Substring(0, bracketIndex).Trim());
					subSetCorrectStr = prizeCode.Substring(bracketIndex + 1, prizeCode.Length - 2 - bracketIndex).Trim();
				}
				else
				{
					totalCorrectAnswerSubSet = Int32.Parse(prizeCode);
				}
				// A total of 0 unlocks without looking at any answers.
				if (totalCorrectAnswerSubSet == 0)
				{
					return true;
				}
				if (playerAnswersMap == null || playerAnswersMap.Count < 1)
				{
					return false;
				}
				if (string.IsNullOrEmpty(subSetCorrectStr))
				{
					// Without a bracket list, the whole trimmed code must equal the overall count
					// of correct answers. For example, "3" matches when exactly 3 answers
					// succeeded.
					return prizeCode.Equals(correctAnswerCount.ToString());
				}
				string[] subSetCorrectArr = subSetCorrectStr.Split(',');
				int correctAnswersFromPlayer = 0;
				Answer  playerAnswer = null;
				foreach (string subSetAnswer in subSetCorrectArr)
				{
					if (playerAnswersMap.TryGetValue(subSetAnswer.Trim(), out playerAnswer) && playerAnswer != null)
					{
						if (playerAnswer.Success != null)
						{
							if (playerAnswer.Success.Value)
							{
								correctAnswersFromPlayer ++;
							}
						}
					}
				}
				// The match must be exact: more correct answers in the subset than the total does
				// not unlock.
				if (correctAnswersFromPlayer == totalCorrectAnswerSubSet)
				{
					return true;
				}
			}
			catch (ApplicationException)
			{
				return false;
			}
			return false;			
		}
		
		/// <summary>
		/// Unlock basket item for a Broadcast campaign.
		/// </summary>
		/// <returns>
		/// The basketItemId of the newly Unlocked basket item.
		/// </returns>
		/// <param name='campaign'>
		/// Campaign for which a basket item should be unlocked.
		/// </param>
		/// <param name='trigger'>
        /// Trigger which should unlock the basketItem
        /// </param>
        /// <param name="triggerTime">
        /// Time at which this event occured
        /// </param>
		public List<BasketItemCacheId> UnlockBasketItemsForCampaign(Campaign campaign, CampaignTrigger trigger, DateTime triggerTime)
		{
			CoreLogger.LogInfo(this, 
			    "Basket Unlocked Item for Campaign Called for campaign with Id [" 
                    + ((campaign == null) ? "null" : campaign.CampaignId.ToString()) + "]");

			// Returns null without notifying when the campaign has no contents.
			if (campaign == null || campaign.Contents == null || campaign.Contents.Count == 0)
			{
				CoreLogger.LogError(this, "Campaign is null cannot unlock any content");
				return null;
			}
			BasketItem basketItem = null;
			List<BasketItemCacheId> basketItemCacheIds = null;
			bool status = false;
			List<IContent> contents = new List<IContent>();
            List<bool> statuses = new List<bool>();
			foreach (Content content in campaign.Contents.Values) 
            {
				status = UnlockBasketItem(content, trigger, triggerTime, out basketItem);
				if (status && basketItem != null)
				{
					if (basketItemCacheIds == null)
					{
						basketItemCacheIds = new List<BasketItemCacheId>();
					}
					basketItemCacheIds.Add(basketItem.BasketItemId);
				}
				// For an ALWAYS trigger, content that allows only one copy and is already in the
				// basket is skipped silently, with no popup.
				if (trigger != null && trigger.TriggerType == TriggerType.ALWAYS && !status 
					&& content != null && !content.AllowMultiple)
			    {
				    CoreLogger.LogDebug(this, "Item Already Unlocked");
				}
				else if (basketItem != null)
				{
					contents.Add(basketItem.Content);
					statuses.Add(status);
				}
				else if (status)
				{
					contents.Add(content);
					statuses.Add(status);
				}
			}
			// this is to prevent multiple popups from coming in case of content from migration
			if (!(trigger.ActualEvent is MigrationEvent))
			{
				for (int i = contents.Count - 1; i > -1; i--)
				{
					contentsController.NotifyContentUnlocked(commandListener, contents[i], statuses[i]);
				}
			}
			// Save and report only when something was newly added.
			if (basketItemCacheIds != null)
			{
	    		BasketCommand basketCommand = new BasketCommand(this, true, true, basketItemCacheIds);
	    		commandListener.Process(basketCommand);
	    		PersistBasket();
			}
			return basketItemCacheIds; 
		}
		
		private bool UnlockBasketItem(Content content, CampaignTrigger trigger, DateTime triggerTime, 
			out BasketItem basketItem)
		{
			CoreLogger.LogInfo(this,  "New Basket Item Unlocked with Content [" + 
				((content == null) ? "null" : content.ToString()) + "]");
			basketItem = null;
			if (content == null || trigger == null)
			{
				CoreLogger.LogError(this,  "Content or Trigger is null. Cannot create the basket Item");
				return false;
			}

			// check gender
			Player.GenderChoice playerGender = ControllerRepository.GetPlayerControllerInstance().GetPlayerGender();
			
			CoreLogger.LogInfo("GENDER: playerGender = " + playerGender + ", contentGender = " + content.GenderGroup, 
				CoreLogger.LogTag.Untagged);
			
			// Only an explicit opposite gender blocks the item. Content without a gender group, or
			// a player without a gender, passes.
			if (content.GenderGroup == GenderType.MALE && playerGender == Player.GenderChoice.FEMALE)
			{
				CoreLogger.LogInfo(this,  "Content gender does not match player gender. Will not create the Basket Item");
				return false;
			}
			else if (content.GenderGroup == GenderType.FEMALE && playerGender == Player.GenderChoice.MALE)
			{
				CoreLogger.LogInfo(this,  "Content gender does not match player gender. Will not create the Basket Item");
				return false;
			}
			
			DateTime serverTime;
			// Dates are checked against server time, not device time.
			var currentOffsetRetriever =  playerController.GetServerTime(null, out serverTime);
			// Migrated content skips the start and end window, so expired campaign content can
			// still be restored.
			if (!(trigger.ActualEvent is MigrationEvent))
			{
				// The start date is inclusive and the end date exclusive. Content ending exactly
				// at the server time is refused.
				if (content.StartDate > serverTime || content.EndDate <= serverTime)
				{
					CoreLogger.LogWarning(this,  "Content start date [" + content.StartDate + 
						"] is in future or Content is EndDate [" +  content.EndDate + 
						"] is Passed. Not unlocking the content");
					return false;
				}
			}
			// if action type is just popup then send a command to popup the link
			if (content.ActionType == ActionType.POPUP)
			{
				return true;
			}
			// Create Basket Item
			basketItem = new BasketItem(Guid.NewGuid().ToString(), content.Id, content.AllowMultiple);
			
			// if item is already present in the basket then we dont need to modify the basket
			BasketItem existingInBasketItem;
			// When the id already exists, the existing item is handed back with false, so callers
			// can notify it as already present.
			if (basket.TryGetValue(basketItem.BasketItemId, out existingInBasketItem) && existingInBasketItem != null)
			{
				basketItem = existingInBasketItem;
				return false;
			}
			// Entry time defaults to server time, and migrated items replace it below with the
			// trigger time.
			basketItem.EntryTimeStamp = serverTime;
			// populate content, trigger and trigger time for this content item
			basketItem.Content = content;
			basketItem.Trigger = trigger;
			basketItem.TriggerTime = triggerTime;
			
			// expiry date, read and is blocked flag
			if (trigger.ActualEvent is MigrationEvent)
			{
				basketItem.EntryTimeStamp = triggerTime;
				basketItem.ExpiryDate = ((MigrationEvent)trigger.ActualEvent).ExpiryDate;
				// Migrated items arrive already read, so they raise no unread state.
				basketItem.Read = true;
			}
			else if (content.InBasketExpiryTime > 0)
			{
				basketItem.ExpiryDate = basketItem.EntryTimeStamp.AddMinutes(content.InBasketExpiryTime);
			}
			else
			{
				basketItem.ExpiryDate = content.EndDate;
			}

			// check if the content has unlock after set, if it does then set the Blocked to true. 
			// The BasketItem's blocked property still needs to be setup if the unlockafter 
			// property is set to zero, since the earlier content could be setup to be 
			// blocked and then this content could be setup with unlockAfterInMin is zero 
			// and in this scenario we'll end up with the content in blocked state, which 
			// shouldn't be the case
			if (content.UnlockAfterInMin > 0)
			{
				basketItem.Blocked = true;
			}
			
			// if Content is of the Type Coupon then we have to setup the Coupon Object
			if (content.ContentType == ContentType.COUPON)
			{
				Coupon coupon = new Coupon();
				// A migrated coupon that carries a code is restored as delivered and scanned in
				// CODE_128. All other coupons start ABSENT, with no code, and use the content's
				// format and flow.
				if (trigger.ActualEvent is MigrationEvent && 
					!string.IsNullOrEmpty(((MigrationEvent)trigger.ActualEvent).CouponCode))
				{
					coupon.RedeemStatus = RedeemStatus.DELIVERED;
					coupon.RepresentationFormat = RepresentationFormat.CODE_128;
					coupon.CouponCode = ((MigrationEvent)trigger.ActualEvent).CouponCode;
					coupon.RedemptionFlow = CouponRedemptionFlow.SCANNED;
				}
				else
				{
					coupon.RedeemStatus = RedeemStatus.ABSENT;
					coupon.RepresentationFormat = content.RepresentationFormat;
					coupon.RedemptionFlow = content.CouponRedemptionFlow;
				}
				
				basketItem.Coupon = coupon;
			}
			// Assets are requested before the item is added to the basket.
			contentsController.GetContentAssets(content);
				
			// add it in basket
			bool status = basket.AddOrReplace(basketItem, !(trigger.ActualEvent is MigrationEvent));

			// Sending an analytics event for whether the content got unlocked or not
			analyticsController.SendUnlockEvent(content.CampaignId,
			                                    trigger.TriggerId,
			                                    content.Id,
			                                    status);
			return status;
		}
		

		/// <summary>
		/// Deletes the basket item.
		/// </summary>
		/// <returns>
		/// true if deleted successfully.
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		/// <param name='markDeleted'>
		/// true if should only mark deleted so it can be synched with the server otherwise basket item is deleted from 
		/// the basket
		/// </param>
		public bool DeleteBasketItem(BasketItemCacheId basketItemId, bool markDeleted)
		{
			lock (basket)
			{
				CoreLogger.LogInfo(this,  "Trying to delete item from the basket using basketItemId[" + basketItemId 
					+ "],markDeleted[" + markDeleted + "]");
				bool status = false;
				BasketItem basketItem = null;
				if (basketItemId == null || !basket.TryGetValue(basketItemId, out basketItem) || basketItem == null)
				{
					return false;
				}
				// A soft delete keeps the item as DELETED and NOTSYNCHED so the next synch sends
				// the deletion. Until then, the removal of items absent from the server leaves it
				// alone.
				if (markDeleted)
				{
					basketItem.BasketItemStatus = BasketItemStatus.DELETED;
					basketItem.SynchStatus = SynchStatus.NOTSYNCHED;
					basket.MarkDeleted(basketItem.BasketItemId);
					status = true;
				}
				else if (basket.Remove(basketItem.BasketItemId) != null)
				{
					status = true;
				}
				// Storage is written only when something actually changed.
				if (status)
				{
					PersistBasket();
				}
				return status;
			}
		}

		/// <summary>
		/// Gets the content for basket item with id basketItemId.
		/// </summary>
		/// <returns>
		/// The IContent in the basket with id basketItemId.
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public IContent GetContent(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(
				this,
				"Trying to get IContent for the basketItemId[" + basketItemId + "]");
			if (basketItemId == null)
			{
				return null;
			}
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
                lock (basketItem)
                {
                    if (basketItem != null)
                    {
                        return basketItem.Content;
                    }
                }
			}
			return null;
		}

		/// <summary>
		/// Determines whether the BasketItem with id basketItemId is consumed.
		/// </summary>
		/// <returns>
		/// <c>true</c> if is consumed the specified basketItemId; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public bool IsConsumed(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(
				this, 
				"Checking BasketItem with basketItemId[" + basketItemId + "] is Redeemed");
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
                lock (basketItem)
                {
                    if (basketItem != null)
                    {
                        return basketItem.Consumed;
                    }
                }
			}
			return false;
		}
		
		/// <summary>
		/// Determines whether the BasketItem with id basketItemId is read.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the specified basketItemId is read; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public bool IsRead(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(
				this, 
				"Checking BasketItem with basketItemId[" + basketItemId + "] is Read");
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
                lock (basketItem)
                {
                    if (basketItem != null && basketItem.Content != null)
                    {
                        return basketItem.Read;
                    }
                }
			}
			return false;
		}
		
		/// <summary>
		/// Puts a basket item in read state
		/// </summary>
		/// <returns><c>true</c> if put in read state successfully, <c>false</c> otherwise.</returns>
		/// <param name="basketItemId">Basket item identifier.</param>
		public bool SetRead(BasketItemCacheId basketItemId)
		{
			lock (basket)
			{
				CoreLogger.LogInfo(
					this, 
					"Trying to set BasketItem with basketItemId[" + basketItemId + "] is Read");
				BasketItem basketItem = null;
				if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
				{
					basketItem.Read = true;
					// change the status to notsynched, so that sending this info to the server becomes mandatory
					basketItem.SynchStatus = SynchStatus.NOTSYNCHED;
					PersistBasket();
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Determines whether the BasketItem with id basketItemId is a Coupon.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the specified basketItemId is a coupon; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public bool IsCoupon(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(this,  "Checking BasketItem with basketItemId[" + basketItemId + "] is coupon content");
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
                lock (basketItem)
                {
                    if (basketItem != null)
                    {
                        return basketItem.IsCoupon();
                    }
                }
			}
			return false;
		}

		/// <summary>
		/// Gets the Coupon for the basket item with id basketItemId.
		/// </summary>
		/// <returns>The coupon contained in the basket item.</returns>
		/// <param name="basketItemId">Basket item identifier.</param>
		/// <exception cref="InvalidOperationException">If Basket item is null, not a coupon or does not contain a coupon</exception>
		public Coupon GetBasketItemCoupon(BasketItemCacheId basketItemId)
		{
			BasketItem basketItem = GetCouponBasketItem(basketItemId);
			if (basketItem == null)
			{
				// Thrown when the item is missing, is not a coupon, or has no coupon object.
				throw new InvalidOperationException("BasketItem is null or not a coupon, " + 
					"or does not have a coupon.");
			}
			return basketItem.Coupon;
		}

		private BasketItem GetCouponBasketItem(BasketItemCacheId basketItemId)
		{
			BasketItem basketItem = null;
			if (!basket.TryGetValue(basketItemId, out basketItem))
			{
				return null;
			}
			if (basketItem == null)
			{
				return null;
			}
			if (!basketItem.IsCoupon())
			{
				return null;
			}
			if (basketItem.Coupon == null)
			{
				return null;
			}
			return basketItem;
		}
		
		private BasketItem GetBasketItem(BasketItemCacheId basketItemId)
		{
			BasketItem basketItem = null;
			if (!basket.TryGetValue(basketItemId, out basketItem))
			{
				return null;
			}
			if (basketItem == null)
			{
				return null;
			}
			return basketItem;
		}
		
		/// <summary>
		/// Gets the SynchStatus for the basket item with id basketItemId
		/// </summary>
		/// <returns>the SynchStatus</returns>
		/// <param name="basketItemId">Basket item identifier.</param>
		public SynchStatus GetSyncStatus(BasketItemCacheId basketItemId)
		{
			BasketItem basketItem = GetBasketItem(basketItemId);
			if (basketItem == null)
			{
				// A missing item has no local change waiting to be sent.
				return SynchStatus.SYNCHED;
			}
			return basketItem.SynchStatus;
		}
		
		/// <summary>
		/// Gets the status for the basket item with id basketItemId.
		/// </summary>
		/// <returns>The basket item's status.</returns>
		/// <param name="basketItemId">Basket item identifier.</param>
		public BasketItemStatus GetStatus(BasketItemCacheId basketItemId)
		{
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
                lock (basketItem)
                {
                    if (basketItem != null && basketItem.Content != null)
                    {
						if (basketItem.BasketItemStatus == BasketItemStatus.ACTIVE)
						{
							DateTime serverTime;
							var currentOffsetRetrieved = 
								playerController.GetServerTime(null, out serverTime);
							// An ACTIVE item becomes EXPIRED only when the server time includes
							// the current offset. Otherwise the stored status is returned
							// unchanged. The change is kept on the item but not persisted here.
							if (currentOffsetRetrieved == ServerTimeFormat.WITH_CURRENT_OFFSET)
							{
								if (serverTime > basketItem.ExpiryDate)
								{
									basketItem.BasketItemStatus = BasketItemStatus.EXPIRED;
								}
							}
						}
                        return basketItem.BasketItemStatus;
                    }
                }
			}
			// A missing item, or one without content, reports DELETED.
			return BasketItemStatus.DELETED;
		}

		/// <summary>
		/// Gets the blocking duration for the BasketItem with id basketItemId if it has Unlock after time set
		/// </summary>
		/// <returns>
		/// The blocking duration since its added to the basket
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public long GetBlockingDuration(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(
				this, 
				"Getting Blocked time for BasketItem with basketItemId[" + basketItemId + "] is coupon content");
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
		        if (basketItem.Blocked == false 
		            || basketItem.Content == null 
		            || basketItem.Content.UnlockAfterInMin == 0)
		        {
		            return 0;
		        }
                DateTime serverTime;
		        // we don't care whether the time is not in current offset since the unlockAfterInMin has to be within the range of the content
		        ServerTimeFormat currentOffsetRetreiver = playerController.GetServerTime(null, out serverTime);
                
				// Milliseconds left until the item unlocks. For example, entry 10:00,
				// UnlockAfterInMin 30 and server time 10:20 give 600,000.
				long blockingDuration =
					(long)(basketItem.EntryTimeStamp.AddMinutes(basketItem.Content.UnlockAfterInMin) - serverTime).TotalMilliseconds;
				// Once the wait is over, Blocked is cleared, so later calls return 0. This call
				// itself can still return zero or a negative value.
				if (blockingDuration <= 0)
				{
					basketItem.Blocked = false;
				}
				return blockingDuration;
			}
			return 0L;
		}
		
		/// <summary>
		/// Gets the expiry date for the BasketItem with id basketItemId. This could be End Date for the Content or
		/// Expiry date override set by the MigrationEvent
		/// </summary>
		/// <returns>
		/// The expiry date.
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public DateTime GetExpiryDate(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(
				this, 
				"Getting Expiry Date for BasketItem with basketItemId[" + basketItemId + "]");
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
				return basketItem.ExpiryDate;
			}
			// A missing item reports no expiry at all.
			return DateTime.MaxValue;
		}

		/// <summary>
		/// Gets the DateTime when the BasketItem is added to the basket, will be the same as CampaignTrigger's 
		/// triggerTime or trigger event's dateTime but with offset taken into consideration. 
		/// </summary>
		/// <returns>
		/// The DateTime when the BasketItem is added to the basket
		/// </returns>
		/// <param name='basketItemId'>
		/// Basket item identifier.
		/// </param>
		public DateTime GetEntryTimeStamp(BasketItemCacheId basketItemId)
		{
			CoreLogger.LogInfo(
				this, 
				"Getting Entry Time Stamp Date for BasketItem with basketItemId[" + basketItemId + "]");
			BasketItem basketItem = null;
			if (basket.TryGetValue(basketItemId, out basketItem) && basketItem != null)
			{
				return basketItem.EntryTimeStamp;
			}
			// A missing item reports DateTime.MinValue.
			return DateTime.MinValue;
		}
		
		public bool EnterCompetition(BasketItemCacheId basketItemId, string emailAddress)
		{
			CoreLogger.LogInfo(
				this,
				"Trying to enter the competition for BasketItem with basketItemId[" + 
				basketItemId + "] using emailAddress [" + emailAddress + "]");
			BasketItem basketItem = null;
			// Only an unconsumed competition item can be entered.
			if (basket.TryGetValue(basketItemId, out basketItem) && 
				basketItem != null &&
				basketItem.Content != null &&
				basketItem.Content.ContentType == ContentType.COMPETITION &&
				!basketItem.Consumed)
			{
				bool status = dataController.EnterCompetition(
					playerController.GetApplicationId(), 
					basketItem.Content.CampaignId, 
					emailAddress,
					basketItem.Content.Id);
				if (status)
				{
					basketItem.Consumed = true;
				}
				// persist the basket
				PersistBasket();
				return status;
			}
			return false;
		}

		
		
		
		/// <summary>
		/// Tries to download all the asset associated with the basket items
		/// </summary>
		/// <param name="basketItems">Basket items whose assets are downloaded.</param>
		private void DownloadAllAssetsForBasketItems(List<BasketItem> basketItems)
		{
			CoreLogger.LogInfo(this, "Trying to download asset for basket Items");

			if (basketItems != null && basketItems.Count != 0)
			{
                foreach (BasketItem basketItem in basketItems)
                {
                    // Deleted items get no asset downloads.
                    if (basketItem != null 
                        && basketItem.Content != null
                        && basketItem.BasketItemStatus != BasketItemStatus.DELETED)
                    {
                        Content data = (Content)basketItem.Content;

                        // A logo is fetched only when it has a name and no loaded data, and the
                        // loaded asset replaces the original. All logos are handled before any
                        // other content assets.
                        if (data.Logo != null && false == string.IsNullOrEmpty(data.Logo.Name)
                            && data.Logo.Data == null)
                        {
                            data.Logo = assetCacheController.LoadFromResourceOrCacheOrDownload
                                (data.Logo.Name, AssetType.IMAGE);
                        }
                    }
                }

                foreach (BasketItem basketItem in basketItems)
                {
                    if (basketItem != null 
                        && basketItem.Content != null
                        && basketItem.BasketItemStatus != BasketItemStatus.DELETED)
                    {
                        contentsController.GetContentAssets((Content)basketItem.Content);
                    }
                }
			}
		}
		
		public DateTime LastSynchTime
        {
            get { return lastSynchTime; }
            set { lastSynchTime = value; }
        }

		public bool IsRegistered()
        {
			return playerController.IsRegistered();
		}
		public string GetEmailAddress()
        {
			return playerController.GetEmailAddress();
		}
		public bool RegisterWithEmail(string emailAddress, string password, bool? optIn, bool isSigningIn)
        {
			return playerController.RegisterWithEmail(emailAddress, password, optIn, isSigningIn);
		}
		
		public bool OpenURL(string url)
		{
			return coreController.OpenURL(url);
		}
		
		public ServerTimeFormat TryGetServerTime(DateTime? dateTime, out DateTime serverTime)
		{
			return playerController.GetServerTime(dateTime, out serverTime);
		}
		
		public BasketItem GetBasketItemById(BasketItemCacheId basketItemCacheId) 
		{
			BasketItem basketItem = null;
			basket.TryGetValue(basketItemCacheId, out basketItem);
			return basketItem;
		}
		
		#region Helper Implementation
		
		/// <summary>
		/// Method to Persist the basket into storage
		/// </summary>
		private void PersistBasket()
		{
            CoreLogger.LogDebug(this, "Trying to Store Basket");
			// An empty basket removes the stored entry instead of saving an empty one. On the next
			// start LoadBasketFromStore then returns null and the default empty basket stays.
			if (basket.Count == 0)
			{
				CoreLogger.LogDebug(this, "Basket is empty. Clearing the Storage just in case");
				ClearBasketStore();
			}
			else
			{
                storageController.SetValue(STORAGE_KEY_BASKET, basket);
			}
		}
		
		/// <summary>
		/// Method to retrieve the basket from the storage
		/// </summary>
		private Basket LoadBasketFromStore()
		{
			System.Object retrieveObject = storageController.GetValue(STORAGE_KEY_BASKET);
			// A stored value of any other type is ignored, and the caller keeps its default
			// basket.
			if (retrieveObject != null && retrieveObject is Basket)
			{
				return (Basket) retrieveObject;
			}
			return null;
		}

		private void ClearBasketStore()
		{
            CoreLogger.LogWarning(this, "Trying to Remove Basket from Storage");
            storageController.RemoveValue(STORAGE_KEY_BASKET);
		}
		
		#endregion
		
		#region Task List


		private class BasketSynchTask : INetworkEventListener, ITask
		{
			BasketController basketController;
			/// <summary>
			/// This flag and connectedToInternet are static, so every instance of this task shares
			/// them.
			/// </summary>
			public static bool synchPending = false;
			private readonly long MIN_RESYNCH_INTERVAL_IN_SEC = 10;
			private object _padLock = new object();
			
			public BasketSynchTask()
			{
				basketController = ControllerRepository.GetBasketControllerInstance();
				// Every constructed task registers itself as a network listener.
				NetworkEventHandler.GetNetworkEventHandlerInstance().AddNetworkEventListener(this);
			}
			
			public static bool connectedToInternet = true;
			
			public bool Execute()
			{
				// Execute only marks the synch pending and starts a thread. The actual work and
				// throttling happen in _SynchBasket, and Execute always reports success.
				synchPending = true;
				SynchBasket();
				return true;
			}

			private void SynchBasket()
			{
				new System.Threading.Thread(new System.Threading.ThreadStart(
					() => _SynchBasket()
					)).Start();
			}
			
			private void _SynchBasket()
			{
				lock (_padLock)
				{
					// A run is dropped when nothing is pending or the last successful synch was
					// under 10 seconds ago. For example, a timer tick 4 s after a
					// reconnect-triggered success does nothing.
					if (!synchPending || 
						(DateTime.Now - basketController.LastSynchTime).TotalSeconds < MIN_RESYNCH_INTERVAL_IN_SEC)
					{
						return;
					}
					if (connectedToInternet)
					{
						// A failed synch leaves the flag set, so the next reconnect or timer tick
						// retries.
						synchPending = !basketController.SynchBasket();
					}
					else 
					{
						// While offline the synch stays pending until OnInternetConnect fires.
						synchPending = true;
					}
	            }
			}
			
			// INetworkEventListener
			public void OnInternetConnect(NetworkEvent networkEvent)
			{
                connectedToInternet = true;
                // Reconnecting resumes only a synch that was requested while offline or that
                // failed.
                if (synchPending)
                {
                    SynchBasket();
				}
			}
			
			// INetworkEventListener
			public void OnInternetDisconnect(NetworkEvent networkEvent)
			{
                connectedToInternet = false;
			}

		}
		
		#endregion

	}
}

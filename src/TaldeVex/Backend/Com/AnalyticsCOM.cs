/*
 * Forwards UI and game analytics events to the analytics controller, and does nothing while
 * analytics are disabled. Most basket-item events first resolve the item's content and campaign
 * through the basket and campaign controllers, then send the campaign id, title, article id and
 * version, or 0 and empty strings when no campaign is found. Initialize must run before any Send
 * method, since it fills every controller field and reads the enabled flag. Overloads that take
 * raw campaign and content ids skip the basket lookup and send an empty client id.
 */
using System;

using TaldeVex.Backend.Com;
using TaldeVex.Core;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;

namespace TaldeVex.Backend.Com
{
	public class AnalyticsCOM : BaseCOM
	{
		private AnalyticsController analyticsController;
		private BasketController basketController;
		private CampaignsController campaignController;
		/// <summary>
		/// Copied once in Initialize; a later change to the controller's AnalyticsEnabled is not
		/// seen by this object.
		/// </summary>
		private bool analyticsEnabled;

		public AnalyticsCOM()
		{
		}

		public override void Initialize()
		{
			CoreLogger.LogDebug(this, "Initializing Analytics COM");

			analyticsController = ControllerRepository.GetAnalyticsControllerInstance();
			analyticsEnabled = analyticsController.AnalyticsEnabled;
			campaignController = ControllerRepository.GetCampaignsControllerInstance();
			basketController = ControllerRepository.GetBasketControllerInstance();
		}

		// Clicked on button
		public void SendDefaultPageOpenEvent(string buttonLabel)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendDefaultPageOpenEvent(buttonLabel);
			}
		}

		// Just opened page
		public void SendDefaultOpenPage(string breadCrumb)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendDefaultOpenPage(breadCrumb);
			}
		}

		// Popups
		public void SendPopUpEvent(string title, string message, bool error)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendPopUpEvent(title, message, error);
			}
		}

		// Activation form
		public void SendActivationEvent(string buttonLabel, int age)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendActivationEvent(buttonLabel, age);
			}
		}

		// Settings page
		public void SendSettingsEvent(string buttonLabel, bool on)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendSettingsEvent(buttonLabel, on);
			}
		}

		// Registration page
		public void SendRegistrationEvent(string buttonLabel, string emailAddress)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendRegistrationEvent(buttonLabel, emailAddress);
			}
		}

		// Sign in page
		public void SendSignInEvent(string buttonLabel, string emailAddress)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendSignInEvent(buttonLabel, emailAddress);
			}
		}
		
		// Competitions
		public void SendCompetitionEntryEvent(string buttonLabel, BasketItemCacheId basketItemCacheId, string emailAddress)
		{
			// When enabled, the basket item must resolve, since both branches read its content
			// title through GetContent.
			if (analyticsEnabled)
			{
				// Example: an item whose content has campaign id 42, with no campaign 42 known,
				// takes the else branch and sends 0, empty, 0, empty for the campaign fields.
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendCompetitionEntryEvent(buttonLabel,
					                                              basketItemCacheId.ClientId, basketItemCacheId.ContentId, emailAddress,
					                                              GetContent(basketItemCacheId).Title,
					                                              campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendCompetitionEntryEvent(buttonLabel,
					                                              basketItemCacheId.ClientId, basketItemCacheId.ContentId, emailAddress,
					                                              GetContent(basketItemCacheId).Title,
					                                              0, string.Empty, 0, string.Empty);
				}
			}
		}
		
		// Claim code page
		public void SendCouponEvent(string buttonLabel, BasketItemCacheId basketItemCacheId, string couponCode, bool success)
		{
			if (analyticsEnabled)
			{
				// Same campaign fallback as the competition event; the coupon code and success
				// flag go through unchanged.
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendCouponEvent(buttonLabel,
					                                    basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode, success,
					                                    GetContent(basketItemCacheId).Title,
					                                    campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendCouponEvent(buttonLabel,
					                                    basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode, success,
					                                    GetContent(basketItemCacheId).Title,
					                                    0, string.Empty, 0, string.Empty);
				}
			}
		}

		public void SendOpenCouponPage(string breadCrumb, BasketItemCacheId basketItemCacheId, string couponCode)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendOpenCouponPage(breadCrumb,
					                                   basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode,
					                                   GetContent(basketItemCacheId).Title,
					                                   campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendOpenCouponPage(breadCrumb,
					                                   basketItemCacheId.ClientId, basketItemCacheId.ContentId, couponCode,
					                                   GetContent(basketItemCacheId).Title,
					                                   0, string.Empty, 0, string.Empty);
				}
			}
		}

		// YouTube play video
		public void SendPlayVideoEvent(string buttonLabel, BasketItemCacheId basketItemCacheId, string url)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendPlayVideoEvent(buttonLabel,
					                                       basketItemCacheId.ClientId, basketItemCacheId.ContentId, url,
					                                       GetContent(basketItemCacheId).Title,
					                                       campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendPlayVideoEvent(buttonLabel,
					                                       basketItemCacheId.ClientId, basketItemCacheId.ContentId, url,
					                                       GetContent(basketItemCacheId).Title,
					                                       0, string.Empty, 0, string.Empty);
				}
			}
		}

		public void SendPlayVideoEvent(string buttonLabel, long campaignId, long contentId, string url)
		{
			if (analyticsEnabled)
			{
				// Unlike the basket overload, a missing campaign or content aborts the event after
				// an error log instead of sending zeroed fields.
				Campaign campaign = campaignController.GetCampaignById(campaignId);
				if (campaign == null)
				{
					CoreLogger.LogError("Campaign is null!", CoreLogger.LogTag.Untagged);
					return;
				}

				Content content = null;
				// TryGetValue leaves content null on a missing key, and the next check turns that
				// into an early return.
				campaign.Contents.TryGetValue(contentId, out content);
				if (content == null)
				{
					CoreLogger.LogError("Content is null!", CoreLogger.LogTag.Untagged);
					return;
				}

				// No basket item is involved here, so the client id is sent as an empty string.
				analyticsController.SendPlayVideoEvent(buttonLabel,
				                                       string.Empty, contentId, url,
				                                       content.Title,
				                                       campaignId, campaign.Title, campaign.ArticleId, campaign.Version);
			}
		}
		
		// Content weblinks
		public void SendOpenLinkEvent(string buttonLabel, BasketItemCacheId basketItemCacheId, string url)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendOpenLinkEvent(buttonLabel,
					                                      basketItemCacheId.ClientId, basketItemCacheId.ContentId, url,
					                                      GetContent(basketItemCacheId).Title,
					                                      campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendOpenLinkEvent(buttonLabel,
					                                      basketItemCacheId.ClientId, basketItemCacheId.ContentId, url,
					                                      GetContent(basketItemCacheId).Title,
					                                      0, string.Empty, 0, string.Empty);
				}
			}
		}

		public void SendOpenLinkEvent(string buttonLabel, string url)
		{
			if (analyticsEnabled)
			{
				// An empty or null URL stops this overload; the campaign overload below only warns
				// and still sends.
				if (string.IsNullOrEmpty(url))
				{
					CoreLogger.LogWarning("Url is null!", CoreLogger.LogTag.Untagged);
					return;
				}

				analyticsController.SendOpenLinkEvent(buttonLabel, url);
			}
		}

		public void SendOpenLinkEvent(string buttonLabel, long campaignId, long contentId, string url)
		{
			if (analyticsEnabled)
			{
				if (string.IsNullOrEmpty(url))
				{
					// Logs only; execution continues and the URL is sent as given.
					CoreLogger.LogWarning("Url is null!", CoreLogger.LogTag.Untagged);
				}

				Campaign campaign = campaignController.GetCampaignById(campaignId);
				Content content = null;

				if (campaign != null)
				{
					// A missing content id keeps content null and the title falls back to empty,
					// while the campaign fields are still sent.
					campaign.Contents.TryGetValue(contentId, out content);
					analyticsController.SendOpenLinkEvent(buttonLabel,
					                                      string.Empty, contentId, url,
					                                      content != null ? content.Title : string.Empty,
					                                      campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					// With no campaign, only the label, content id and URL carry real values.
					analyticsController.SendOpenLinkEvent(buttonLabel,
					                                      string.Empty, contentId, url,
					                                      string.Empty,
					                                      0, string.Empty, 0, string.Empty);
				}
			}
		}
		


		// Basket item scene
		public void SendBasketItemPageOpenEvent(string buttonLabel, BasketItemCacheId basketItemCacheId, bool expired)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendBasketItemPageOpenEvent(buttonLabel,
					                                                basketItemCacheId.ClientId, basketItemCacheId.ContentId, expired,
					                                                GetContent(basketItemCacheId).Title,
					                                                campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendBasketItemPageOpenEvent(buttonLabel,
					                                                basketItemCacheId.ClientId, basketItemCacheId.ContentId, expired,
					                                                GetContent(basketItemCacheId).Title,
					                                                0, string.Empty, 0, string.Empty);
				}
			}
		}

		/// <summary>
		/// The Open...Page methods report a page view with a breadcrumb, while the ...Event methods
		/// report a button label; both use the same campaign fallback.
		/// </summary>
		public void SendOpenBasketItemPage(string breadCrumb, BasketItemCacheId basketItemCacheId)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendOpenBasketItemPage(breadCrumb,
					                                           basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                           GetContent(basketItemCacheId).Title,
					                                           campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendOpenBasketItemPage(breadCrumb,
					                                           basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                           GetContent(basketItemCacheId).Title,
					                                           0, string.Empty, 0, string.Empty);
				}
			}
		}

		// Basket item detail scenes
		public void SendDefaultSubBaskeItemPageOpenEvent(string buttonLabel, BasketItemCacheId basketItemCacheId)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendDefaultSubBaskeItemPageOpenEvent(buttonLabel,
					                                                         basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                                         GetContent(basketItemCacheId).Title,
					                                                         campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendDefaultSubBaskeItemPageOpenEvent(buttonLabel,
					                                                         basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                                         GetContent(basketItemCacheId).Title,
					                                                         0, string.Empty, 0, string.Empty);
				}
			}
		}

		public void SendDefaultOpenSubBaskeItemPage(string breadCrumb, BasketItemCacheId basketItemCacheId)
		{
			if (analyticsEnabled)
			{
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendDefaultOpenSubBaskeItemPage(breadCrumb,
					                                                    basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                                    GetContent(basketItemCacheId).Title,
					                                                    campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendDefaultOpenSubBaskeItemPage(breadCrumb,
					                                                    basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                                    GetContent(basketItemCacheId).Title,
					                                                    0, string.Empty, 0, string.Empty);
				}
			}
		}

		// Basket / Collection scene
		public void SendOpenBasketPage(string buttonLabel, int itemsCount, int expiredItemsCount)
		{
			// Counts are passed straight through; the basket overview needs no campaign lookup.
			if (analyticsEnabled)
			{
				analyticsController.SendOpenBasketPage(buttonLabel, itemsCount, expiredItemsCount);
			}
		}

		// Basket / Collection scene
		public void SendBasketItemDeleteEvent(string buttonLabel, BasketItemCacheId basketItemCacheId)
		{
			if (analyticsEnabled)
			{
				// The item must still be resolvable through the basket controller when this is
				// called, since both branches read it.
				Campaign campaign = GetCampaign(basketItemCacheId);
				if (campaign != null)
				{
					analyticsController.SendBasketItemDeleteEvent(buttonLabel,
					                                              basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                              GetContent(basketItemCacheId).Title,
					                                              campaign.CampaignId, campaign.Title, campaign.ArticleId, campaign.Version);
				}
				else
				{
					analyticsController.SendBasketItemDeleteEvent(buttonLabel,
					                                              basketItemCacheId.ClientId, basketItemCacheId.ContentId,
					                                              GetContent(basketItemCacheId).Title,
					                                              0, string.Empty, 0, string.Empty);
				}
			}
		}
		
		// Game played in basket - any type of game
		public void SendGameStartEvent(GameInstanceId gameInstanceId)
		{
			// Checked before the enabled flag, so a null id throws even with analytics off; the
			// other game events dereference gameInstanceId only when enabled.
			if (gameInstanceId == null)
			{
				throw new System.ArgumentNullException("gameInstanceId");
			}

			if (analyticsEnabled)
			{
				analyticsController.SendGameStartEvent(gameInstanceId.GameId);
			}
		}

		// Question started with the question image displayed - any type of game
		public void SendQuestionStartView(string breadCrumb, GameInstanceId gameInstanceId, int questionSequenceNo)
		{
			if (analyticsEnabled)
			{
				// Only the game id is taken from gameInstanceId; nothing else in it is sent.
				analyticsController.SendQuestionStartView(breadCrumb, gameInstanceId.GameId, questionSequenceNo);
			}
		}

		// Answer selected - any type of game
		public void SendAnswerEvent(string buttonLabel, GameInstanceId gameInstanceId, int questionSequenceNo, int selectionIndex)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendAnswerEvent(buttonLabel, gameInstanceId.GameId, questionSequenceNo, selectionIndex);
			}
		}
		
		public void SendCheckSuccessEvent(GameInstanceId gameInstanceId, int questionSequenceNo, int selectionIndex, bool correct)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendCheckSuccessEvent(gameInstanceId.GameId, questionSequenceNo, selectionIndex, correct);
			}
		}

		public void SendGameEndEvent(GameInstanceId gameInstanceId, int unlockedItems)
		{
			if (analyticsEnabled)
			{
				analyticsController.SendGameEndEvent(gameInstanceId.GameId, unlockedItems);
			}
		}

		/// <summary>
		/// Goes from the basket item to its content's campaign id, then to the campaign; a null
		/// campaign here is what callers treat as having no campaign.
		/// </summary>
		private Campaign GetCampaign(BasketItemCacheId basketItemCacheId)
		{
			long campaignId = basketController.GetBasketItemById(basketItemCacheId).Content.CampaignId;
			Campaign campaign = campaignController.GetCampaignById(campaignId);
			return campaign;
		}

		private Content GetContent(BasketItemCacheId basketItemCacheId)
		{
			// The basket item's Content is cast to Content, so an item holding content of another
			// type makes the cast throw.
			Content content = (Content) basketController.GetBasketItemById(basketItemCacheId).Content;
			return content;
		}
	}
}

/*
 * Converts deserialized XML response objects for campaign updates, campaigns and basket items into
 * domain model objects. The public parse methods walk the XML tree, sending each content through
 * ParseContent and each trigger through ParseTrigger, while small switch helpers turn text codes
 * into enum values and fall back to a fixed default for text they do not match. The url handed to
 * each public method is carried down to GetAsset, which prefixes it to asset names under the
 * document path. Values missing from the XML either keep the model's own defaults or are copied
 * from the parent campaign, as with content dates and promo text.
 */
using System;
using System.Collections.Generic;

using TaldeVex.Domain.Model;
using TaldeVex.Domain.Response.Xml;

namespace TaldeVex.Core.Tools
{
    /// <summary>
    /// Stateless static converter: the only shared members are constants, static lookup maps and
    /// the log name, and no shown method writes to any of them.
    /// </summary>
    public static class CampaignDataConverter
    {
        #region Constants

        // Trigger types
        private const string TRIGGER_TYPE_TIMED = "TIMED";
        private const string TRIGGER_TYPE_ALWAYS = "ALWAYS";
        private const string TRIGGER_TYPE_ONDOWNLOAD = "ONDOWNLOAD";

        //Added for Audio to be used AUDIOCUE
        private const string TRIGGER_TYPE_AUDIOCUE = "AUDIOCUE";

        //Added for AR to be used AR
        private const string TRIGGER_TYPE_AR = "AR";

        // Action types
        private const string ACTION_TYPE_BASKET = "GOODIES";
        /// <summary>
        /// The GOODIES text above is the basket action, and ParseActionType also returns BASKET for
        /// any text it does not match.
        /// </summary>
        private const string ACTION_TYPE_INSTANTANEOUS = "INSTANT";
        private const string ACTION_TYPE_GAME = "GAME";
        private const string ACTION_TYPE_POPUP = "POPUP";

        // Content types
        private const string CONTENT_TYPE_TEXT = "TEXT";
        private const string CONTENT_TYPE_LINK = "LINK";
        private const string CONTENT_TYPE_IMAGE = "IMAGE";
        private const string CONTENT_TYPE_VIDEO = "VIDEO";
        private const string CONTENT_TYPE_SOUND = "SOUND";
        private const string CONTENT_TYPE_COUPON = "COUPON";
        /// <summary>
        /// EMAIL_COMPETITION maps to ContentType.COMPETITION, and ParseContent never builds
        /// ContentData for that type.
        /// </summary>
        private const string CONTENT_TYPE_COMPETITION = "EMAIL_COMPETITION";

        // Campaign types
        private const string CAMPAIGN_TYPE_DEFAULT = "DEFAULT";
        /// <summary>
        /// GAME and TIMED reuse the texts of an action type and a trigger type, but each parser
        /// switches only on its own constants, so the shared texts never collide.
        /// </summary>
        private const string CAMPAIGN_TYPE_GAME = "GAME";
        private const string CAMPAIGN_TYPE_TIMED = "TIMED";
        private const string CAMPAIGN_TYPE_PROMOTIONAL = "PROMOTION";

        // Playback types
        private const string PLAY_BACK_TYPE_CACHED = "CACHED";
        private const string PLAY_BACK_TYPE_STREAMED = "STREAMED";

        // Gender types
        private const string GENDER_TYPE_MALE = "Male";
        /// <summary>
        /// Gender texts are mixed case and the switch in ParseGenderType is case-sensitive, so
        /// "MALE" or "male" fall through to GenderType.ALL.
        /// </summary>
        private const string GENDER_TYPE_FEMALE = "Female";
        private const string GENDER_TYPE_ALL = "All";

        // PrizeAwardingGroup types
        private const string PRIZE_AWARDING_GROUP_TYPE_ONE2ONE = "ONE2ONE";
        private const string PRIZE_AWARDING_GROUP_TYPE_ONKNOCKOUT = "ONKNOCKOUT";
        private const string PRIZE_AWARDING_GROUP_TYPE_SUBSETCORRECT = "SUBSETCORRECT";

        // Representation formats
        private const string REPRESENTATION_FORMAT_ALPHA_NUMERIC = "ALPHA_NUMERIC";
        /// <summary>
        /// Format texts are matched exactly, so an unlisted or lower-case text such as "qr_code"
        /// becomes ALPHA_NUMERIC in ParseRepresentationFormat.
        /// </summary>
        private const string REPRESENTATION_FORMAT_CODE_128 = "CODE_128";
        private const string REPRESENTATION_FORMAT_CODE_39 = "CODE_39";
        private const string REPRESENTATION_FORMAT_EAN_8 = "EAN_8";
        private const string REPRESENTATION_FORMAT_EAN_13 = "EAN_13";
        private const string REPRESENTATION_FORMAT_UPC_A = "UPC_A";
        private const string REPRESENTATION_FORMAT_CODABAR = "CODABAR";
        private const string REPRESENTATION_FORMAT_QR_CODE = "QR_CODE";

        // Campaign update states
        private const string CAMPAIGN_UPDATE_STATE_DELETE = "DELETE";

        // Basket Item States
        private const string BASKET_ITEM_STATUS_ACTIVE = "ACTIVE";
        /// <summary>
        /// ACTIVE has no case of its own in ParseBasketItemStatus; it reaches ACTIVE through the
        /// default branch, as null and unknown texts do.
        /// </summary>
        private const string BASKET_ITEM_STATUS_EXPIRED = "EXPIRED";
        private const string BASKET_ITEM_STATUS_DELETED = "DELETED";

        // AR format
        private const string AR_TYPE_VUPHORIA = "VUPHORIA";

        // CMS DOCUMENT PATH
        private const string CMS_DOCUMENT_PATH = "/document";

        #endregion
        #region Collections

        // Parsing Maps
        static Dictionary<string, int> triggerTypeMap = new Dictionary<string, int>()
        {
            {TRIGGER_TYPE_TIMED, (int)TriggerType.ONDOWNLOAD},
            {TRIGGER_TYPE_ALWAYS, (int)TriggerType.ALWAYS},
            {TRIGGER_TYPE_ONDOWNLOAD, (int)TriggerType.ONDOWNLOAD}
        };
        /// <summary>
        /// Each map pairs a wire text with the int value of the matching enum member. The trigger
        /// map above holds only TIMED, ALWAYS and ONDOWNLOAD, with TIMED stored as ONDOWNLOAD's
        /// value, the same result ParseTriggerType gives.
        /// </summary>
        static Dictionary<string, int> actionTypeMap = new Dictionary<string, int>()
        {
            {ACTION_TYPE_BASKET, (int)ActionType.BASKET},
            {ACTION_TYPE_INSTANTANEOUS, (int)ActionType.INSTANTANEOUS},
            {ACTION_TYPE_GAME, (int)ActionType.GAME},
            {ACTION_TYPE_POPUP, (int)ActionType.POPUP}
        };
        static Dictionary<string, int> contentTypeMap = new Dictionary<string, int>()
        {
            {CONTENT_TYPE_TEXT, (int)ContentType.TEXT},
            {CONTENT_TYPE_LINK, (int)ContentType.LINK},
            {CONTENT_TYPE_IMAGE, (int)ContentType.IMAGE},
            {CONTENT_TYPE_VIDEO, (int)ContentType.VIDEO},
            {CONTENT_TYPE_SOUND, (int)ContentType.SOUND},
            {CONTENT_TYPE_COUPON, (int)ContentType.COUPON},
            {CONTENT_TYPE_COMPETITION, (int)ContentType.COMPETITION}
        };
        static Dictionary<string, int> campaignTypeMap = new Dictionary<string, int>()
        {
            {CAMPAIGN_TYPE_DEFAULT, (int)CampaignType.DEFAULT},
            {CAMPAIGN_TYPE_GAME, (int)CampaignType.GAME},
            {CAMPAIGN_TYPE_TIMED, (int)CampaignType.TIMED},
            {CAMPAIGN_TYPE_PROMOTIONAL, (int)CampaignType.PROMOTIONAL}
        };
        static Dictionary<string, int> playBackTypeMap = new Dictionary<string, int>()
        {
            {PLAY_BACK_TYPE_CACHED, (int)TaldeVex.Domain.Model.PlayBackType.CACHED},
            {PLAY_BACK_TYPE_STREAMED, (int)TaldeVex.Domain.Model.PlayBackType.STREAMED}
        };
        static Dictionary<string, int> genderTypeMap = new Dictionary<string, int>()
        {
            {GENDER_TYPE_MALE, (int)GenderType.MALE},
            {GENDER_TYPE_FEMALE, (int)GenderType.FEMALE},
            {GENDER_TYPE_ALL, (int)GenderType.ALL}
        };
        static Dictionary<string, int> prizeAwardingGroupTypeMap = new Dictionary<string, int>()
        {
            {PRIZE_AWARDING_GROUP_TYPE_ONE2ONE, (int)PrizeAwardingGroupType.ONE2ONE},
            {PRIZE_AWARDING_GROUP_TYPE_ONKNOCKOUT, (int)PrizeAwardingGroupType.ONKNOCKOUT},
            {PRIZE_AWARDING_GROUP_TYPE_SUBSETCORRECT, (int)PrizeAwardingGroupType.SUBSETCORRECT}
        };
        static Dictionary<string, int> representationFormatMap = new Dictionary<string, int>()
        {
            {REPRESENTATION_FORMAT_ALPHA_NUMERIC, (int)RepresentationFormat.ALPHA_NUMERIC},
            {REPRESENTATION_FORMAT_CODE_128, (int)RepresentationFormat.CODE_128},
            {REPRESENTATION_FORMAT_CODE_39, (int)RepresentationFormat.CODE_39},
            {REPRESENTATION_FORMAT_EAN_8, (int)RepresentationFormat.EAN_8},
            {REPRESENTATION_FORMAT_EAN_13, (int)RepresentationFormat.EAN_13},
            {REPRESENTATION_FORMAT_UPC_A, (int)RepresentationFormat.UPC_A},
            {REPRESENTATION_FORMAT_CODABAR, (int)RepresentationFormat.CODABAR},
            {REPRESENTATION_FORMAT_QR_CODE, (int)RepresentationFormat.QR_CODE}
        };

        // Basket items
        static Dictionary<string, int> basketItemStatusMap = new Dictionary<string, int>()
        {
            {BASKET_ITEM_STATUS_ACTIVE, (int)BasketItemStatus.ACTIVE},
            {BASKET_ITEM_STATUS_EXPIRED, (int)BasketItemStatus.EXPIRED},
            {BASKET_ITEM_STATUS_DELETED, (int)BasketItemStatus.DELETED}
        };

        /// <summary>
        /// Holds VUPHORIA as the only AR text with a value.
        /// </summary>
        static Dictionary<string, int> arTypeMap = new Dictionary<string, int>()
        {
            {AR_TYPE_VUPHORIA, (int)ARType.VUPHORIA}
        };

        #endregion

        /// <summary>
        /// Passed as the first argument of every CoreLogger call in this class to tag its log
        /// lines.
        /// </summary>
        private static readonly string LOG_CLASSNAME = "CampaignDataConverter";

        #region Campaigns Update

        /// <summary>
        /// Returns null when the list is null or empty. Otherwise each entry becomes a campaign id
        /// key whose value is a parsed campaign, or null to mark a deletion; for example a config
        /// with id 7 and state "DELETE" gives {7: null}. Dictionary.Add throws ArgumentException
        /// when two entries carry the same campaign id.
        /// </summary>
        public static Dictionary<long, Campaign> ParseCampaignsUpdate(List<XMLCampaignInfo> campaignUpdatesList, string url)
        {
            Dictionary<long, Campaign> campaignUpdatesMap = null;

            if (campaignUpdatesList != null && campaignUpdatesList.Count > 0)
            {
                campaignUpdatesMap = new Dictionary<long, Campaign>();

                foreach (XMLCampaignInfo campaignInfo in campaignUpdatesList)
                {
                    // A missing state is handled like DELETE, so the campaign body is not parsed.
                    // A non-deleted entry whose campaign has no Details also ends up as null from
                    // ParseCampaign, which looks the same as a deletion in the result.
                    if (campaignInfo.Config.State == CAMPAIGN_UPDATE_STATE_DELETE || campaignInfo.Config.State == null)
                    {
                        campaignUpdatesMap.Add(campaignInfo.Config.CampaignId, null);
                    }
                    else
                    {
                        campaignUpdatesMap.Add(campaignInfo.Config.CampaignId, ParseCampaign(campaignInfo.Campaign, url));
                    }
                }

            }

            return campaignUpdatesMap;
        }

        #endregion

        #region Campaigns

        /// <summary>
        /// Returns null when the XML campaign or its Details block is null. Scalars are copied
        /// first, then derived values in dependency order: campaign type, promo flag, promo text
        /// and dates, then contents and triggers, which read the campaign id, dates and type set
        /// above.
        /// </summary>
        public static Campaign ParseCampaign(XMLCampaign xmlCampaign, string url)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlCampaign);

            Campaign campaign = null;

            if (xmlCampaign != null && xmlCampaign.Details != null)
            {
                campaign = new Campaign();

                campaign.CampaignId = xmlCampaign.CampaignId;
                campaign.Version = xmlCampaign.Details.Version;
                campaign.Title = xmlCampaign.Details.Title;
                campaign.Description = xmlCampaign.Details.Description;
                campaign.HasPromo = xmlCampaign.Details.HasPromo;
                campaign.ArticleId = xmlCampaign.Details.ArticleId;

                // Real values
                if (!string.IsNullOrEmpty(xmlCampaign.Details.CampaignType)) // default DEFAULT
                {
                    campaign.CampaignType = ParseCampaignType(xmlCampaign.Details.CampaignType);
                }

                // This must run before the promo defaults below, since they read HasPromo; a
                // PROMOTIONAL campaign with no PromoTitle therefore gets the campaign Title as its
                // promo title.
                if(campaign.CampaignType == CampaignType.PROMOTIONAL)
                {
                    campaign.HasPromo = true;
                }

                if (!string.IsNullOrEmpty(xmlCampaign.Details.HeaderImageUri)) // default null
                {
                    campaign.HeaderImage = GetAsset(url, xmlCampaign.Details.HeaderImageUri, AssetType.IMAGE);
                }

                if (!string.IsNullOrEmpty(xmlCampaign.Details.PromoTitle)) // default null
                {
                    campaign.PromoTitle = xmlCampaign.Details.PromoTitle;
                }
                else if (campaign.HasPromo) // if the campaign promo is available, the promo title is default to the title
                {
                    campaign.PromoTitle = xmlCampaign.Details.Title;
                }

                if (!string.IsNullOrEmpty(xmlCampaign.Details.PromoBodyText)) // default null
                {
                    campaign.PromoBodyText = xmlCampaign.Details.PromoBodyText;
                }
                else if (campaign.HasPromo) // if the campaign promo is available, the promo body is default to the description 
                {
                    campaign.PromoBodyText = xmlCampaign.Details.Description;
                }

                // GameId and GameBackground are kept only for GAME campaigns; for any other type
                // they are dropped even when the XML carries them.
                if (campaign.CampaignType == CampaignType.GAME)
                {
                    campaign.GameId = xmlCampaign.Details.GameId;

                    if (!string.IsNullOrEmpty(xmlCampaign.Details.GameBackground)) // default null
                    {
                        campaign.GameBackground = GetAsset(url, xmlCampaign.Details.GameBackground, AssetType.IMAGE);
                    }
                }

                // Start and end dates are converted before the promo date and content date
                // fallbacks below, which copy them.
                campaign.StartDate = DateTimeUtils.ConvertToDateTime(xmlCampaign.Details.StartDate, "campaignStartDate");
                campaign.EndDate = DateTimeUtils.ConvertToDateTime(xmlCampaign.Details.EndDate, "campaignEndDate");
                // Logo is assigned even when LogoUri is empty, because GetAsset always returns an
                // Asset.
                campaign.Logo = GetAsset(url, xmlCampaign.Details.LogoUri, AssetType.IMAGE);

                if (!string.IsNullOrEmpty(xmlCampaign.Details.PromoStartDate)) // default campaign start date
                {
                    campaign.PromoStartDate = DateTimeUtils.ConvertToDateTime(xmlCampaign.Details.PromoStartDate, "campaignPromoStartDate");
                }
                else if (campaign.HasPromo) // default to the start date, when there is a promo
                {
                    campaign.PromoStartDate = campaign.StartDate;
                }

                if (!string.IsNullOrEmpty(xmlCampaign.Details.PromoEndDate)) // default campaign end date
                {
                    campaign.PromoEndDate = DateTimeUtils.ConvertToDateTime(xmlCampaign.Details.PromoEndDate, "campaignPromoEndDate");
                }
                else if (campaign.HasPromo) // default to the end date, when there is a promo
                {
                    campaign.PromoEndDate = campaign.EndDate;
                }

                // A missing or empty contents block leaves campaign.Contents as the model set it;
                // if every entry fails to parse, Contents becomes an empty collection rather than
                // staying unset.
                if (xmlCampaign.Contents != null && xmlCampaign.Contents.Contents != null && xmlCampaign.Contents.Contents.Count > 0)
                {
                    ConcurrentDictionary<long, Content> contents = new ConcurrentDictionary<long, Content>();
                    Content content = null;

                    foreach (XMLContent xmlContent in xmlCampaign.Contents.Contents)
                    {
                        content = ParseContent(xmlContent, url);

                        if (content != null)
                        {
                            content.CampaignId = campaign.CampaignId;

                            // Details is non-null here, because ParseContent returns null without
                            // it. Missing dates fall back to the campaign: a content with only an
                            // EndDate gets the campaign StartDate and keeps its own EndDate.
                            if (string.IsNullOrEmpty(xmlContent.Details.StartDate))
                            {
                                content.StartDate = campaign.StartDate;
                            }

                            if (string.IsNullOrEmpty(xmlContent.Details.EndDate))
                            {
                                content.EndDate = campaign.EndDate;
                            }

                            contents.AddOrReplace(content.Id, content);
                        }
                    }

                    campaign.Contents = contents;
                }

                // As with contents, a missing block leaves Triggers unset, while a block whose
                // triggers all parse to null gives an empty list.
                if (xmlCampaign.Triggers != null && xmlCampaign.Triggers.Triggers != null && xmlCampaign.Triggers.Triggers.Count > 0)
                {
                    SerializableList<CampaignTrigger> campaignTriggers = new SerializableList<CampaignTrigger>();
                    CampaignTrigger campaignTrigger = null;

                    foreach (XMLCampaignTrigger xmlCampaignTrigger in xmlCampaign.Triggers.Triggers)
                    {
                        campaignTrigger = ParseTrigger(xmlCampaignTrigger);
                        if(campaignTrigger != null)
                        {
                            campaignTrigger.CampaignId = campaign.CampaignId;
                            
                            // Check if Campaign Type is Timed
                            if (campaign.CampaignType == CampaignType.TIMED)
                            {
                                // For a TIMED campaign the list is rebuilt and the loop stops
                                // after the first trigger that parses, so the campaign holds
                                // exactly one trigger. For example, [AR, ALWAYS] yields a single
                                // trigger of type ONDOWNLOAD. Triggers that parse to null are
                                // skipped and do not end the loop.
                                campaignTriggers = new SerializableList<CampaignTrigger>();
                                // Check if it is TIMED instead of ALWAYS or ONDOWNLOAD
                                if (campaignTrigger.TriggerType != TriggerType.ALWAYS && campaignTrigger.TriggerType != TriggerType.ONDOWNLOAD)
                                {
                                    // Override the trigger type to ONDOWNLOAD
                                    campaignTrigger.TriggerType = TriggerType.ONDOWNLOAD;
                                }
                                // Add single trigger and stop
                                campaignTriggers.Add(campaignTrigger);
                                break;
                            }
                            else
                            {
                                campaignTriggers.Add(campaignTrigger);
                            }
                        }
                    }

                    campaign.Triggers = campaignTriggers;
                }
            }

            return campaign;
        }

        #endregion

        #region Triggers

        /// <summary>
        /// Returns null when the XML trigger or its Details is null; an empty trigger type text
        /// leaves the model's default type in place.
        /// </summary>
        private static CampaignTrigger ParseTrigger(XMLCampaignTrigger xmlCampaignTrigger)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlCampaignTrigger);

            CampaignTrigger campaignTrigger = null;

            if (xmlCampaignTrigger != null && xmlCampaignTrigger.Details != null)
            {
                campaignTrigger = new CampaignTrigger();

                if (!string.IsNullOrEmpty(xmlCampaignTrigger.Details.TriggerType)) // default ALWAYS
                {
                    campaignTrigger.TriggerType = ParseTriggerType(xmlCampaignTrigger.Details.TriggerType);
                }

                // Cue id and trigger id are copied for every trigger type, while Meta1, Meta2 and
                // ArType are set only in the AR branch below.
                campaignTrigger.TriggerCueId = xmlCampaignTrigger.Details.TriggerCueId;
                campaignTrigger.TriggerId = xmlCampaignTrigger.TriggerId;

                // Check to see if the trigger is an AR trigger
                if (campaignTrigger.TriggerType == TriggerType.AR)
                {
                    // Set AR parameters
                    campaignTrigger.Meta1 = xmlCampaignTrigger.Details.Meta1;
                    campaignTrigger.Meta2 = xmlCampaignTrigger.Details.Meta2;

                    // Set the AR type
                    if (String.IsNullOrEmpty(xmlCampaignTrigger.Details.ArType))
                    {
                        // Default to vuphoria type
                        campaignTrigger.ArType = ARType.VUPHORIA;
                    }
                    else
                    {
                        // A non-empty but unmatched text, such as lower-case "vuphoria", gives
                        // ARType.UNKNOWN, whereas an empty text defaults to VUPHORIA.
                        campaignTrigger.ArType = ParseARType(xmlCampaignTrigger.Details.ArType);
                    }
                }
            }

            return campaignTrigger;
        }

        #endregion

        #region Contents

        /// <summary>
        /// Shared by ParseCampaign and ParseBasketItem. Returns null when the XML content or its
        /// Details is null. Enum fields are parsed only from non-empty text, and dates stay unset
        /// when absent so that ParseCampaign can fill them from the campaign.
        /// </summary>
        private static Content ParseContent(XMLContent xmlContent, string url)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing " + xmlContent);

            Content content = null;

            if (xmlContent != null && xmlContent.Details != null)
            {
                content = new Content();

                if (!string.IsNullOrEmpty(xmlContent.Details.ActionType)) // default GOODIES
                {
                    content.ActionType = ParseActionType(xmlContent.Details.ActionType);
                }

                if (!string.IsNullOrEmpty(xmlContent.Details.ContentType)) // default TEXT
                {
                    content.ContentType = ParseContentType(xmlContent.Details.ContentType);
                }

                if (!string.IsNullOrEmpty(xmlContent.Details.PlayBackType)) // default STREAMED
                {
                    content.PlayBackType = ParsePlayBackType(xmlContent.Details.PlayBackType);
                }

                content.Id = xmlContent.Id;
                content.Title = xmlContent.Details.Title;
                content.Description = xmlContent.Details.Description;
                content.Sharable = xmlContent.Details.Sharable;
                content.UnlockAfterInMin = xmlContent.Details.UnlockAfterInMin;
                content.RedemptionRequired = xmlContent.Details.RedemptionRequired;

                if (!string.IsNullOrEmpty(xmlContent.Details.StartDate)) // default campaign start date
                {
                    content.StartDate = DateTimeUtils.ConvertToDateTime(xmlContent.Details.StartDate, "contentStartDate");
                }

                if (!string.IsNullOrEmpty(xmlContent.Details.EndDate)) // default campaign end date
                {
                    content.EndDate = DateTimeUtils.ConvertToDateTime(xmlContent.Details.EndDate, "contentEndDate");
                }

                content.Logo = GetAsset(url, xmlContent.Details.LogoUri, AssetType.IMAGE);

                if (content.ContentType != ContentType.COMPETITION && xmlContent.Details.ContentData != null) // TEXT type (from when there was a CDATA tag) or COMPETITION has no ContentData
                {
                    // The asset type follows the content type; COUPON and TEXT content get a TEXT
                    // asset. Only null is checked, so an empty ContentData string is still
                    // wrapped. For example, SOUND with data "/document/a.mp3" and url "U" gives an
                    // AUDIO asset named "U/document/a.mp3".
                    content.ContentData = GetAsset(url, xmlContent.Details.ContentData, GetAssetTypeForContentType(content.ContentType));
                }

                content.RegistrationRequired = xmlContent.Details.RegistrationRequired;
                content.SetCalendarReminder = xmlContent.Details.SetCalendarReminder;
                content.TermsAndConditions = xmlContent.Details.TermsAndConditions;
                content.PrizeCode = xmlContent.Details.PrizeCode;
                content.AllowMultiple = xmlContent.Details.AllowMultiple;
                // AgeLimit is built on every call from the raw XML value, whatever that value is.
                content.AgeLimit = new AgeLimit(xmlContent.Details.AgeLimit);
                content.NotificationDelay = xmlContent.Details.NotificationDelay;
                content.NotificationMessage = xmlContent.Details.NotificationMessage;
                // Like Logo, ContentImage is always an Asset, even when ContentImageUri is empty.
                content.ContentImage = GetAsset(url, xmlContent.Details.ContentImageUri, AssetType.IMAGE);

                if (!string.IsNullOrEmpty(xmlContent.Details.GenderGroup)) // default ALL
                {
                    content.GenderGroup = ParseGenderType(xmlContent.Details.GenderGroup);
                }

                if (!string.IsNullOrEmpty(xmlContent.Details.PrizeAwardingGroup)) // default ONE2ONE
                {
                    content.PrizeAwardingGroup = ParsePrizeAwardingGroupType(xmlContent.Details.PrizeAwardingGroup);
                }

                if (!string.IsNullOrEmpty(xmlContent.Details.RepresentationFormat)) // default ALPHA_NUMERIC
                {
                    content.RepresentationFormat = ParseRepresentationFormat(xmlContent.Details.RepresentationFormat);
                }

                // Required from basket sync
                content.InBasketExpiryTime = xmlContent.Details.InBasketExpiryTime;
                // ParseBasketItem copies the parsed flow into the item's coupon, so this value
                // also decides how a basket coupon is redeemed.
                if (!string.IsNullOrEmpty(xmlContent.Details.RedemptionFlow)) // default SCANNED
                {
                    content.CouponRedemptionFlow = ParseRedemptionFlow(xmlContent.Details.RedemptionFlow);
                }
            }

            return content;
        }
        /// <summary>
        /// Accepts three spellings of each flow; any other casing such as "kEYED", an unknown text
        /// or null gives SCANNED. Unlike the other parsers, it logs at info level.
        /// </summary>
        private static CouponRedemptionFlow ParseRedemptionFlow(string xmlString)
        {
            CoreLogger.LogInfo(LOG_CLASSNAME, "ParseRedemptionFlow: xmlString = " + xmlString);
            switch (xmlString)
            {
                case "KEYED":
                case "keyed":
                case "Keyed":
                    return CouponRedemptionFlow.KEYED;
                case "SCANNED":
                case "scanned":
                case "Scanned":
                    return CouponRedemptionFlow.SCANNED;
                default:
                    return CouponRedemptionFlow.SCANNED;
            }
        }

        #endregion

        #region Baskets

        /// <summary>
        /// Returns null for a null or empty list. Items that parse to null are skipped, so the
        /// result can be an empty map. Dictionary.Add throws ArgumentException when two items
        /// produce equal BasketItemCacheId keys.
        /// </summary>
        public static Dictionary<BasketItemCacheId, BasketItem> ParseBasketSynch(List<XMLBasketItem> xmlBasketItems, string url)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing BasketSynch Data");

            if (xmlBasketItems == null || xmlBasketItems.Count == 0)
            {
                return null;
            }

            Dictionary<BasketItemCacheId, BasketItem> basketItemsMap = new Dictionary<BasketItemCacheId, BasketItem>();
            BasketItem basketItem = null;

            foreach (XMLBasketItem xmlBasketItem in xmlBasketItems)
            {
                basketItem = ParseBasketItem(xmlBasketItem, url);

                if (basketItem != null)
                {
                    basketItemsMap.Add(basketItem.BasketItemId, basketItem);
                }
            }

            return basketItemsMap;
        }

        /// <summary>
        /// Returns null when the XML item or its BasketId is null; Details is read without a check,
        /// so it must be present.
        /// </summary>
        public static BasketItem ParseBasketItem(XMLBasketItem xmlBasketItem, string url)
        {
            if (xmlBasketItem == null || xmlBasketItem.BasketId == null)
            {
                return null;
            }

            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing BasketItem [" + xmlBasketItem + "]");

            BasketItem basketItem = new BasketItem();

            // Figure item cache id
            BasketItemCacheId basketItemCacheId = new BasketItemCacheId(xmlBasketItem.Details.SerialNo, xmlBasketItem.BasketId.SerialId);

            // Get teh content
            if (xmlBasketItem.Content != null)
            {
                basketItem.Content = ParseContent(xmlBasketItem.Content, url);
                if (basketItem.Content != null)
                {
                    // Content id and the multiple-allowed flag are added only when the content
                    // parses; otherwise the id holds just the two serials. The id is stored into
                    // the item only after these fields are set, so the stored value carries them
                    // whatever kind of type BasketItemCacheId is.
                    basketItemCacheId.ContentId = basketItem.Content.Id;
                    basketItemCacheId.MultipleAllowed = basketItem.Content.AllowMultiple;
                }
            }
            basketItem.BasketItemId = basketItemCacheId;

            basketItem.Blocked = xmlBasketItem.Details.Locked;
            basketItem.Consumed = xmlBasketItem.Details.Consumed;
            // Status is parsed even when the text is null, which yields ACTIVE. The read flag
            // comes from VStatus.
            basketItem.BasketItemStatus = ParseBasketItemStatus(xmlBasketItem.Details.Status);
            basketItem.Read = xmlBasketItem.Details.VStatus;

            // Each date is set only when its text is present; otherwise the item keeps its model
            // default.
            if (!string.IsNullOrEmpty(xmlBasketItem.Details.DeletionDate))
            {
                basketItem.DeletionDate = DateTimeUtils.ConvertToDateTime(xmlBasketItem.Details.DeletionDate, "basketItemDeletionDate");
            }
            if (!string.IsNullOrEmpty(xmlBasketItem.Details.ExpiryDate))
            {
                basketItem.ExpiryDate = DateTimeUtils.ConvertToDateTime(xmlBasketItem.Details.ExpiryDate, "basketItemExpiryDate");
            }
            if (!string.IsNullOrEmpty(xmlBasketItem.Details.TriggerTime))
            {
                basketItem.EntryTimeStamp = DateTimeUtils.ConvertToDateTime(xmlBasketItem.Details.TriggerTime, "basketItemEntryTimeStamp");
            }

            // Get the coupon
            if (xmlBasketItem.Details.Coupon)
            {
                // A coupon is created only when the Coupon flag is set. A missing or unmatched
                // CouponStatus makes RedeemStatus ERROR.
                Coupon coupon = new Coupon();
                coupon.CouponCode = xmlBasketItem.Details.CouponCode;
                coupon.RedeemStatus = ParseRedeemStatus(xmlBasketItem.Details.CouponStatus);
                // Format and flow are read from the parsed content when the content block above
                // produced one. Otherwise they keep the Coupon defaults.
                if (basketItem.Content != null)
                {
                    coupon.RepresentationFormat = basketItem.Content.RepresentationFormat;
                    coupon.RedemptionFlow = basketItem.Content.CouponRedemptionFlow;
                }
                basketItem.Coupon = coupon;
            }

            return basketItem;
        }

        /// <summary>
        /// The default label sits first, but C# still tests every case label. Matching is
        /// case-sensitive, so "redeemed" or null gives ERROR.
        /// </summary>
        private static RedeemStatus ParseRedeemStatus(string xmlCouponStatus)
        {
            switch (xmlCouponStatus)
            {
                default:
                    return RedeemStatus.ERROR;
                case "ABSENT":
                    return RedeemStatus.ABSENT;
                case "DELIVERED":
                    return RedeemStatus.DELIVERED;
                case "REDEEMED":
                    return RedeemStatus.REDEEMED;
            }
        }

        /// <summary>
        /// EXPIRED and DELETED are matched exactly; anything else, including null, gives ACTIVE.
        /// </summary>
        private static BasketItemStatus ParseBasketItemStatus(string basketItemStatusText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing BasketItemStatus for basketItemStatusText[" + basketItemStatusText + "]");

            switch (basketItemStatusText)
            {
                case BASKET_ITEM_STATUS_EXPIRED:
                    return BasketItemStatus.EXPIRED;
                case BASKET_ITEM_STATUS_DELETED:
                    return BasketItemStatus.DELETED;
                default:
                    return BasketItemStatus.ACTIVE;
            }
        }

        #endregion

        /// <summary>
        /// Exact match only; any other text gives UNKNOWN.
        /// </summary>
        private static ARType ParseARType(string arTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing ARType for arTypeText[" + arTypeText + "]");

            switch (arTypeText)
            {
                case AR_TYPE_VUPHORIA:
                    return ARType.VUPHORIA;
                default:
                    return ARType.UNKNOWN;
            }
        }

        /// <summary>
        /// IMAGE, LINK, SOUND and VIDEO map to their asset types, SOUND becoming AUDIO; every other
        /// content type becomes a TEXT asset.
        /// </summary>
        private static AssetType GetAssetTypeForContentType(ContentType contentType)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing AssetType for contentType[" + contentType + "]");

            switch (contentType)
            {
                case ContentType.IMAGE:
                    return AssetType.IMAGE;
                case ContentType.LINK:
                    return AssetType.LINK;
                case ContentType.SOUND:
                    return AssetType.AUDIO;
                case ContentType.VIDEO:
                    return AssetType.VIDEO;
                default:
                    return AssetType.TEXT;
            }
        }

        /// <summary>
        /// Empty text never reaches here, because ParseTrigger skips the call. Unmatched text gives
        /// ALWAYS.
        /// </summary>
        private static TriggerType ParseTriggerType(string triggerTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing TriggerType for triggerTypeText[" + triggerTypeText + "]");

            switch (triggerTypeText)
            {
                case TRIGGER_TYPE_AUDIOCUE:
                    return TriggerType.AUDIOCUE;
                case TRIGGER_TYPE_AR:
                    return TriggerType.AR;
                // TIMED is not kept as a type of its own; it is read as ONDOWNLOAD, matching the
                // override ParseCampaign applies to TIMED campaigns.
                case TRIGGER_TYPE_TIMED:
                    return TriggerType.ONDOWNLOAD;
                case TRIGGER_TYPE_ONDOWNLOAD:
                    return TriggerType.ONDOWNLOAD;
                default:
                    return TriggerType.ALWAYS;
            }
        }

        /// <summary>
        /// GOODIES has no case and is reached through the default branch, so unknown texts also
        /// become BASKET.
        /// </summary>
        private static ActionType ParseActionType(string actionTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing ActionType for actionTypeText[" + actionTypeText + "]");

            switch (actionTypeText)
            {
                case ACTION_TYPE_GAME:
                    return ActionType.GAME;
                case ACTION_TYPE_INSTANTANEOUS:
                    return ActionType.INSTANTANEOUS;
                case ACTION_TYPE_POPUP:
                    return ActionType.POPUP;
                default:
                    return ActionType.BASKET;
            }
        }

        /// <summary>
        /// Only CACHED is matched; everything else is STREAMED.
        /// </summary>
        private static PlayBackType ParsePlayBackType(string playBackTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing PlayBackType for playBackTypeText[" + playBackTypeText + "]");

            switch (playBackTypeText)
            {
                case PLAY_BACK_TYPE_CACHED:
                    return PlayBackType.CACHED;
                default:
                    return PlayBackType.STREAMED;
            }
        }

        /// <summary>
        /// DEFAULT has no case of its own; unmatched text, such as lower-case "promotion", gives
        /// DEFAULT.
        /// </summary>
        private static CampaignType ParseCampaignType(string campaignTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing CampaignType for campaignTypeText[" + campaignTypeText + "]");

            switch (campaignTypeText)
            {
                case CAMPAIGN_TYPE_GAME:
                    return CampaignType.GAME;
                case CAMPAIGN_TYPE_PROMOTIONAL:
                    return CampaignType.PROMOTIONAL;
                case CAMPAIGN_TYPE_TIMED:
                    return CampaignType.TIMED;
                default:
                    return CampaignType.DEFAULT;
            }
        }

        /// <summary>
        /// TEXT is reached through the default branch, so any unmatched text becomes TEXT content.
        /// </summary>
        private static ContentType ParseContentType(string contentTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing ContentType for contentTypeText[" + contentTypeText + "]");

            switch (contentTypeText)
            {
                case CONTENT_TYPE_COMPETITION:
                    return ContentType.COMPETITION;
                case CONTENT_TYPE_COUPON:
                    return ContentType.COUPON;
                case CONTENT_TYPE_SOUND:
                    return ContentType.SOUND;
                case CONTENT_TYPE_VIDEO:
                    return ContentType.VIDEO;
                case CONTENT_TYPE_IMAGE:
                    return ContentType.IMAGE;
                case CONTENT_TYPE_LINK:
                    return ContentType.LINK;
                default:
                    return ContentType.TEXT;
            }
        }

        private static GenderType ParseGenderType(string genderTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing GenderType for genderTypeText[" + genderTypeText + "]");

            switch (genderTypeText)
            {
                case GENDER_TYPE_MALE:
                    return GenderType.MALE;
                case GENDER_TYPE_FEMALE:
                    return GenderType.FEMALE;
                default:
                    return GenderType.ALL;
            }
        }

        /// <summary>
        /// Unmatched text, including ONE2ONE itself, gives ONE2ONE.
        /// </summary>
        private static PrizeAwardingGroupType ParsePrizeAwardingGroupType(string prizeAwardingGroupTypeText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing PrizeAwardingGroupType for prizeAwardingGroupTypeText[" + prizeAwardingGroupTypeText + "]");

            switch (prizeAwardingGroupTypeText)
            {
                case PRIZE_AWARDING_GROUP_TYPE_ONKNOCKOUT:
                    return PrizeAwardingGroupType.ONKNOCKOUT;
                case PRIZE_AWARDING_GROUP_TYPE_SUBSETCORRECT:
                    return PrizeAwardingGroupType.SUBSETCORRECT;
                default:
                    return PrizeAwardingGroupType.ONE2ONE;
            }
        }

        /// <summary>
        /// ALPHA_NUMERIC is reached through the default branch, together with any unknown format
        /// text.
        /// </summary>
        private static RepresentationFormat ParseRepresentationFormat(string representationFormatText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing RepresentationFormat for representationFormatText[" + representationFormatText + "]");

            switch (representationFormatText)
            {
                case REPRESENTATION_FORMAT_CODE_128:
                    return RepresentationFormat.CODE_128;
                case REPRESENTATION_FORMAT_CODE_39:
                    return RepresentationFormat.CODE_39;
                case REPRESENTATION_FORMAT_EAN_8:
                    return RepresentationFormat.EAN_8;
                case REPRESENTATION_FORMAT_EAN_13:
                    return RepresentationFormat.EAN_13;
                case REPRESENTATION_FORMAT_UPC_A:
                    return RepresentationFormat.UPC_A;
                case REPRESENTATION_FORMAT_CODABAR:
                    return RepresentationFormat.CODABAR;
                case REPRESENTATION_FORMAT_QR_CODE:
                    return RepresentationFormat.QR_CODE;
                default:
                    return RepresentationFormat.ALPHA_NUMERIC;
            }
        }

        private static Asset GetAsset(string url, string name, AssetType assetType, byte[] bytes = null)
        {
            // For some old demo campaigns, the url is empty, so the asset is built from the name alone.
            // An Asset is always returned (never null), so that the user can go on to the game.
            if (String.IsNullOrEmpty(url))
            {
                return new Asset(name, assetType, bytes);
            }

            // Only names under the document path get the url prefix, by plain concatenation: url
            // "U" and name "/document/x.png" give "U/document/x.png". A name such as "img/x.png",
            // or a null name, is passed on unchanged.
            if (!String.IsNullOrEmpty(name) && name.StartsWith(CMS_DOCUMENT_PATH))
            {
                name = url + name;
            }

            return new Asset(name, assetType, bytes);
        }
    }
}

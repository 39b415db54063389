/*
 * Holds one campaign's data (identity, texts, images, run dates, an optional promo block, game and
 * article links) together with its triggers and its contents, and persists all of it through
 * ISerializable. GetObjectData writes every field under a string key, and the (SerializationInfo,
 * StreamingContext) constructor reads the same keys back, so the two key lists must stay in step.
 * SortCampaigns hands out a comparer that orders campaigns by promo flag, then by promo or start
 * date, then by id. The properties are plain get/set pairs with no validation.
 */
using System;
using TaldeVex.Core.Tools;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;


namespace TaldeVex.Domain.Model
{
	/// <summary>
	/// Because the type implements ISerializable, a formatter calls GetObjectData and the special
	/// constructor instead of copying fields itself.
	/// </summary>
	[Serializable]
    public class Campaign : ISerializable
    {
        // FIELDS

        private SerializableList<CampaignTrigger> triggers;

        /// <summary>
        /// Contents are keyed by a long; nothing here checks that a key matches the stored
        /// Content's own id.
        /// </summary>
        private ConcurrentDictionary<long, Content> contents;

        private long campaignId = 0;
        private string version = null;

        private string title = null;
        private string description = null;

        private Asset logo = null;

        /// <summary>
        /// DateTime.MinValue is the initial value of both run dates. The comparer below treats it
        /// as the earliest possible date, so a campaign with no start date sorts last within its
        /// group.
        /// </summary>
        private DateTime startDate = DateTime.MinValue;
        private DateTime endDate = DateTime.MinValue;

        private CampaignType campaignType = CampaignType.DEFAULT;

        /// <summary>
        /// hasPromo decides which date the comparer uses: promo campaigns are compared by
        /// promoStartDate, the others by startDate.
        /// </summary>
        private bool hasPromo = false;

        private Asset headerImage = null;
        
        private string promoTitle;
        private string promoBodyText;
        private DateTime promoStartDate = DateTime.MinValue;
        private DateTime promoEndDate = DateTime.MinValue;

        /// <summary>
        /// gameId has no initializer, so a new campaign starts with 0.
        /// </summary>
        private long gameId;
        private Asset gameBackground = null;
        
        private long articleId = 0;


        // CONSTRUCTORS

        public Campaign()
        {
        }

        /// <summary>
        /// There is no version check here, unlike Content. Every key written by GetObjectData must
        /// be present, because SerializationInfo.GetValue throws SerializationException for a
        /// missing name. Reading a new key here therefore fails on data saved without it.
        /// </summary>
        public Campaign (SerializationInfo info, StreamingContext context)
        {
            this.triggers = (SerializableList<CampaignTrigger>)info.GetValue("triggers", typeof(SerializableList<CampaignTrigger>));
            this.contents = (ConcurrentDictionary<long, Content>)info.GetValue("contents", typeof(ConcurrentDictionary<long, Content>));

            this.campaignId = (long)info.GetValue("campaignId", typeof(long));
            this.version = (string)info.GetValue("version", typeof(string));
            this.title = (string)info.GetValue("title", typeof(string));
            this.description = (string)info.GetValue("description", typeof(string));
            this.logo = (Asset)info.GetValue("logo", typeof(Asset));
            this.startDate = (DateTime)info.GetValue("startDate", typeof(DateTime));
            this.endDate = (DateTime)info.GetValue("endDate", typeof(DateTime));
            // The enum travels as its int value, matching the (int) cast in GetObjectData.
            // Renumbering CampaignType members would change what stored data maps to.
            this.campaignType = (CampaignType)(int)info.GetValue("campaignType", typeof(int));
            this.hasPromo = (bool)info.GetValue("hasPromo", typeof(bool));
            this.headerImage = (Asset)info.GetValue("headerImage", typeof(Asset));
            this.promoTitle = (string)info.GetValue("promoTitle", typeof(string));
            this.promoBodyText = (string)info.GetValue("promoBodyText", typeof(string));
            this.promoStartDate = (DateTime)info.GetValue("promoStartDate", typeof(DateTime));
            this.promoEndDate = (DateTime)info.GetValue("promoEndDate", typeof(DateTime));
            this.gameId = (long)info.GetValue("gameId", typeof(long));
            this.gameBackground = (Asset)info.GetValue("gameBackground", typeof(Asset));
            this.articleId = (long)info.GetValue("articleId", typeof(long));
        }
        
        
        // METHODS

        public static IComparer<Campaign> SortCampaigns()
        {
            // A new comparer is made per call; it holds no fields, so one shared instance would
            // behave the same.
            return new SortCampaignHelper();
        }

        /// <summary>
        /// In an ascending sort, campaigns without a promo come first and promo campaigns after.
        /// Within each group the later date comes first, and on equal dates the higher campaignId
        /// comes first. Both arguments must be non-null, since their members are read without a
        /// check.
        /// </summary>
        private class SortCampaignHelper : IComparer<Campaign>
        {           
            public int Compare (Campaign c1, Campaign c2)
            {
                // If c1 has a promo and c2 has none, the method returns 1, which places c1 after
                // c2 in an ascending sort such as List.Sort.
                if (c1.HasPromo && !c2.HasPromo)
                {
                    return 1;
                }
                else if (!c1.HasPromo && c2.HasPromo)
                {
                    return -1;
                }
                else if (c1.HasPromo && c2.HasPromo) // sort by promoStartDate
                {
                    if (c1.promoStartDate.CompareTo (c2.promoStartDate) == 0)
                    {
                        // Example: ids 5 and 9 on the same date give 9 - 5 = 4, a positive result,
                        // so campaign 5 goes after campaign 9.
                        return (int) (c2.campaignId - c1.campaignId); // if no difference, get the newest campaign
                    }

                    // The arguments are swapped to reverse the order. If c1's promoStartDate is
                    // one day later than c2's, the result is -1, so c1 comes first.
                    return c2.promoStartDate.CompareTo (c1.promoStartDate); // the late this date the better
                }
                else // sort by startDate
                {
                    if (c1.startDate.CompareTo (c2.startDate) == 0)
                    {
                        return (int) (c2.campaignId - c1.campaignId); // if no difference, get the newest campaign
                    }

                    // The same reversed comparison on startDate applies to the group without a
                    // promo.
                    return c2.startDate.CompareTo (c1.startDate); // the late this date the better
                }
            }
        }

                      
        
        // PROPERTIES

        public SerializableList<CampaignTrigger> Triggers
        {
            get { return this.triggers; }
            set { this.triggers = value; }
        }

        public ConcurrentDictionary<long, Content> Contents
		{
            get { return this.contents; }
            set { this.contents = value; }
		}

        public long CampaignId
        {
            get { return campaignId; }
            set { campaignId = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Asset Logo
        {
            get { return logo; }
            set { logo = value; }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        public CampaignType CampaignType
        {
            get { return campaignType; }
            set { campaignType = value; }
        }

        public bool HasPromo
        {
            get { return hasPromo; }
            set { hasPromo = value; }
        }

        public Asset HeaderImage
        {
            get { return headerImage; }
            set { headerImage = value; }
        }

        public string PromoTitle
        {
            get { return promoTitle; }
            set { promoTitle = value; }
        }

        public string PromoBodyText
        {
            get { return promoBodyText; }
            set { promoBodyText = value; }
        }

        public DateTime PromoStartDate
        {
            get { return promoStartDate; }
            set { promoStartDate = value; }
        }

        public DateTime PromoEndDate
        {
            get { return promoEndDate; }
            set { promoEndDate = value; }
        }

        public long GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }

        public Asset GameBackground
        {
            get { return gameBackground; }
            set { gameBackground = value; }
        }

        public long ArticleId
        {
            get { return articleId; }
            set { articleId = value; }
        }

        #region ISerializable implementation

        /// <summary>
        /// Writes every field, triggers and contents included, under exactly the keys the
        /// deserialization constructor reads.
        /// </summary>
        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            info.AddValue("triggers", this.triggers, typeof(SerializableList<CampaignTrigger>));
            info.AddValue("contents", this.contents, typeof(ConcurrentDictionary<long, Content>));

            info.AddValue("campaignId", this.campaignId, typeof(long));
            info.AddValue("version", this.version, typeof(string));
            info.AddValue("title", this.title, typeof(string));
            info.AddValue("description", this.description, typeof(string));
            info.AddValue("logo", this.logo, typeof(Asset));
            info.AddValue("startDate", this.startDate, typeof(DateTime));
            info.AddValue("endDate", this.endDate, typeof(DateTime));
            // Stored as int to match the (int) read in the constructor.
            info.AddValue("campaignType", (int)this.campaignType, typeof(int));
            info.AddValue("hasPromo", this.hasPromo, typeof(bool));
            info.AddValue("headerImage", this.headerImage, typeof(Asset));            
            info.AddValue("promoTitle", this.promoTitle, typeof(string));
            info.AddValue("promoBodyText", this.promoBodyText, typeof(string));
            info.AddValue("promoStartDate", this.promoStartDate, typeof(DateTime));
            info.AddValue("promoEndDate", this.promoEndDate, typeof(DateTime));
            info.AddValue("gameId", this.gameId, typeof(long));
            info.AddValue("gameBackground", this.gameBackground, typeof(Asset));
            info.AddValue("articleId", this.articleId, typeof(long));
        }

        #endregion
        
        public override string ToString()
        {
            // Lists scalar fields only and leaves out triggers and contents. A missing
            // gameBackground is written as the text null, while other null references render as
            // empty text through string.Format.
            return string.Format("[Campaign: campaignId={0}, version={1}, title={2}, description={3}, logo={4}, startDate={5}, endDate={6}, campaignType={7}, hasPromo={8}, headerImage={9}, promoTitle={10}, promoBodyText={11}, promoStartDate={12}, promoEndDate={13}, gameId={14}, gameBackground={15}, articleId={16}]", campaignId, version, title, description, logo, startDate, endDate, campaignType, hasPromo, headerImage, promoTitle, promoBodyText, promoStartDate, promoEndDate, gameId, gameBackground == null ? "null" : gameBackground.ToString(), articleId);
        }
    }


}

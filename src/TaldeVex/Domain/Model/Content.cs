/*
 * Holds one content item of a campaign and implements IContent by overriding its members with
 * plain field-backed properties. The data covers texts, assets and dates; flags for sharing,
 * redemption, registration and reminders; prize and coupon data; targeting by age and gender; and
 * notification settings. It persists itself through ISerializable with an explicit format version:
 * GetObjectData writes the version number first and then every field by key. The deserialization
 * constructor reads the version and then only the keys that version contains. Data saved before
 * the coupon redemption flow existed therefore still loads, with that field left at NONE.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class Content : IContent, ISerializable
    {
        /// <summary>
        /// This format number is written with every object. When a field is added, raise it and add
        /// a matching &gt;= block in the deserialization constructor, so older data skips keys it
        /// never had.
        /// </summary>
        public const int BINARY_SERIALIZATION_VERSION = 2;

		// FIELDS
        
        private long id = 0;
        private string title = null;
        private string description = null;
        /// <summary>
        /// These initial values apply to new objects only. Deserialization overwrites each of them,
        /// except couponRedemptionFlow when the data is version 1.
        /// </summary>
        private ContentType contentType = ContentType.NONE;
        private PlayBackType playBackType = PlayBackType.STREAMED;
        private Asset contentData = null;
        private bool sharable = false;

        private ActionType actionType = ActionType.NONE;

        private int unlockAfterInMin = 0;

        private bool redemptionRequired = false;

        private DateTime startDate = DateTime.MinValue;
        private DateTime endDate = DateTime.MinValue;

        private Asset logo = null;

        private bool registrationRequired = false;
        private bool setCalendarReminder = false;

        private Asset contentImage = null;

        private string termsAndConditions = null;
        private string prizeCode = null;
        private bool allowMultiple = false;

        private AgeLimit ageLimit = null;

        private GenderType genderGroup = GenderType.ALL;
        private PrizeAwardingGroupType prizeAwardingGroup = PrizeAwardingGroupType.ALL;

        private RepresentationFormat representationFormat = RepresentationFormat.CODE_128;

        /// <summary>
        /// inBasketExpiryTime has no initializer, so a new object starts with 0.
        /// </summary>
        private int inBasketExpiryTime;

        private int notificationDelay = 0;

        private string notificationMessage = null;

        /// <summary>
        /// Added in format version 2. The version test in the deserialization constructor decides
        /// whether its key is read.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private CouponRedemptionFlow _couponRedemptionFlow = CouponRedemptionFlow.NONE;
        
        private long campaignId;


		// CONSTRUCTORS

        public Content()
        {
        }

        /// <summary>
        /// Reads the version stored by GetObjectData, then only the keys present in that version.
        /// If a requested key is missing, GetValue throws SerializationException and
        /// deserialization fails.
        /// </summary>
        public Content (SerializationInfo info, StreamingContext context)
        {
            // Versioning for when new fields are added
            int binarySerializationVersion;
            // Data written before the version key existed has no such entry, so GetValue throws
            // and the catch below treats the data as version 1.
            try
            {
                binarySerializationVersion = (int) info.GetValue("binarySerializationVersion", typeof(int));
            }
            catch
            {
                // Example: an item saved with only the version 1 keys lands here. It reads the 27
                // keys below, skips the version 2 block and keeps couponRedemptionFlow at its
                // initial NONE.
                binarySerializationVersion = 1;
            }

            if (binarySerializationVersion >= 1)
            {
                this.id = (long) info.GetValue ("id", typeof(long));
                this.title = (string) info.GetValue ("title", typeof(string));
                this.description = (string) info.GetValue ("description", typeof(string));
                // Enums are stored as ints and cast back. Each enum must keep the numbers of its
                // members for stored data to map to the same values.
                this.contentType = (ContentType) (int) info.GetValue ("contentType", typeof(int));
                this.contentData = (Asset) info.GetValue ("contentData", typeof(Asset));
                this.sharable = (bool) info.GetValue ("sharable", typeof(bool));
                this.playBackType = (PlayBackType) (int) info.GetValue ("playBackType", typeof(int));
                this.actionType = (ActionType) (int) info.GetValue ("actionType", typeof(int));
                this.unlockAfterInMin = (int) info.GetValue ("unlockAfterInMin", typeof(int));
                this.redemptionRequired = (bool) info.GetValue ("redemptionRequired", typeof(bool));
                this.startDate = (DateTime) info.GetValue ("startDate", typeof(DateTime));
                this.endDate = (DateTime) info.GetValue ("endDate", typeof(DateTime));
                this.logo = (Asset) info.GetValue ("logo", typeof(Asset));
                this.registrationRequired = (bool) info.GetValue ("registrationRequired", typeof(bool));
                this.setCalendarReminder = (bool) info.GetValue ("setCalendarReminder", typeof(bool));
                this.contentImage = (Asset) info.GetValue ("contentImage", typeof(Asset));
                this.termsAndConditions = (string) info.GetValue ("termsAndConditions", typeof(string));
                this.prizeCode = (string) info.GetValue ("prizeCode", typeof(string));
                this.allowMultiple = (bool) info.GetValue ("allowMultiple", typeof(bool));
                this.ageLimit = (AgeLimit) info.GetValue ("ageLimit", typeof(AgeLimit));
                this.genderGroup = (GenderType) (int) info.GetValue ("genderGroup", typeof(int));
                this.prizeAwardingGroup = (PrizeAwardingGroupType) (int) info.GetValue ("prizeAwardingGroup", typeof(int));
                this.representationFormat = (RepresentationFormat) (int) info.GetValue ("representationFormat", typeof(int));
                this.inBasketExpiryTime = (int) info.GetValue ("inBasketExpiryTime", typeof(int));
                this.notificationDelay = (int) info.GetValue ("notificationDelay", typeof(int));
                this.notificationMessage = (string) info.GetValue ("notificationMessage", typeof(string));
                this.campaignId = (long) info.GetValue ("campaignId", typeof(long));
            }

            // Version 2 and later also carry the coupon redemption flow. A higher version number
            // would still read only the keys listed here and ignore any others.
            if (binarySerializationVersion >= 2)
            {
                // The key is "couponRedemptionFlow" without the field's underscore, matching what
                // GetObjectData writes.
                this._couponRedemptionFlow = (CouponRedemptionFlow) (int) info.GetValue ("couponRedemptionFlow", typeof(int));
            }
        }
        
        
        // PROPERTIES
        
        override public long Id
        {
            get { return id; }
            set { id = value; }
        }
        
        override public string Title
        {
            get { return title; }
            set { title = value; }
        }
        
        override public string Description
        {
            get { return description; }
            set { description = value; }
        }

        override public ContentType ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }

        override public Asset ContentData
        {
            get { return contentData; }
            set { contentData = value; }
        }

        override public bool Sharable
        {
            get { return sharable; }
            set { sharable = value; }
        }
        
        override public PlayBackType PlayBackType
        {
            get { return playBackType; }
            set { playBackType = value; }
        }

        override public ActionType ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }
        
        override public int UnlockAfterInMin
        {
            get { return unlockAfterInMin; }
            set { unlockAfterInMin = value; }
        }

        override public bool RedemptionRequired
        {
            get { return redemptionRequired; }
            set { redemptionRequired = value; }
        }

        override public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        override public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        override public Asset Logo
        {
            get { return logo; }
            set { logo = value; }
        }

        override public bool RegistrationRequired
        {
            get { return registrationRequired; }
            set { registrationRequired = value; }
        }

        override public bool SetCalendarReminder
        {
            get { return setCalendarReminder; }
            set { setCalendarReminder = value; }
        }

        override public Asset ContentImage
        {
            get { return contentImage; }
            set { contentImage = value; }
        }

        override public string TermsAndConditions
        {
            get { return termsAndConditions; }
            set { termsAndConditions = value; }
        }

        override public string PrizeCode
        {
            get { return prizeCode; }
            set { prizeCode = value; }
        }

        override public bool AllowMultiple
        {
            get { return allowMultiple; }
            set { allowMultiple = value; }
        }

        override public AgeLimit AgeLimit
        {
            get { return ageLimit; }
            set { ageLimit = value; }
        }

        override public GenderType GenderGroup
        {
            get { return genderGroup; }
            set { genderGroup = value; }
        }

        override public PrizeAwardingGroupType PrizeAwardingGroup
        {
            get { return prizeAwardingGroup; }
            set { prizeAwardingGroup = value; }
        }

        override public RepresentationFormat RepresentationFormat
        {
            get { return representationFormat; }
            set { representationFormat = value; }
        }

        /// <summary>
        /// This is a plain property, not an override of IContent, unlike the members around it.
        /// </summary>
        public int InBasketExpiryTime
        {
            get { return inBasketExpiryTime; }
            set { inBasketExpiryTime = value; }
        }

        override public long CampaignId
        {
            get { return campaignId; }
            set { campaignId = value; }
        }

        override public int NotificationDelay
        {
            get { return notificationDelay; }
            set { notificationDelay = value; }
        }

        override public string NotificationMessage
        {
            get { return notificationMessage; }
            set { notificationMessage = value; }
        }

        /// <summary>
        /// Backed by the field that only version 2 or later data restores.
        /// </summary>
        override public CouponRedemptionFlow CouponRedemptionFlow
        {
            get { return _couponRedemptionFlow; }
            set { _couponRedemptionFlow = value; }
        }

        #region ISerializable implementation

        /// <summary>
        /// It is virtual, so a derived type can add its own keys. An override must call this method
        /// to keep the version entry and the base keys.
        /// </summary>
        public virtual void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            // See binarySerializationVersion in the deserialization constructor for the reason why this is here
            info.AddValue("binarySerializationVersion", BINARY_SERIALIZATION_VERSION, typeof(int));

            // Every key is written regardless of what was read, so output is always in the current
            // format. Key names must match those read back in the constructor.
            info.AddValue ("id", this.id, typeof(long));
            info.AddValue ("title", this.title, typeof(string));
            info.AddValue ("description", this.description, typeof(string));
            // Enums are written as ints, mirroring the (int) casts in the deserialization
            // constructor.
            info.AddValue ("contentType", (int) this.contentType, typeof(int));
            info.AddValue ("contentData", this.contentData, typeof(Asset));
            info.AddValue ("sharable", this.sharable, typeof(bool));
            info.AddValue ("playBackType", (int) this.playBackType, typeof(int));
            info.AddValue ("actionType", (int) this.actionType, typeof(int));
            info.AddValue ("unlockAfterInMin", this.unlockAfterInMin, typeof(int));
            info.AddValue ("redemptionRequired", this.redemptionRequired, typeof(bool));
            info.AddValue ("startDate", this.startDate, typeof(DateTime));
            info.AddValue ("endDate", this.endDate, typeof(DateTime));
            info.AddValue ("logo", this.logo, typeof(Asset));
            info.AddValue ("registrationRequired", this.registrationRequired, typeof(bool));
            info.AddValue ("setCalendarReminder", this.setCalendarReminder, typeof(bool));
            info.AddValue ("contentImage", this.contentImage, typeof(Asset));
            info.AddValue ("termsAndConditions", this.termsAndConditions, typeof(string));
            info.AddValue ("prizeCode", this.prizeCode, typeof(string));
            info.AddValue ("allowMultiple", this.allowMultiple, typeof(bool));
            info.AddValue ("ageLimit", this.ageLimit, typeof(AgeLimit));
            info.AddValue ("genderGroup", (int) this.genderGroup, typeof(int));
            info.AddValue ("prizeAwardingGroup", (int) this.prizeAwardingGroup, typeof(int));
            info.AddValue ("representationFormat", (int) this.representationFormat, typeof(int));
            info.AddValue ("inBasketExpiryTime", this.inBasketExpiryTime, typeof(int));
            info.AddValue ("notificationDelay", this.notificationDelay, typeof(int));
            info.AddValue ("notificationMessage", this.notificationMessage, typeof(string));
            info.AddValue ("campaignId", this.campaignId, typeof(long));
            // This is the newest key, which version 2 readers expect to find.
            info.AddValue ("couponRedemptionFlow", (int)this._couponRedemptionFlow, typeof(int));
        }

        #endregion

        /// <summary>
        /// Lists all 28 values, couponRedemptionFlow included; null references show as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Content: id={0}, title={1}, description={2},contentType={3}, contentData={4}, sharable={5}, playBackType={6},actionType={7}, unlockAfterInMin={8}, redemptionRequired={9},startDate={10}, endDate={11}, logo={12}, registrationRequired={13},setCalendarReminder={14}, contentImage={15}, termsAndConditions={16},prizeCode={17}, allowMultiple={18}, ageLimit={19},genderGroup={20}, prizeAwardingGroup={21}, representationFormat={22},inBasketExpiryTime{23}, notificationDelay={24}, notificationMessage={25},campaignId={26}, couponRedemptionFlow={27}]", id, title, description, contentType, contentData, sharable, playBackType, actionType, unlockAfterInMin, redemptionRequired, startDate, endDate,logo, registrationRequired, setCalendarReminder, contentImage, termsAndConditions, prizeCode, allowMultiple, ageLimit, genderGroup, prizeAwardingGroup, representationFormat, inBasketExpiryTime, notificationDelay, notificationMessage, campaignId, _couponRedemptionFlow);
        }
    }
}

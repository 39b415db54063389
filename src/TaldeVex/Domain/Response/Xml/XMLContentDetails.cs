/*
 * Describes one content item's display text, payload, behaviour flags, timing values and targeting
 * strings as read from XML, with one property per child element. Dates, age limit and gender group
 * stay raw strings, so any comparison against them happens elsewhere. Value-type members fall back
 * to 0 or false when their element is absent, and a reader cannot tell that apart from an explicit
 * zero or false.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLContentDetails 
	{ 
		string title;
		
		string description;
		
		string contentType;
		
		/// <summary>
		/// Carried as opaque text; this class neither decodes nor validates it.
		/// </summary>
		string contentData;
		
		bool sharable;
		
		string playBackType;
		
		string actionType;
		
		/// <summary>
		/// Holds whatever integer the XML sends. A missing element gives 0, and non-integer text
		/// such as "1.5" throws during deserialization.
		/// </summary>
		int unlockAfterInMin;
		
		bool redemptionRequired;
		
		string startDate;
		
		string endDate;
		
		string logoUri;
		
		bool registrationRequired;
		
		bool setCalendarReminder;
		
		string contentImageUri;
		
		string termsAndConditions;

		string prizeCode;
		
		bool allowMultiple;

		string ageLimit;

		string genderGroup;

		string prizeAwardingGroup;

		string representationFormat;

		int inBasketExpiryTime;

		int notificationDelay;

		string notificationMessage;

		string _redemptionFlow;

		/// <summary>
		/// XmlSerializer requires this constructor: it builds the object empty and then assigns
		/// each element it finds.
		/// </summary>
		public XMLContentDetails() {}

		[XmlElement("title")]
		public string Title {
			get {
				return title;
			}
			set {
				title = value;
			}
		}
		
		[XmlElement("description")]
		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}
		
		[XmlElement("contentType")]
		public string ContentType {
			get {
				return contentType;
			}
			set {
				contentType = value;
			}
		}

		[XmlElement("contentData")]
		public string ContentData {
			get {
				return contentData;
			}
			set {
				contentData = value;
			}
		}
		
		/// <summary>
		/// The bool elements in this class accept only true, false, 1 or 0; any other text makes
		/// deserialization throw.
		/// </summary>
		[XmlElement("sharable")]
		public bool Sharable {
			get {
				return sharable;
			}
			set {
				sharable = value;
			}
		}

		[XmlElement("playBackType")]
		public string PlayBackType {
			get {
				return playBackType;
			}
			set {
				playBackType = value;
			}
		}
		
		[XmlElement("actionType")]
		public string ActionType {
			get {
				return actionType;
			}
			set {
				actionType = value;
			}
		}
		
		[XmlElement("unlockAfterInMin")]
		public int UnlockAfterInMin {
			get {
				return unlockAfterInMin;
			}
			set {
				unlockAfterInMin = value;
			}
		}
		
		[XmlElement("redemptionRequired")]
		public bool RedemptionRequired {
			get {
				return redemptionRequired;
			}
			set {
				redemptionRequired = value;
			}
		}
		
		[XmlElement("startDate")]
		public string StartDate {
			get {
				return startDate;
			}
			set {
				startDate = value;
			}
		}
		
		[XmlElement("endDate")]
		public string EndDate {
			get {
				return endDate;
			}
			set {
				endDate = value;
			}
		}
		
		/// <summary>
		/// Reads the element "logo", as XMLCampaignDetails does, even though the property is named
		/// LogoUri.
		/// </summary>
		[XmlElement("logo")]
		public string LogoUri {
			get {
				return logoUri;
			}
			set {
				logoUri = value;
			}
		}
		
		[XmlElement("registrationRequired")]
		public bool RegistrationRequired {
			get {
				return registrationRequired;
			}
			set {
				registrationRequired = value;
			}
		}
		
		[XmlElement("setCalendarReminder")]
		public bool SetCalendarReminder {
			get {
				return setCalendarReminder;
			}
			set {
				setCalendarReminder = value;
			}
		}
		
		/// <summary>
		/// The element name is "contentImage"; the "Uri" suffix exists only on the C# side.
		/// </summary>
		[XmlElement("contentImage")]
		public string ContentImageUri {
			get {
				return contentImageUri;
			}
			set {
				contentImageUri = value;
			}
		}
		
		[XmlElement("termsAndConditions")]
		public string TermsAndConditions {
			get {
				return termsAndConditions;
			}
			set {
				termsAndConditions = value;
			}
		}
		
		[XmlElement("prizeCode")]
		public string PrizeCode {
			get {
				return prizeCode;
			}
			set {
				prizeCode = value;
			}
		}
		
		[XmlElement("allowMultiple")]
		public bool AllowMultiple {
			get {
				return allowMultiple;
			}
			set {
				allowMultiple = value;
			}
		}

		/// <summary>
		/// Kept as a string rather than an int, so nothing here checks or compares it numerically,
		/// and an empty element gives an empty string rather than 0.
		/// </summary>
		[XmlElement("ageLimit")]
		public string AgeLimit{
			get {
				return ageLimit;
			}
			set {
				ageLimit = value;
			}
		}

		[XmlElement("genderGroup")]
		public string GenderGroup{
			get {
				return genderGroup;
			}
			set {
				genderGroup = value;
			}
		}

		[XmlElement("prizeAwardingGroup")]
		public string PrizeAwardingGroup{
			get {
				return prizeAwardingGroup;
			}
			set {
				prizeAwardingGroup = value;
			}
		}

		[XmlElement("representationFormat")]
		public string RepresentationFormat{
			get {
				return representationFormat;
			}
			set {
				representationFormat = value;
			}
		}

		/// <summary>
		/// A missing element gives 0 for this and for NotificationDelay; nothing here sets a unit
		/// or range.
		/// </summary>
		[XmlElement("inBasketExpiryTime")]
		public int InBasketExpiryTime{
			get {
				return inBasketExpiryTime;
			}
			set {
				inBasketExpiryTime = value;
			}
		}

		[XmlElement("notificationDelay")]
		public int NotificationDelay{
			get {
				return notificationDelay;
			}
			set {
				notificationDelay = value;
			}
		}

		[XmlElement("notificationMessage")]
		public string NotificationMessage{
			get {
				return notificationMessage;
			}
			set {
				notificationMessage = value;
			}
		}

		/// <summary>
		/// The property name and the element name differ: the XML tag is "redemptionFlowType".
		/// </summary>
		[XmlElement("redemptionFlowType")]
		public string RedemptionFlow {
			get {
				return _redemptionFlow;
			}
			set {
				_redemptionFlow = value;
			}
		}

		/// <summary>
		/// Prints all 26 fields in declaration order at indexes 0 through 25. Adding a field means
		/// adding both a placeholder and an argument, because a placeholder past the argument list
		/// throws FormatException.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLContentDetails: title={0}, description={1}, contentType={2}, contentData={3}, sharable={4}, playBackType={5}, actionType={6}, unlockAfterInMin={7}, redemptionRequired={8}, startDate={9}, endDate={10}, logoUri={11}, registrationRequired={12}, setCalendarReminder={13}, contentImageUri={14}, termsAndConditions={15}, prizeCode={16}, allowMultiple={17}, ageLimit={18}, genderGroup={19}, prizeAwardingGroup={20}, representationFormat={21}, inBasketExpiryTime={22}, notificationDelay={23}, notificationMessage={24}, redemptionFlow={25} ]", title, description, contentType, contentData, sharable, playBackType, actionType, unlockAfterInMin, redemptionRequired, startDate, endDate, logoUri, registrationRequired, setCalendarReminder, contentImageUri, termsAndConditions, prizeCode, allowMultiple, ageLimit, genderGroup, prizeAwardingGroup, representationFormat, inBasketExpiryTime, notificationDelay, notificationMessage, _redemptionFlow);
		}
	}
} 

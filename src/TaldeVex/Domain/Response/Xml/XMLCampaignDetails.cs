/*
 * Holds one campaign's descriptive and promo data as read from XML by XmlSerializer, which fills
 * each public property from the child element named in its XmlElement attribute and uses the
 * private fields only as backing stores. Every value is copied as sent: dates and URIs stay raw
 * strings, so any format checks happen in the code that reads this object. The promo fields sit
 * beside HasPromo, and nothing here ties them together.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLCampaignDetails 
	{
		string version;

		string title;

		string description;

		string logoUri;

		string startDate;

		string endDate;

		string campaignType;

		bool hasPromo;

		string headerImageUri;

		string promoTitle;

		string promoBodyText;

		string promoStartDate;

		string promoEndDate;

		long gameId;

		string gameBackground;

		long articleId;
		 
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create the object before it
		/// sets properties; without one, this type cannot be deserialized.
		/// </summary>
		public XMLCampaignDetails() {}

		[XmlElement("version")]
		public string Version{
			get {
				return version;
			}
			set {
				version = value;
			}
		}

		[XmlElement("title")]
		public string Title{
			get {
				return title;
			}
			set {
				title = value;
			}
		}

		[XmlElement("description")]
		public string Description{
			get {
				return description;
			}
			set {
				description = value;
			}
		}

		/// <summary>
		/// The XML element is "logo", not "logoUri"; changing this string breaks the mapping
		/// without an error and leaves LogoUri null.
		/// </summary>
		[XmlElement("logo")]
		public string LogoUri{
			get {
				return logoUri;
			}
			set {
				logoUri = value;
			}
		}

		[XmlElement("startDate")]
		public string StartDate{
			get {
				return startDate;
			}
			set {
				startDate = value;
			}
		}

		[XmlElement("endDate")]
		public string EndDate{
			get {
				return endDate;
			}
			set {
				endDate = value;
			}
		}

		[XmlElement("campaignType")]
		public string CampaignType{
			get {
				return campaignType;
			}
			set {
				campaignType = value;
			}
		}

		/// <summary>
		/// Element names match case-sensitively, so the source must send lowercase "haspromo";
		/// "hasPromo" is skipped as unknown and this stays false. Text other than true, false, 1 or
		/// 0 makes deserialization throw.
		/// </summary>
		[XmlElement("haspromo")]
		public bool HasPromo{
			get {
				return hasPromo;
			}
			set {
				hasPromo = value;
			}
		}

		[XmlElement("headerImage")]
		public string HeaderImageUri{
			get {
				return headerImageUri;
			}
			set {
				headerImageUri = value;
			}
		}

		[XmlElement("promoTitle")]
		public string PromoTitle{
			get {
				return promoTitle;
			}
			set {
				promoTitle = value;
			}
		}

		[XmlElement("promoBodyText")]
		public string PromoBodyText{
			get {
				return promoBodyText;
			}
			set {
				promoBodyText = value;
			}
		}

		[XmlElement("promoStartDate")]
		public string PromoStartDate{
			get {
				return promoStartDate;
			}
			set {
				promoStartDate = value;
			}
		}

		[XmlElement("promoEndDate")]
		public string PromoEndDate{
			get {
				return promoEndDate;
			}
			set {
				promoEndDate = value;
			}
		}

		/// <summary>
		/// A missing gameId or articleId element leaves 0, and non-numeric text throws during
		/// deserialization.
		/// </summary>
		[XmlElement("gameId")]
		public long GameId{
			get {
				return gameId;
			}
			set {
				gameId = value;
			}
		}

		[XmlElement("gameBackground")]
		public string GameBackground{
			get {
				return gameBackground;
			}
			set {
				gameBackground = value;
			}
		}

		[XmlElement("articleId")]
		public long ArticleId{
			get {
				return articleId;
			}
			set {
				articleId = value;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[XMLCampaignDetails: version={0}, title={1}, description={2}, logoUri={3}, startDate={4}, endDate={5}, campaignType={6}, hasPromo={7}, headerImageUri={8}, promoTitle={9}, promoBodyText={10}, promoStartDate={11}, promoEndDate={12}, gameId={13}, gameBackground={14}, articleId={15}]", version, title, description, logoUri, startDate, endDate, campaignType, hasPromo, headerImageUri, promoTitle, promoBodyText, promoStartDate, promoEndDate, gameId, gameBackground, articleId);
		}

	}
} 

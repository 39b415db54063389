/*
 * Carries the type, cue id, AR type and two generic meta strings for one trigger, each copied
 * unparsed from its like-named child element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLCampaignTriggerDetails 
	{
		string triggerType;
		
		string triggerCueId;

		string arType;

		string meta1;

		string meta2;
		
		/// <summary>
		/// XmlSerializer calls this empty constructor before it assigns the properties.
		/// </summary>
		public XMLCampaignTriggerDetails() {}

		[XmlElement("triggerType")]
		public string TriggerType {
			get {
				return triggerType;
			}
			set {
				triggerType = value;
			}
		}
		
		[XmlElement("triggerCueId")]
		public string TriggerCueId {
			get {
				return triggerCueId;
			}
			set {
				triggerCueId = value;
			}
		}

		[XmlElement("meta1")]
		public string Meta1 {
			get {
				return meta1;
			}
			set {
				meta1 = value;
			}
		}

		[XmlElement("meta2")]
		public string Meta2 {
			get {
				return meta2;
			}
			set {
				meta2 = value;
			}
		}

		[XmlElement("arType")]
		public string ArType{
			get {
				return arType;
			}
			set {
				arType = value;
			}
		}
		
		/// <summary>
		/// The output order differs from the field order, with ArType last, and null values print
		/// as empty text between the separators.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[XMLCampaignTriggerDetails: TriggerType={0}, TriggerCueId={1}, Meta1={2}, Meta2={3}, ArType={4} ]", TriggerType, TriggerCueId, Meta1, Meta2, ArType);
		}
		
		
	}
} 

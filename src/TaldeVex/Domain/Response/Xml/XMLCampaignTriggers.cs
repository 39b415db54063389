/*
 * Collects repeated "trigger" elements; because XmlElement sits on the list itself, they appear as
 * flat siblings with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLCampaignTriggers 
	{
		List <XMLCampaignTrigger> triggers;

		public XMLCampaignTriggers() {}

		[XmlElement("trigger")]
		public List <XMLCampaignTrigger> Triggers{
			get {
				return triggers;
			}
			set {
				triggers = value;
			}
		}
		
		/// <summary>
		/// Appends each trigger's ToString back to back with no separator; a null Triggers makes
		/// the foreach throw.
		/// </summary>
		public override string ToString ()
		{
			var generated = new StringBuilder ();
			
			foreach (XMLCampaignTrigger trigger in Triggers){
				generated.Append (trigger);       
			}
			return generated.ToString ();
		}
	}
} 

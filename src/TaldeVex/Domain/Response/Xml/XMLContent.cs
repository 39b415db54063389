/*
 * Wraps one content item: an id read from "contentId" plus its nested details.
 */
using System.Xml;
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLContent 
	{ 
		long id;

		XMLContentDetails details;

		/// <summary>
		/// These arrays receive any attributes and child elements that no other member maps, so
		/// unexpected XML is kept instead of dropped; ToString leaves them out.
		/// </summary>
		[XmlAnyAttribute]   
		public XmlAttribute[] AnyAttributes;
		[XmlAnyElement]
		public XmlElement[] AnyElements;
        
		public XMLContent() {}

		[XmlElement("contentId")]
		public long Id{
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		[XmlElement("details")]
		public XMLContentDetails Details{
			get {
				return details;
			}
			set {
				details = value;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[XMLContent: id={0}, details={1}]", id, details);
		}
	}
} 

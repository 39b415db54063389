/*
 * Gathers repeated "content" elements into one list of XMLContent items with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLContents 
	{ 
		
		public XMLContents() {}

		List <XMLContent> contents;

		[XmlElement("content")]
		public List <XMLContent> Contents{
			get {
				return contents;
			}
			set {
				contents = value;
			}
		}

		/// <summary>
		/// Appends each item's ToString back to back; a null Contents makes the foreach throw.
		/// </summary>
		public override string ToString ()
		{
			var generated = new StringBuilder ();
			
			foreach (XMLContent content in Contents){
				generated.Append (content);       
			}
			return generated.ToString ();
		}
	}
} 

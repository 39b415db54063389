/*
 * Holds per-client sync data read from XML, including activation, profile values, a server time
 * offset and update notice fields, each copied unparsed from its like-named element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml 
{ 
	public class XMLClientSyncDetails 
	{ 
		bool activated;

        /// <summary>
        /// Starts at -1 rather than 0, so a response with no "age" element keeps -1 and can be told
        /// apart from a real age. For example, no element gives -1, and &lt;age&gt;34&lt;/age&gt;
        /// gives 34.
        /// </summary>
        int age = -1;

		string gender;

		long serverTimeOffset;
		
		string update;

		string updateUrl;

		string updateMessage;

		public XMLClientSyncDetails() {}

		[XmlElement("activated")]
		public bool Activated{
			get {
				return activated;
			}
			set {
				activated = value;
			}
		}

        [XmlElement("age")]
        public int Age{
            get {
                return age;
            }
            set {
                age = value;
            }
        }

		[XmlElement("gender")]
		public string Gender{
			get {
				return gender;
			}
			set {
				gender = value;
			}
		}

		/// <summary>
		/// Stored exactly as sent; nothing in this class applies it to a clock or fixes its unit.
		/// </summary>
		[XmlElement("serverTimeOffset")]
		public long ServerTimeOffset{
			get {
				return serverTimeOffset;
			}
			set {
				serverTimeOffset = value;
			}
		}

		[XmlElement("update")]
		public string Update{
			get {
				return update;
			}
			set {
				update = value;
			}
		}

		[XmlElement("updateUrl")]
		public string UpdateUrl{
			get {
				return updateUrl;
			}
			set {
				updateUrl = value;
			}
		}

        [XmlElement("updateMessage")]
        public string UpdateMessage{
            get {
                return updateMessage;
            }
            set {
                updateMessage = value;
            }
        }

        public override string ToString ()
        {
            return string.Format ("[XMLClientSyncDetails: activated={0}, age={1}, gender={2}, serverTimeOffset={3}, update={4}, updateUrl={5}, updateMessage={6}]", activated, age, gender, serverTimeOffset, update, updateUrl, updateMessage);
        }
	}
} 

/*
 * Maps the state, text and offset children of a trigger element onto properties for XmlSerializer.
 * [XmlRoot] lets it be read as a standalone document whose root is an unqualified trigger element.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
    [XmlRoot("trigger", Namespace="", IsNullable = false)]
    public class XMLTrigger
    {
        private string state;
        private string text;
        private long offsetInSec;

        public XMLTrigger () {}

        [XmlElement("state")]
        public string State { get { return state; } set { state = value; } }

        [XmlElement("text")]
        public string Text { get { return text; } set { text = value; } }

        /// <summary>
        /// A long, so a non-numeric offsetInSec fails deserialization and a missing one leaves 0.
        /// </summary>
        [XmlElement("offsetInSec")]
        public long OffsetInSec { get { return offsetInSec; } set { offsetInSec = value; } }

        override public string ToString ()
        {
            return string.Format ("[XMLTrigger: State={0}, Text={1}, OffsetInSec={2}]", State, Text, OffsetInSec);
        }
    }
}

/*
 * Wraps a list of XMLWakeup records taken from repeated wakeup children with no wrapper element,
 * and concatenates their ToString texts without separators.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TaldeVex.Domain.Response.Xml
{

    public class XMLWakeups
    {
        private List<XMLWakeup> wakeups;

        public XMLWakeups ()
        {
        }

        [XmlElement("wakeup")]
        public List<XMLWakeup> Wakeups { get { return wakeups; } set { wakeups = value;} }

        override public string ToString ()
        {

            System.Text.StringBuilder b = new System.Text.StringBuilder();
            // Throws NullReferenceException if Wakeups is null.
            foreach (XMLWakeup q in Wakeups) {
                b.Append(q);
            }
            return b.ToString();
        }
    }
}

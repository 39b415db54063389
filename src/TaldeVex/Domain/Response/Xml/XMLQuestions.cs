/*
 * Wraps a list of XMLQuestion records. [XmlElement] on the list maps each repeated question child
 * directly, with no wrapping list element.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TaldeVex.Domain.Response.Xml
{
    public class XMLQuestions
    {
        private List<XMLQuestion> questions;

        public XMLQuestions ()
        {
        }

        [XmlElement("question")]
        public List<XMLQuestion> Questions { get { return questions; } set { questions = value;} }

        override public string ToString ()
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            // Throws NullReferenceException if Questions is null; entries are concatenated without
            // separators.
            foreach (XMLQuestion q in Questions) {
                b.Append(q);
            }
            return b.ToString();
        }
    }
}

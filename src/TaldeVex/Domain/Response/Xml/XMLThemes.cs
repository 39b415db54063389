/*
 * Holds a theme URL and a list of XMLTheme entries, read from repeated theme elements that sit
 * directly under the parent with no wrapper element.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TaldeVex.Domain.Response.Xml
{
    public class XMLThemes
    {
        private string themeUrl;
        private List<XMLTheme> themes;

        public XMLThemes ()
        {

        }

        [XmlElement("themeUrl")]
        public string ThemeUrl { get { return themeUrl; } set { themeUrl = value;} }

        [XmlElement("theme")]
        public List<XMLTheme> Themes { get { return themes; } set { themes = value;} }

        public override string ToString ()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder ();
            // ThemeUrl is left out of the output, and a null Themes list throws
            // NullReferenceException.
            foreach (XMLTheme theme in Themes) {
                builder.Append (theme);
            }
            return builder.ToString ();
        }
    }
}

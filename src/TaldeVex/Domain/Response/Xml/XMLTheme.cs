/*
 * Maps the children of one theme element onto typed properties for XmlSerializer, and formats them
 * on one line through ToString.
 */
using System.Xml.Serialization;

namespace TaldeVex.Domain.Response.Xml
{
    public class XMLTheme
    {
        private string themeType;
        private string themeName;
        /// <summary>
        /// A long, so a non-numeric versionNo fails deserialization and a missing one leaves 0.
        /// </summary>
        private long versionNo;
        /// <summary>
        /// Kept as raw text; no date parsing happens here.
        /// </summary>
        private string themeExpiry;

        public XMLTheme ()
        {
        }

        [XmlElement("themeType")]
        public string ThemeType { get { return themeType; } set { themeType = value; } }

        [XmlElement("themeName")]
        public string ThemeName { get { return themeName; } set { themeName = value; } }

        [XmlElement("versionNo")]
        public long VersionNo { get { return versionNo; } set { versionNo = value; } }

        [XmlElement("themeExpiry")]
        public string ThemeExpiry { get { return themeExpiry; } set { themeExpiry = value; } }

        public override string ToString ()
        {
            return string.Format ("[XMLTheme: ThemeType={0}, ThemeName={1}, VersionNo={2}, ThemeExpiry={3}]", ThemeType, ThemeName, VersionNo, ThemeExpiry);
        }
    }
}

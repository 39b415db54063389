/*
 * Maps a wakeup element onto typed properties for XmlSerializer, including a list of XMLTrigger
 * entries taken from repeated trigger children. [XmlRoot] lets a wakeup be read as a standalone
 * unqualified root element. Inside XMLWakeups, the [XmlElement] name on that list sets the element
 * name instead. ToString formats the message, link and image fields, followed by the triggers' own
 * text.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

namespace TaldeVex.Domain.Response.Xml
{
    [XmlRoot("wakeup", Namespace="", IsNullable = false)]
    public class XMLWakeup
    {
        private string wakeupType;
        private string messageTitle;
        private string messageShortDescription;
        private string messageLongDescription;
        private string clickUrl;
        private string clickUrlLabel;
        private string imageUrlHighRes;
        private string imageUrlMidRes;
        private string imageUrlLowRes;
        /// <summary>
        /// Filled from trigger elements placed directly under wakeup with no wrapper element; each
        /// one becomes an XMLTrigger.
        /// </summary>
        private List<XMLTrigger> triggers;
        private long triggerOffset;
        /// <summary>
        /// Kept as raw text; nothing here parses it as a time.
        /// </summary>
        private string startTime;
        /// <summary>
        /// triggerOffset and loadSpreadingOffsetInSec are longs, so non-numeric text fails
        /// deserialization and a missing element leaves 0.
        /// </summary>
        private long loadSpreadingOffsetInSec;

        public XMLWakeup () {}

        [XmlElement("wakeupType")]
        public string WakeupType { get { return wakeupType; } set { wakeupType = value; } }

        [XmlElement("messageTitle")]
        public string MessageTitle { get { return messageTitle; } set { messageTitle = value; } }

        [XmlElement("messageShortDescription")]
        public string MessageShortDescription { get { return messageShortDescription; } set { messageShortDescription = value; } }

        [XmlElement("messageLongDescription")]
        public string MessageLongDescription { get { return messageLongDescription; } set { messageLongDescription = value; } }

        [XmlElement("clickUrl")]
        public string ClickUrl { get { return clickUrl; } set { clickUrl = value; } }

        [XmlElement("clickUrlLabel")]
        public string ClickUrlLabel { get { return clickUrlLabel; } set { clickUrlLabel = value; } }

        [XmlElement("imageUrlHighRes")]
        public string ImageUrlHighRes { get { return imageUrlHighRes; } set { imageUrlHighRes = value; } }

        [XmlElement("imageUrlMidRes")]
        public string ImageUrlMidRes { get { return imageUrlMidRes; } set { imageUrlMidRes = value; } }

        [XmlElement("imageUrlLowRes")]
        public string ImageUrlLowRes { get { return imageUrlLowRes; } set { imageUrlLowRes = value; } }

        [XmlElement("trigger")]
        public List<XMLTrigger> Triggers { get { return triggers; } set { triggers = value; } }

        [XmlElement("triggerOffset")]
        public long TriggerOffset { get { return triggerOffset; } set { triggerOffset = value; } }

        [XmlElement("startTime")]
        public string StartTime { get { return startTime; } set { startTime = value; } }

        [XmlElement("loadSpreadingOffsetInSec")]
        public long LoadSpreadingOffsetInSec { get { return loadSpreadingOffsetInSec; } set { loadSpreadingOffsetInSec = value; } }

        override public string ToString ()
        {
            StringBuilder t = new StringBuilder();
            // A null Triggers list throws NullReferenceException here. Trigger strings are joined
            // with no separator, so two triggers give [XMLTrigger: ...][XMLTrigger: ...].
            foreach (XMLTrigger trig in Triggers) {
                t.Append(trig);
            }
            // Only ten values appear in the output; TriggerOffset, StartTime and
            // LoadSpreadingOffsetInSec are not part of it.
            return string.Format ("[XMLWakeup: WakeupType={0}, MessageTitle={1}, MessageShortDescription={2}, MessageLongDescription={3}, ClickUrl={4}, ClickUrlLabel={5}, ImageUrlHighRes={6}, ImageUrlMidRes={7}, ImageUrlLowRes={8}, Triggers={9}]", WakeupType, MessageTitle, MessageShortDescription, MessageLongDescription, ClickUrl, ClickUrlLabel, ImageUrlHighRes, ImageUrlMidRes, ImageUrlLowRes, t.ToString());
        }
    }
}

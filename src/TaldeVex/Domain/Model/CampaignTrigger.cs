/*
 * Describes one trigger of a campaign (a numeric id, a type, a cue id, two meta strings, an AR
 * type and the owning campaign's id) and persists these seven fields by key through ISerializable.
 * The runtime event attached through ActualEvent is kept out of serialization. Equals lets two
 * triggers match either on a shared non-zero id or on a shared non-empty cue id with the same
 * type, and GetHashCode is constant to stay consistent with that.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace TaldeVex.Domain.Model
{
	[Serializable]
    public class CampaignTrigger : ISerializable
    {      
		// FIELDS
        
        private long triggerId = 0;
        /// <summary>
        /// New triggers default to TriggerType.ALWAYS and ARType.UNKNOWN; deserialization replaces
        /// both from the stored ints.
        /// </summary>
        private TriggerType triggerType = TriggerType.ALWAYS;

        private string triggerCueId = null;
        
        private long campaignId = 0;

        private string meta1 = null;

        private string meta2 = null;

        private ARType arType = ARType.UNKNOWN;

        /// <summary>
        /// actualEvent is neither written by GetObjectData nor read by the deserialization
        /// constructor. A deserialized trigger therefore starts with it null, and the caller has to
        /// attach the event again.
        /// </summary>
        [NonSerialized]
        private IEvent actualEvent = null;

        // CONSTRUCTORS

        public CampaignTrigger()
        {
        }

        /// <summary>
        /// Reads by key, so the order may differ from the field order. Every key must exist, since
        /// there is no version fallback.
        /// </summary>
        public CampaignTrigger (SerializationInfo info, StreamingContext context)
        {
            this.triggerId = (long)info.GetValue("triggerId", typeof(long));
            this.triggerType = (TriggerType)(int)info.GetValue("triggerType", typeof(int));
            this.triggerCueId = (string)info.GetValue("triggerCueId", typeof(string));
            this.arType = (ARType)(int)info.GetValue("arType", typeof(int));
            this.campaignId = (long)info.GetValue("campaignId", typeof(long));
            this.meta1 = (string)info.GetValue("meta1", typeof(string));
            this.meta2 = (string)info.GetValue("meta2", typeof(string));
        }
        
        
		// PROPERTIES

        public long TriggerId
        {
            get { return triggerId; }
            set { triggerId = value; }
        }

        public TriggerType TriggerType
        {
            get { return triggerType; }
            set { triggerType = value; }
        }
        
        public string TriggerCueId
        {
            get { return triggerCueId; }
            set { triggerCueId = value; }
        }
        
        public long CampaignId
        {
            get { return campaignId; }
            set { campaignId = value; }
        }

        public string Meta1
        {
            get { return meta1; }
            set { meta1 = value; }
        }

        public string Meta2
        {
            get { return meta2; }
            set { meta2 = value; }
        }
        
        public ARType ArType
        {
            get { return arType; }
            set { arType = value; }
        }

        public IEvent ActualEvent
        {
            get
            {
                return actualEvent;
            }
            set
            {
                actualEvent = value;
            }
        }
        
        public override bool Equals (object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (System.Object.ReferenceEquals (this, obj))
            {
                return true;
            }

            // This is an exact type check, so an instance of a subclass never equals a
            // CampaignTrigger, even with the same id.
            if (obj.GetType () != typeof (CampaignTrigger))
            {
                return false;
            }

            CampaignTrigger trigger = (CampaignTrigger) obj;

            // An id of 0 counts as unset, so two triggers that both have id 0 fall through to the
            // cue test instead of matching here.
            if (this.triggerId == trigger.triggerId && this.triggerId != 0)
            {
                return true;
            }
            else if (this.triggerCueId == trigger.triggerCueId && this.triggerType == trigger.triggerType && !String.IsNullOrEmpty(this.triggerCueId))
            {
                // Reached when the ids differ or are 0. For example, a trigger with id 0 and one
                // with id 7 that share cue id "abc" and the same type are equal here.
                return true;
            }

            // Anything else is unequal, including the case where both ids are 0 and both cue ids
            // are null or empty.
            return false;
        }

        /// <summary>
        /// Returns the same value for every trigger, because two triggers can be equal by id alone
        /// or by cue id and type alone, so no field can safely contribute.
        /// </summary>
        public override int GetHashCode ()
        {
            return 0;
        }

        #region ISerializable implementation

        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {            
            info.AddValue("triggerId", this.triggerId, typeof(long));
            info.AddValue("triggerType", (int)this.triggerType, typeof(int));
            info.AddValue("triggerCueId", this.triggerCueId, typeof(string));
            info.AddValue("arType", (int)this.arType, typeof(int));
            info.AddValue("campaignId", this.campaignId, typeof(long));
            info.AddValue("meta1", this.meta1, typeof(string));
            info.AddValue("meta2", this.meta2, typeof(string));
        }
        
        #endregion

        public override string ToString()
        {
            // ActualEvent appears through its own ToString, or as empty text when null.
            return string.Format("[CampaignTrigger: triggerId={0}, triggerType={1}, triggerCueId={2}, campaignId={3}, meta1={4}, meta2={5}, arType={6}, actualEvent={7}]", triggerId, triggerType, triggerCueId, campaignId, meta1, meta2, arType, actualEvent);
        }
    }
}

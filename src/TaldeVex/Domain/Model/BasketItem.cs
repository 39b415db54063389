/*
 * One basket entry: its cache id, content, trigger, coupon, timestamps, flags and status,
 * serialized field by field through ISerializable. The nested comparer returned by SortBasketItems
 * puts the newest entry first, breaking ties by the higher sequence number and then by the higher
 * content id; Basket uses it to build its browsing list. Constructors that take a client id build
 * the BasketItemCacheId from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class BasketItem : ISerializable
    {
        private BasketItemCacheId basketItemId;
        private IContent content;
        private CampaignTrigger trigger;
        /// <summary>
        /// Stays MinValue until set, which puts such items last in the newest-first sort.
        /// </summary>
        private DateTime entryTimeStamp = DateTime.MinValue;
        private SynchStatus synchStatus;
        private bool consumed;
        private bool read;
        private BasketItemStatus basketItemStatus;
        private Coupon coupon;
        private DateTime triggerTime;
        private bool blocked;
        /// <summary>
        /// MaxValue until set; deletionDate starts the same way.
        /// </summary>
        private DateTime expiryDate = DateTime.MaxValue;
        private DateTime deletionDate = DateTime.MaxValue;
        /// <summary>
        /// Set by Basket.AddOrReplace from its running counter and used as the tie-breaker when
        /// entry timestamps are equal.
        /// </summary>
        private long sequenceNo;

        public BasketItem()
        {
        }

        // Local only constructors
        public BasketItem(String clientId)
        {
            this.basketItemId = new BasketItemCacheId(clientId);
        }

        public BasketItem(String clientId, long serverId)
        {
            this.basketItemId = new BasketItemCacheId(clientId, serverId);
        }

        public BasketItem(String clientId, long contentId, bool multipleAllowed)
        {
            this.basketItemId = new BasketItemCacheId(clientId, contentId, multipleAllowed);
        }

        /// <summary>
        /// The call passes serverId before contentId, in BasketItemCacheId's order, which differs
        /// from this constructor's own parameter order.
        /// </summary>
        public BasketItem(String clientId, long contentId, long serverId, bool multipleAllowed)
        {
            this.basketItemId = new BasketItemCacheId(clientId, serverId, contentId, multipleAllowed);
        }

        /// <summary>
        /// Reads back the keys GetObjectData writes; content is read as the concrete Content type,
        /// and the two enums come back from ints.
        /// </summary>
        public BasketItem(SerializationInfo info, StreamingContext context)
        {
            basketItemId = (BasketItemCacheId)info.GetValue("basketItemId", typeof(BasketItemCacheId));
            content = (IContent)info.GetValue("content", typeof(Content));
            trigger = (CampaignTrigger)info.GetValue("trigger", typeof(CampaignTrigger));
            entryTimeStamp = (DateTime)info.GetValue("entryTimeStamp", typeof(DateTime));
            synchStatus = (SynchStatus)((int)info.GetValue("synchStatus", typeof(int)));
            consumed = (bool)info.GetValue("consumed", typeof(bool));
            read = (bool)info.GetValue("read", typeof(bool));
            basketItemStatus = (BasketItemStatus)((int)info.GetValue("basketItemStatus", typeof(int)));
            coupon = (Coupon)info.GetValue("coupon", typeof(Coupon));
            triggerTime = (DateTime)info.GetValue("triggerTime", typeof(DateTime));
            blocked = (bool)info.GetValue("blocked", typeof(bool));
            expiryDate = (DateTime)info.GetValue("expiryDate", typeof(DateTime));
            deletionDate = (DateTime)info.GetValue("deletionDate", typeof(DateTime));
            sequenceNo = (long)info.GetValue("sequenceNo", typeof(long));
        }

        /// <summary>
        /// Returns a new comparer on each call; the comparer holds no state.
        /// </summary>
        public static IComparer<BasketItem> SortBasketItems()
        {
            return new SortBaketItemsHelper();
        }

        public BasketItemCacheId BasketItemId
        {
            get { return basketItemId; }
            set { basketItemId = value; }
        }

        public IContent Content
        {
            get { return content; }
            set
            {
                content = value;
            }
        }

        public CampaignTrigger Trigger
        {
            get { return trigger; }
            set { trigger = value; }
        }

        public DateTime EntryTimeStamp
        {
            get { return entryTimeStamp; }
            set { entryTimeStamp = value; }
        }

        public SynchStatus SynchStatus
        {
            get { return synchStatus; }
            set { synchStatus = value; }
        }

        public bool Consumed
        {
            get { return consumed; }
            set { consumed = value; }
        }

        public bool Read
        {
            get { return read; }
            set { read = value; }
        }

        public BasketItemStatus BasketItemStatus
        {
            get { return basketItemStatus; }
            set { basketItemStatus = value; }
        }

        public Coupon Coupon
        {
            get { return coupon; }
            set { coupon = value; }
        }

        /// <summary>
        /// Decided only by the content's type, not by whether a Coupon is attached; null content
        /// gives false.
        /// </summary>
        public bool IsCoupon()
        {
            if (content != null && ContentType.COUPON == content.ContentType)
            {
                return true;
            }

            return false;
        }

        public DateTime TriggerTime
        {
            get { return triggerTime; }
            set { triggerTime = value; }
        }

        public bool Blocked
        {
            get { return blocked; }
            set { blocked = value; }
        }

        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        public DateTime DeletionDate
        {
            get { return deletionDate; }
            set { deletionDate = value; }
        }

        public long SequenceNo
        {
            get { return sequenceNo; }
            set { sequenceNo = value; }
        }

        /// <summary>
        /// Virtual, so a subclass can override it; the base keys below are written only when this
        /// method runs.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("basketItemId", basketItemId, typeof(BasketItemCacheId));
            // The content is cast to Content, so an IContent of any other class fails here; null
            // passes through the cast.
            info.AddValue("content", (Content)content, typeof(Content));
            info.AddValue("trigger", trigger, typeof(CampaignTrigger));
            info.AddValue("entryTimeStamp", entryTimeStamp, typeof(DateTime));
            // SynchStatus and BasketItemStatus are stored as ints, so renumbering those enums
            // changes how saved items read back.
            info.AddValue("synchStatus", (int)synchStatus, typeof(int));
            info.AddValue("consumed", consumed, typeof(bool));
            info.AddValue("read", read, typeof(bool));
            info.AddValue("basketItemStatus", (int)basketItemStatus, typeof(int));
            info.AddValue("coupon", coupon, typeof(Coupon));
            info.AddValue("triggerTime", triggerTime, typeof(DateTime));
            info.AddValue("blocked", blocked, typeof(bool));
            info.AddValue("expiryDate", expiryDate, typeof(DateTime));
            info.AddValue("deletionDate", deletionDate, typeof(DateTime));
            info.AddValue("sequenceNo", sequenceNo, typeof(long));
        }

        public override string ToString()
        {
            return string.Format("[BasketItem: basketItemId={0}, content={1}, trigger={2}, entryTimeStamp={3}, synchStatus={4}, redeemed={5}, read={6}, status={7}, coupon={8}, triggerTime={9}, blocked={10}, expiryDate={11}, deletionDate={12}, sequenceNo={13}]", basketItemId, content, trigger, entryTimeStamp, synchStatus, consumed, read, basketItemStatus, coupon, triggerTime, blocked, expiryDate, deletionDate, sequenceNo);
        }

        /// <summary>
        /// Comparer for List.Sort; a negative result places b1 first.
        /// </summary>
        private class SortBaketItemsHelper : IComparer<BasketItem>
        {
            public int Compare(BasketItem b1, BasketItem b2)
            {
                // Equal timestamps fall through to the tie-breakers; both items need non-null
                // content in case their sequence numbers also tie.
                if (b1.EntryTimeStamp.CompareTo(b2.EntryTimeStamp) == 0)
                {
                    // Both times equal - look at sequence number
                    if (b2.SequenceNo == b1.SequenceNo)
                    {
                        // Both equal - look at content id
                        return (int)(b2.content.Id - b1.content.Id);
                    }
                    else
                    {
                        // The higher sequence number comes first: b1 at 5 and b2 at 3 give 3 - 5 =
                        // -2, so b1 sorts ahead.
                        return (int)(b2.SequenceNo - b1.SequenceNo);
                    }
                }

                // Negating the comparison puts a later entry time ahead of an earlier one.
                return -b1.EntryTimeStamp.CompareTo(b2.EntryTimeStamp);  // Descending order
            }
        }
    }
}

/*
 * Identifies a basket item by a client id, a server id or a content id, with a flag saying whether
 * one content id may appear in several items. Equals accepts a match on whichever of these
 * applies. GetHashCode returns a constant, so dictionaries keyed by this type always fall back to
 * Equals. Each field is serialized under its own name.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class BasketItemCacheId : ISerializable
    {
        private String clientId;
        private long serverId;
        private long contentId;
        /// <summary>
        /// When false on the instance doing the comparing, ids that share a nonzero content id
        /// count as the same key.
        /// </summary>
        private bool multipleAllowed;

        public BasketItemCacheId()
        {
        }

        public BasketItemCacheId(String clientId)
        {
            this.clientId = clientId;
        }

        public BasketItemCacheId(String clientId, long serverId)
        {
            this.clientId = clientId;
            this.serverId = serverId;
        }

        public BasketItemCacheId(String clientId, long contentId, bool multipleAllowed)
        {
            this.clientId = clientId;
            this.contentId = contentId;
            this.multipleAllowed = multipleAllowed;
        }

        public BasketItemCacheId(String clientId, long serverId, long contentId, bool multipleAllowed)
        {
            this.clientId = clientId;
            this.serverId = serverId;
            this.contentId = contentId;
            this.multipleAllowed = multipleAllowed;
        }

        public BasketItemCacheId(SerializationInfo info, StreamingContext context)
        {
            clientId = (String)info.GetValue("clientId", typeof(string));
            serverId = (long)info.GetValue("serverId", typeof(long));
            contentId = (long)info.GetValue("contentId", typeof(long));
            multipleAllowed = (bool)info.GetValue("multipleAllowed", typeof(bool));
        }

        public string ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }

        public long ServerId
        {
            get { return serverId; }
            set { serverId = value; }
        }

        public long ContentId
        {
            get { return contentId; }
            set { contentId = value; }
        }

        public bool MultipleAllowed
        {
            get { return multipleAllowed; }
            set { multipleAllowed = value; }
        }

        /// <summary>
        /// Only an exact BasketItemCacheId can match; instances of a subclass are never equal to
        /// one.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            
            if (!obj.GetType().Equals(typeof(BasketItemCacheId)))
            {
                return false;
            }

            BasketItemCacheId bid = (BasketItemCacheId)obj;

            /* If not multiple, then dictionary key is just the content id, thus ignoring server id  */
            if (!multipleAllowed && contentId == bid.contentId && contentId != 0)
            {
                return true;
            }

            // A shared non-empty client id is enough on its own: ("a", server 5) equals ("a",
            // server 7).
            if (!string.IsNullOrEmpty(clientId) && clientId.Equals(bid.clientId))
            {
                return true;
            }

            // Otherwise the server ids decide: equal nonzero server ids match, while two zero
            // server ids do not, so ids with no server id, different client ids and no shared
            // content id stay distinct.
            if (serverId != bid.serverId)
            {
                return false;
            }

            if (serverId != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Equals can match on the content, client or server id, so two equal ids may differ in
        /// every other field, and only a constant hash is sure to agree for all of them. Every key
        /// lands in the same bucket, and each lookup compares keys with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("clientId", clientId, typeof(string));
            info.AddValue("serverId", serverId, typeof(long));
            info.AddValue("contentId", contentId, typeof(long));
            info.AddValue("multipleAllowed", multipleAllowed, typeof(bool));
        }

        public override string ToString()
        {
            return string.Format("[BasketItemCacheId: clientId={0}, serverId={1}, contentId={2}, multipleAllowed={3}]", clientId, serverId, contentId, multipleAllowed);
        }
    }
}

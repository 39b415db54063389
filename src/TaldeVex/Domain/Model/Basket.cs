/*
 * Keeps basket items keyed by BasketItemCacheId, plus a list of the ids of non-deleted items in
 * newest-first order for browsing. AddOrReplace stamps each item with an increasing sequence
 * number and then either moves its id to the front of the list or rebuilds the list by filtering
 * and sorting all items; MarkDeleted and Remove take ids out of it. Clear, AddOrReplace,
 * MarkDeleted and Remove work under one lock. Only the dictionary and the counter are serialized,
 * so after loading the id list starts empty until BuildOrderedBasketItemsList fills it.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Core.Tools;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class Basket : ISerializable
    {
        /// <summary>
        /// Keys match through BasketItemCacheId.Equals, so an item can replace another whose id
        /// shares only a content, client or server id under that type's rules.
        /// </summary>
        private ConcurrentDictionary<BasketItemCacheId, BasketItem> basketItems = new ConcurrentDictionary<BasketItemCacheId, BasketItem>();
        [NonSerialized]
        private List<BasketItemCacheId> nonDeletedBasketItemIds = new List<BasketItemCacheId>();  // Only used whilst browsing basket 
        /// <summary>
        /// Starts at -1, so the first AddOrReplace gives sequence number 0; Clear does not reset
        /// it, so numbers keep rising across clears.
        /// </summary>
        private long sequenceNo = -1; // Only used to quickly find latest added item
        [NonSerialized] private object _padLock = new object();

        public Basket()
        {
        }

        public Basket(SerializationInfo info, StreamingContext context)
        {
            basketItems = (ConcurrentDictionary<BasketItemCacheId, BasketItem>)info.GetValue("basketItems", typeof(ConcurrentDictionary<BasketItemCacheId, BasketItem>));
            sequenceNo = (long)info.GetValue("sequenceNo", typeof(long));
        }

        public List<BasketItemCacheId> NonDeletedBasketItemIds
        {
            get { return nonDeletedBasketItemIds; }
        }

        /// <summary>
        /// Values and Keys cover every stored item, deleted ones included.
        /// </summary>
        public ICollection<BasketItem> Values
        {
            get { return basketItems.Values; }
        }

        public ICollection<BasketItemCacheId> Keys
        {
            get { return basketItems.Keys; }
        }


        public int Count
        {
            get { return basketItems.Count; }
        }


        /// <summary>
        /// Returns false for a null item or an item without an id instead of passing null to the
        /// dictionary.
        /// </summary>
        public bool Contains(BasketItem basketItem)
        {
            if (basketItem == null || basketItem.BasketItemId == null)
            {
                return false;
            }

            return basketItems.ContainsKey(basketItem.BasketItemId);
        }

        public bool TryGetValue(BasketItemCacheId basketItemId, out BasketItem basketItem)
        {
            return basketItems.TryGetValue(basketItemId, out basketItem);
        }


        public void Clear()
        {
            lock (_padLock)
            {
                basketItems.Clear();
                nonDeletedBasketItemIds.Clear();
            }
        }

        /// <summary>
        /// The item must not be null. The sequence number is increased before storing, even when
        /// the dictionary reports no change, so the most recently passed item holds the highest
        /// number. With ordered true the id moves to the front of the list; otherwise the whole
        /// list is rebuilt from the dictionary. A DELETED item is stored, but the id list is left
        /// as it was.
        /// </summary>
        public bool AddOrReplace(BasketItem basketItem, bool ordered)
        {
            lock (_padLock)
            {
                basketItem.SequenceNo = ++sequenceNo;
                
                bool addedOrUpdated = basketItems.AddOrReplace(basketItem.BasketItemId, basketItem);

                if (addedOrUpdated && basketItem.BasketItemStatus != BasketItemStatus.DELETED)
                {
                    // Prepending keeps newest-first order only when this item is the newest. An id
                    // already in the list is removed first.
                    if (ordered)
                    {
                        nonDeletedBasketItemIds.Remove(basketItem.BasketItemId);
                        nonDeletedBasketItemIds.Insert(0, basketItem.BasketItemId);
                    }
                    else
                    {
                        /* If not ordered structure, just recreate list */
                        BuildOrderedBasketItemsList();
                    }
                }
                
                return addedOrUpdated;
            }
        }

        /// <summary>
        /// Only takes the id out of the browsing list; the item stays in the dictionary and its
        /// status is not changed. Returns the stored item, or null when the id is unknown.
        /// </summary>
        public BasketItem MarkDeleted(BasketItemCacheId basketItemId)
        {
            BasketItem basketItem = null;

            lock (_padLock)
            {
                if (basketItems.TryGetValue(basketItemId, out basketItem) && basketItem != null)
                {
                    nonDeletedBasketItemIds.Remove(basketItem.BasketItemId);
                }
            }

            return basketItem;
        }

        /// <summary>
        /// Takes the item out of both the list and the dictionary and returns it, or returns null
        /// when the id is unknown.
        /// </summary>
        public BasketItem Remove(BasketItemCacheId basketItemId)
        {
            BasketItem basketItem = null;

            lock (_padLock)
            {
                if (basketItems.TryGetValue(basketItemId, out basketItem) && basketItem != null)
                {
                    nonDeletedBasketItemIds.Remove(basketItem.BasketItemId);
                    basketItems.Remove(basketItem.BasketItemId);
                }
            }

            return basketItem;
        }

        /// <summary>
        /// Sorts the given list in place with the BasketItem comparer; the parameter hides the
        /// field of the same name.
        /// </summary>
        public void OrderBasket(List<BasketItem> basketItems)
        {
            if (basketItems == null)
            {
                return;
            }

            basketItems.Sort(BasketItem.SortBasketItems());
        }

        /// <summary>
        /// Copies all stored items, drops DELETED ones, sorts the rest newest first and replaces
        /// the id list with their ids in that order. With an empty dictionary it returns a new
        /// empty list and leaves the id list as it was.
        /// </summary>
        public List<BasketItem> BuildOrderedBasketItemsList()
        {
            List<BasketItem> temporaryList = new List<BasketItem>(basketItems.Values);
            if (temporaryList != null && temporaryList.Count > 0)
            {
                RemoveDeletedBasketItems(temporaryList);
                OrderBasket(temporaryList);
                nonDeletedBasketItemIds = GetKeyList(temporaryList);
                return temporaryList;
            }

            return new List<BasketItem>();
        }

        private void RemoveDeletedBasketItems(List<BasketItem> basketItems)
        {
            if (basketItems != null && basketItems.Count > 0)
            {
                // Iterates over a copy because removing from a list inside its own foreach would
                // throw InvalidOperationException.
                List<BasketItem> tmpBasketItems = new List<BasketItem>(basketItems);
                
                foreach (BasketItem item in tmpBasketItems)
                {
                    if (item.BasketItemStatus == BasketItemStatus.DELETED)
                    {
                        basketItems.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Maps items to their ids in list order; null or empty input gives an empty list.
        /// </summary>
        private List<BasketItemCacheId> GetKeyList(List<BasketItem> basketItems)
        {
            if (basketItems != null && basketItems.Count > 0)
            {
                List<BasketItemCacheId> keyList = new List<BasketItemCacheId>();
                foreach (BasketItem item in basketItems)
                {
                    keyList.Add(item.BasketItemId);
                }
                return keyList;
            }
            else
            {
                return new List<BasketItemCacheId>();
            }
        }

        /// <summary>
        /// Writes only the dictionary and the sequence counter, because the lock object and the id
        /// list are NonSerialized.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("basketItems", basketItems, typeof(ConcurrentDictionary<BasketItemCacheId, BasketItem>));
            info.AddValue("sequenceNo", sequenceNo, typeof(long));
        }
    }
}

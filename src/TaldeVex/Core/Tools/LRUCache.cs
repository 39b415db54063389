/*
 * Keeps a bounded least-recently-used index of cache keys, while the item data lives in an outside
 * store reached through four caller-supplied delegates: one derives an item key from a cache key,
 * and the others save, load or remove items by that item key. lruList orders cache keys from
 * oldest at index 0 to newest at the end, and keyStoreMap links each cache key to its item key.
 * The public methods read or change both under one lock. Only the list, the map and maxSize are
 * serialized, so SetDelegates must run before Put, Get, Remove or Clear after deserialization or
 * after the maxSize-only constructor.
 */
namespace TaldeVex.Core.Tools
{
    using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	#region SerializableList
	/// <summary>
	/// Writes its items as an ItemCount entry plus one ItemValue{i} entry per item, so [x, y]
	/// becomes ItemCount=2, ItemValue0=x, ItemValue1=y. The deserialization constructor reads them
	/// back in index order, which keeps the list order.
	/// </summary>
	[Serializable]
	public class SerializableList<TValue> : List<TValue>, ISerializable
	{
		private System.Object _objectLock = new System.Object();

		public SerializableList ()
		{
		}

		public SerializableList (int capacity) : base(capacity)
		{
		}

		public SerializableList (IEnumerable<TValue> eEnumerable) : base(eEnumerable)
		{
		}

		//Deserialization Constructor.
		public SerializableList (SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock){
				//Get the count of values that were serialized.
				var length = (int)info.GetValue ("ItemCount", typeof(int));

				for (var i = 0; i < length; i++) {
					//Deserialize the value and add it to the list.
					base.Add ((TValue)info.GetValue (String.Format ("ItemValue{0}", i), typeof(TValue)));
				}
			}
		}

		//Serialization function.
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock){
				//Serialize the number of array elements we have.
				info.AddValue ("ItemCount", base.Count);
				var i = 0;

				//Serialize the values.
				foreach (var val in this) {
					info.AddValue (String.Format ("ItemValue{0}", i), val, typeof(TValue));
					i++;
				}
			}
		}
	}
	#endregion

	#region LRUCache
	[Serializable]
    public class LRUCache<CacheKey, ItemKey, ItemValue> : ISerializable
	{
		public delegate ItemKey GetKeyFunction (CacheKey cacheKey);

		public delegate void SaveItemFunction (ItemKey itemKey, ItemValue itemValue);

		public delegate ItemValue LoadItemFunction (ItemKey itemKey);

		public delegate void RemoveItemFunction(ItemKey itemKey);

		/// <summary>
		/// Cache keys ordered by use, with index 0 as the next to evict. Its Count is what
		/// CacheSize reports and what Put compares against maxSize.
		/// </summary>
		private SerializableList<CacheKey> lruList;

        [NonSerialized]private GetKeyFunction _GetKeyFunction;
        [NonSerialized]private SaveItemFunction _SaveItemFunction;
        [NonSerialized]private LoadItemFunction _LoadItemFunction;
        [NonSerialized]private RemoveItemFunction _RemoveItemFunction;

        private int maxSize = 50;

        private ConcurrentDictionary<CacheKey, ItemKey> keyStoreMap = new ConcurrentDictionary<CacheKey, ItemKey>();

		[NonSerialized] private System.Object _objectLock = new System.Object();

        public LRUCache(int maxSize)
		{
			this.maxSize = maxSize;
			lruList = new SerializableList<CacheKey>(maxSize);
        }

        public LRUCache(GetKeyFunction _GetKeyFunction, SaveItemFunction _SaveItemFunction, LoadItemFunction _LoadItemFunction, RemoveItemFunction _RemoveItemFunction, int maxSize)
		{
            SetDelegates(_GetKeyFunction, _SaveItemFunction, _LoadItemFunction, _RemoveItemFunction);

            this.maxSize = maxSize;

			lruList = new SerializableList<CacheKey>(maxSize);
		}

		//Deserialization constructor to rebuild
		public LRUCache(SerializationInfo info, StreamingContext context)
		{
			lock(_objectLock){
				lruList = (SerializableList<CacheKey>)info.GetValue("lruList", typeof(SerializableList<CacheKey>));
				keyStoreMap = (ConcurrentDictionary<CacheKey, ItemKey>)info.GetValue("keyStoreMap", typeof(ConcurrentDictionary<CacheKey, ItemKey>));
				maxSize = (int)info.GetValue("maxSize", typeof(int));
			}
		}

        public void SetDelegates(GetKeyFunction _GetKeyFunction, SaveItemFunction _SaveItemFunction, LoadItemFunction _LoadItemFunction, RemoveItemFunction _RemoveItemFunction)
        {
            this._GetKeyFunction = _GetKeyFunction;
            this._SaveItemFunction = _SaveItemFunction;
            this._LoadItemFunction = _LoadItemFunction;
            this._RemoveItemFunction = _RemoveItemFunction;
        }

        public int CacheSize
		{
			get { return lruList.Count; }
		}

		public int MaxSize
		{
            get { return maxSize;}
		}

		public void Put(CacheKey cacheKey, ItemValue itemValue)
		{
			CoreLogger.LogDebug(this, "Adding the item with the key [" + cacheKey + "] and value[" + itemValue + "] into a new cache");

			lock(_objectLock){
				// Removing an existing entry first means a repeated Put moves the key to the
				// newest end and does not count it twice toward maxSize.
				lruList.Remove(cacheKey);

				// Evicts from the front until one slot is free. With maxSize 3 and [a, b, c],
				// Put(d) removes a, passes its item key to the remove delegate, and ends with [b,
				// c, d]. maxSize must be at least 1, since with 0 the loop reads lruList[0] of an
				// empty list and throws.
				while (lruList.Count + 1 > maxSize)
				{
					CacheKey oldestKey = lruList[0];
					ItemKey itemKeyToRemove;
					if (keyStoreMap.TryGetValue(oldestKey, out itemKeyToRemove))
					{
						keyStoreMap.Remove(oldestKey);
						_RemoveItemFunction(itemKeyToRemove);
					}
					lruList.RemoveAt(0);
				}

				// The key delegate supplies the item key and the save delegate stores the value
				// under it. The cache key is appended last, as the newest.
				ItemKey itemKey = _GetKeyFunction(cacheKey);
				_SaveItemFunction(itemKey, itemValue);
				keyStoreMap.AddOrReplace(cacheKey, itemKey);
				lruList.Add(cacheKey);
			}
		}

		public ItemValue Get(CacheKey cacheKey)
		{
			lock(_objectLock){
				if (!lruList.Contains(cacheKey))
				{
					return default(ItemValue);
				}

				ItemKey itemKey;
				// A key that is in the list but has no map entry is dropped from the list and
				// reported as a miss. On a hit, the value is loaded before the key moves to the
				// newest end.
				if (keyStoreMap.TryGetValue(cacheKey, out itemKey))
				{
					ItemValue itemValue = _LoadItemFunction(itemKey);
					lruList.Remove(cacheKey);
					lruList.Add(cacheKey);
					return itemValue;
				}

				lruList.Remove(cacheKey);
			}

			return default(ItemValue);
		}

		/// <summary>
		/// Returns true whenever the key was listed, even if it had no map entry and no remove
		/// delegate ran.
		/// </summary>
		public bool Remove(CacheKey cacheKey)
		{
			lock(_objectLock){
				if (!lruList.Contains(cacheKey))
				{
					return false;
				}

				ItemKey itemKey;
				if (keyStoreMap.TryGetValue(cacheKey, out itemKey))
				{
					_RemoveItemFunction(itemKey);
					keyStoreMap.Remove(cacheKey);
				}

				lruList.Remove(cacheKey);
			}

			return true;
		}

		public bool Contains(CacheKey cacheKey)
		{
			lock(_objectLock){
				if (lruList.Contains(cacheKey))
				{
					return true;
				}
				return false;
			}
		}

		public void Clear()
		{
			lock(_objectLock){
				// Every mapped item key goes to the remove delegate before both collections are
				// emptied.
				foreach (KeyValuePair<CacheKey, ItemKey> pair in keyStoreMap)
				{
					_RemoveItemFunction(pair.Value);
				}
				keyStoreMap.Clear();
				lruList.Clear();
			}
		}

		public bool IsEmpty()
		{
			return lruList == null || lruList.Count == 0;
		}

		#region Serialization

		//Serialization function.
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			// The names written here must match the names read by the deserialization constructor.
			lock(_objectLock){
				info.AddValue("lruList", lruList, typeof(SerializableList<CacheKey>));
				info.AddValue("keyStoreMap", keyStoreMap, typeof(ConcurrentDictionary<CacheKey, ItemKey>));
				info.AddValue("maxSize", maxSize, typeof(int));
			}
		}
		#endregion
	}
	#endregion
}

/*
 * Wraps Dictionary so that each member redeclared here runs under one shared lock, and saves
 * itself as a flat list of numbered key and value entries. Saving writes ItemCount and then
 * ItemKeyN and ItemValueN pairs. Loading reads those pairs into a temporary array in the
 * serialization constructor and inserts them through Add only when OnDeserialization runs. Members
 * are hidden with new rather than overridden, so code that holds the object as a plain Dictionary
 * or IDictionary calls the base members and skips the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TaldeVex.Core.Tools
{
	[Serializable]
	public class ConcurrentDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Stays null unless the serialization constructor filled it; entries wait here until the
		/// object graph is complete.
		/// </summary>
		[NonSerialized]
		private KeyValuePair<TKey,TValue>[] tempKeyValuePairs;
		/// <summary>
		/// A field initializer, so the lock exists before any constructor body runs, including the
		/// serialization constructor.
		/// </summary>
		private object _objectLock = new object();
		
		public ConcurrentDictionary ()
		{
		}
		
		public ConcurrentDictionary (IDictionary<TKey, TValue> dictionary) : base (dictionary)
		{
		}
		
		public ConcurrentDictionary (IEqualityComparer<TKey> comparer) : base (comparer)
		{
		}
		
		public ConcurrentDictionary (int capacity) : base (capacity)
		{
		}
		
		public ConcurrentDictionary (IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base (dictionary, comparer)
		{
		}
		
		public ConcurrentDictionary (int capacity, IEqualityComparer<TKey> comparer) : base (capacity, comparer)
		{
		}
		
		public ConcurrentDictionary (SerializationInfo info, StreamingContext context)
		{
			lock (_objectLock) {
				// For ItemCount 3 the loop reads ItemKey0 and ItemValue0 through ItemKey2 and
				// ItemValue2; a missing name makes info.GetValue throw.
				int itemCount = (int)info.GetValue ("ItemCount", typeof(int));
				tempKeyValuePairs = new KeyValuePair<TKey,TValue>[itemCount];
				for (int i = 0; i < itemCount; i++) {
					tempKeyValuePairs [i] = new KeyValuePair<TKey,TValue> ((TKey)info.GetValue (string.Format ("ItemKey{0}", i), typeof(TKey)),
                        (TValue)info.GetValue (string.Format ("ItemValue{0}", i), typeof(TValue)));
				}
			}
		}
		
		void IDeserializationCallback.OnDeserialization (object sender)
		{
			// Insertion waits for this callback because key hash codes may depend on objects that
			// are not fully deserialized inside the constructor; a duplicate key throws
			// ArgumentException from Add.
			if (tempKeyValuePairs != null) {
				for (int i = 0; i < tempKeyValuePairs.Length; i++) {
					Add (tempKeyValuePairs [i].Key, tempKeyValuePairs [i].Value);
				}
			}
		}
		
		void ISerializable.GetObjectData (SerializationInfo info, StreamingContext context)
		{
			lock (_objectLock) {
				// Two entries produce ItemCount 2, then ItemKey0, ItemValue0, ItemKey1 and
				// ItemValue1, in the base dictionary's enumeration order.
				info.AddValue ("ItemCount", Count);
				int i =0;
				foreach (KeyValuePair<TKey,TValue> item in this) {
					info.AddValue (string.Format ("ItemKey{0}",i), item.Key, typeof(TKey));
					info.AddValue (string.Format ("ItemValue{0}",i), item.Value, typeof(TValue));
					i++;
				}
			}
		}
		
		public new void Add (TKey key, TValue value1)
		{
			lock (_objectLock) {
				base.Add (key, value1);
			}
		}
		
		/// <summary>
		/// Returns true when the key was new and false when an existing value was replaced; remove
		/// and add run under one lock, so no other caller sees the key missing in between.
		/// </summary>
		public bool AddOrReplace (TKey key, TValue value1)
		{
			bool status = true;
			lock (_objectLock) {
				if (base.ContainsKey (key)) {
					status = false;
					base.Remove (key);
				}
				base.Add (key, value1);
			}
			
			return status;
		}
		
		public new void Clear ()
		{
			lock (_objectLock) {
				base.Clear ();
			}
		}
		
		public new bool ContainsKey (TKey key)
		{
			lock (_objectLock) {
				return base.ContainsKey (key);
			}
		}
		
		public new bool ContainsValue (TValue value1)
		{
			lock (_objectLock) {
				return base.ContainsValue (value1);
			}
		}
		
		/// <summary>
		/// Dictionary does not override Equals, so this is reference equality; the lock does not
		/// change the result.
		/// </summary>
		public override bool Equals (object obj)
		{
			lock (_objectLock) {
				return base.Equals (obj);
			}
		}
		
		public new IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator ()
		{
			lock (_objectLock) {
				// Copies the entries into a new list while locked, so the caller iterates a
				// snapshot that later Add or Remove calls do not change.
				return new List<KeyValuePair<TKey, TValue>> (this).GetEnumerator ();
			}
		}
		
		public new bool Remove (TKey key)
		{
			lock (_objectLock) {
				return base.Remove (key);
			}
		}
		
		public new bool TryGetValue (TKey key, out TValue value1)
		{
			lock (_objectLock) {
				return base.TryGetValue (key, out value1);
			}
		}
		
		public new IEqualityComparer<TKey> Comparer {
			get {
				lock (_objectLock) {
					return base.Comparer;
				}
			}
		}
		
		public new int Count {
			get {
				lock (_objectLock) {
					return base.Count;
				}
			}
		}
		
		public new TValue this[TKey key] {
			get {
				lock (_objectLock) {
					return base [key];
				}
			}
			set {
				lock (_objectLock) {
					base [key] = value;
				}
			}
		}
		
		public new ICollection<TKey> Keys {
			get {
				lock (_objectLock) {
					// Returns the base dictionary's live key view, which reflects later changes;
					// reading it happens after the lock is released.
					return base.Keys;
				}
			}
		}
		
		public new ICollection<TValue> Values {
			get {
				lock (_objectLock) {
					return base.Values;
				}
			}
		}
	}
}

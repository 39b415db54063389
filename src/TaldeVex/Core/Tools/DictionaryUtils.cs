/*
 * Parses key=value text into a string dictionary and merges two dictionaries into a new one.
 */
using System;
using System.Collections.Generic;

namespace TaldeVex.Core.Tools
{
	public class DictionaryUtils
	{
		public DictionaryUtils ()
		{
		}
		
		public static Dictionary<string, string> ReadDictionaryFile (string text)
		{
			Dictionary<string, string> dict = new Dictionary<string, string> ();
			
			// Splits only on newline; a trailing carriage return from CRLF text is removed later
			// by Trim.
			foreach (string line in text.Split(new string[]{"\n"}, StringSplitOptions.RemoveEmptyEntries)) {
				if (!string.IsNullOrEmpty (line) &&		
						!line.StartsWith (";") &&
						!line.StartsWith ("#") &&
						!line.StartsWith ("'") &&
						line.Contains ("=")) {		
					// Splits at the first '=', so "url = a=b" gives key "url" and value "a=b".
					int index = line.IndexOf ('=');			
					string key = line.Substring (0, index).Trim ();	
					string val = line.Substring (index+1).Trim ();			
				
					// Strips one pair of matching outer quotes: "'x y'" becomes "x y".
					if ((val.StartsWith ("\"") && val.EndsWith ("\"")) || (val.StartsWith ("'") && val.EndsWith ("'"))) {
						val = val.Substring (1, val.Length-2);		
					}		
					// A repeated key throws ArgumentException.
					dict.Add (key, val);	
				}		
			}	
			return dict;
		}
		
		public static Dictionary<K, V> MergeDictionaries<K,V> (Dictionary<K, V> dictionaryA, Dictionary<K, V> dictionaryB)
		{
			// Copies A first, so neither input dictionary is modified.
			Dictionary<K, V> mergedDictionary = new Dictionary<K, V> (dictionaryA);
			
			foreach (KeyValuePair<K, V> kvp in dictionaryB) {
				//actually this should throw an exception if duplicates are found
				mergedDictionary.Add (kvp.Key, kvp.Value);
			}
			return mergedDictionary;
		}
	}
}

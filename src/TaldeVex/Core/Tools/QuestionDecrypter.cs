/*
 * Picks one key from a key list by folding an epoch value into an index, then decrypts the text
 * with that key through SecurityUtils.Decrypt.
 */
using System;

namespace TaldeVex.Core.Tools
{
	public class QuestionDecrypter
	{
		public string[] keys;

		public QuestionDecrypter(string[] keys)
		{
			this.keys = keys;
		}

		/// <summary>
		/// Splits on commas only, so any spaces around entries stay part of the keys.
		/// </summary>
		public QuestionDecrypter(string key)
		{
			keys = key.Split(',');
		}

		public string[] Keys{
			set{keys = value;}
			get{return keys;}	
		}

		public string Decrypt(string cryptedText, long epoch)
		{
			if (string.IsNullOrEmpty (cryptedText)) {
				throw new ArgumentNullException ("The string which needs to be decrypted can not be null.");
			}

			if (keys == null || keys.Length == 0) {
				throw new ArgumentNullException ("The key list is empty.");
			}

			int keyIndex = GetKeyIndex (epoch, keys.Length);
			string key = keys [keyIndex];

			if (string.IsNullOrEmpty (key)) {
				throw new ArgumentNullException ("The key list is empty.");
			}
			
			return SecurityUtils.Decrypt (cryptedText, key);
		}

		/// <summary>
		/// Sums the four 16-bit parts of epoch as signed shorts, then takes the absolute remainder.
		/// Epoch 65539 gives 3 + 1 = 4, and with 3 keys 4 % 3 = 1. Epoch 65535 gives -1, and -1 % 3
		/// = -1, so the index is 1.
		/// </summary>
		private int GetKeyIndex(long epoch, int indice)
		{
			int temp = (short)epoch + (short)(epoch >> 16) + (short)(epoch >> 32) +	(short)(epoch >> 48);
			int keyIndex = Math.Abs(temp % indice);
			
			return keyIndex;
		}
	}
}

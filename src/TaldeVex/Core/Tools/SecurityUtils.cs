/*
 * Encrypts and decrypts strings with Triple DES in ECB mode with PKCS7 padding, taking the key
 * from the UTF-8 bytes of a key string and carrying ciphertext as Base64. It also hashes strings
 * with MD5 into uppercase hex. Decrypt reverses Encrypt only when both get the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TaldeVex.Core.Tools
{
	public class SecurityUtils
	{
		public static string Encrypt (string originalString, string key)
		{
			if (string.IsNullOrEmpty (originalString)) {
				throw new ArgumentNullException ("The string which needs to be encrypted can not be null.");
			}

			byte[] toBeEncryptedByte = Encoding.UTF8.GetBytes(originalString);
			TripleDESCryptoServiceProvider encryptor = new TripleDESCryptoServiceProvider();

			// TripleDES accepts only 16- or 24-byte keys, so the key string must encode to one of
			// those lengths or this setter throws.
			encryptor.Key = Encoding.UTF8.GetBytes(key);
			encryptor.Mode = CipherMode.ECB;
			encryptor.Padding = PaddingMode.PKCS7;

			ICryptoTransform cTransform = encryptor.CreateEncryptor();
			byte[] resultByte = cTransform.TransformFinalBlock(toBeEncryptedByte, 0, toBeEncryptedByte.Length);

			return Convert.ToBase64String(resultByte, 0, resultByte.Length);
		}

		public static string Decrypt (string cryptedString, string key)
		{
			CoreLogger.LogDebug ("SecurityUtil", "Decrypting Text [" + cryptedString + "]");

			if (string.IsNullOrEmpty (cryptedString)) {
				throw new ArgumentNullException ("The string which needs to be decrypted can not be null.");
			}
			
			byte[] toBeDecryptedByte = Convert.FromBase64String(cryptedString);
			byte[] resultByte = null;
			
			using (TripleDESCryptoServiceProvider encryptor = new TripleDESCryptoServiceProvider ()) {
				encryptor.Key = Encoding.UTF8.GetBytes(key);
				encryptor.Mode = CipherMode.ECB;
				encryptor.Padding = PaddingMode.PKCS7;
				
				using (ICryptoTransform cTransform = encryptor.CreateDecryptor()) {
					resultByte = cTransform.TransformFinalBlock(toBeDecryptedByte, 0, toBeDecryptedByte.Length);
				}
			}

			return Encoding.UTF8.GetString(resultByte);
		}

		public static string CalculateHash(string input)
		{
			StringBuilder sb = new StringBuilder();

			using (MD5 md5Hash = MD5.Create())
			{
				// ASCII encoding turns each non-ASCII character into '?', so such inputs can hash
				// alike. Each of the 16 result bytes becomes two hex digits, giving 32 characters.
				byte[] bytes = Encoding.ASCII.GetBytes(input);
				byte[] result = md5Hash.ComputeHash(bytes);

				for (int i = 0; i < result.Length; i++)
				{
					sb.Append(result[i].ToString("X2"));
				}
			}
			return sb.ToString();
		}
	}
}

using System;
using System.Timers;

using TaldeVex.Core.Tools;

namespace TaldeVex.Core.HTTP
{
	/// <summary>
	/// Http utils.
	/// </summary>
	public class HttpUtils
	{
        public HttpUtils()
        {
        }
        
		/// <summary>
		/// Encodes custom uri strings.
		/// </summary>
		/// <returns>string.</returns>
		/// <param name="uriString">Uri string.</param>
		public static string EncodeUriString(string uriString)
		{
			// Null or empty input is returned as given.
			if (string.IsNullOrEmpty(uriString)) {
				return uriString;
			}

			string encodedUriString = uriString;
			// "%" must be replaced first, or the "%" in later escapes would be escaped again,
			// turning "%3c" into "%253c". For example, "a b&c" becomes "a%20b%26c". Only these six
			// characters are escaped.
			encodedUriString = ReplaceString(encodedUriString, "%", "%25");
			encodedUriString = ReplaceString(encodedUriString, "<", "%3c");
			encodedUriString = ReplaceString(encodedUriString, "&", "%26");
			encodedUriString = ReplaceString(encodedUriString, "$", "%24");
			encodedUriString = ReplaceString(encodedUriString, "#", "%23");
			encodedUriString = ReplaceString(encodedUriString, " ", "%20");
				
			return encodedUriString;
		}

		/// <summary>
		/// Replaces all occurances of olvValue by newValue in scrString.
		/// </summary>
		/// <returns>Updated string.</returns>
		/// <param name="srcString">Source string.</param>
		/// <param name="oldValue">old Value.</param>
		/// <param name="newValue">New value.</param>
		private static string ReplaceString(string srcString, string oldValue, string newValue)
		{
			// The empty oldValue check matters because string.Replace throws on an empty search
			// value.
			if (string.IsNullOrEmpty(srcString) || string.IsNullOrEmpty(oldValue)){
				return srcString;
			}
			return srcString.Replace(oldValue, newValue);
		}
	}
}

using System;
using System.Globalization;

namespace TaldeVex.Core.Tools
{
	public class DateTimeUtils
	{
		public DateTimeUtils ()
		{
		}

		//a fixed reference point, in UTC time, to which we are comparing the time
		//January 1, 1970) in coordinated universal time (UTC).
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc);
		/// <summary>
		/// Integer division truncates toward zero. At 10,000 ticks per millisecond, 19,999 ticks
		/// past Epoch give 1.
		/// </summary>
		public static long EpochCurrentMillis() {
			return (DateTime.UtcNow.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
		}
		
		public static long EpochCurrentMillis(DateTime dateTime)
		{
			// ToUniversalTime treats an Unspecified Kind as local time. One second after Epoch
			// gives 1000.
			return (dateTime.ToUniversalTime().Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
		}
		
		//get epoch time in milliseconds from a DateTime
		public static long GetEpochTime(DateTime dateTime)
		{
			return (dateTime.ToUniversalTime().Ticks - Epoch.Ticks) / System.TimeSpan.TicksPerMillisecond;
		}
		
		//Given an epoch time value -> convert to a date in terms of DateTime
		public static DateTime GetDateTimeFromEpoch(long epochTime)
		{
			// The gap between epochTime and now is added to DateTime.Now, so the result is in
			// local time. An epochTime equal to the current millis returns about DateTime.Now.
			DateTime utcPlayerDate = DateTime.Now;
			long playerEpochTime = GetEpochTime(utcPlayerDate);
			
			//the epoch time we want to convert cuz it's not of player's current date (and time)
			long epochTimeToConvert = epochTime - playerEpochTime;
			
			return utcPlayerDate.AddMilliseconds(epochTimeToConvert);
		}
		
		public static DateTime? ConvertToDateTimeNullable(string datetimeString)
		{
			DateTime parseDateTime;
			// TryParse uses the current culture. Null, empty or unparsable input gives null.
			bool canParseDateTime = DateTime.TryParse(datetimeString, out parseDateTime);
			if (canParseDateTime) {
				return parseDateTime;
			} else {
				return null;
			}
		}
		
		public static DateTime ConvertToDateTime(string datetimeString, string tagName)
		{
			DateTime? dateTime = ConvertToDateTimeNullable (datetimeString);
			if(!dateTime.HasValue) {
				throw new ApplicationException("DateTime string ["+datetimeString+"] from tag ["+tagName+"] cannot be parsed to DateTime");
			}
			
			return dateTime.Value;
		}
		
		private const string LONG_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";
		private const string SHORT_DATE_TIME_FORMAT = "yyyy-MM-dd";
		
		//e.g. 2013-12-04T06:30:00-05:00
		public static string LongDateFormat(DateTime dateTime)
		{
			return FormatDate(dateTime, LONG_DATE_TIME_FORMAT);
		}
		
		//e.g. 2013-12-04
		public static string ShortDateFormat(DateTime dateTime)
		{
			return FormatDate(dateTime, SHORT_DATE_TIME_FORMAT);
		}
		
		public static string FormatDate(DateTime dateTime, string dateFormat)
		{
			// The format is spliced into a composite format string, so a brace in dateFormat
			// causes FormatException. zzz writes the local UTC offset.
			return string.Format("{0:"+dateFormat+"}", dateTime);
		}
	}
}

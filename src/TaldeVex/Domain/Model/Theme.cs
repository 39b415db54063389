/*
 * Describes a theme by type, name, minimum version and expiry time, and stores those four values
 * through ISerializable. GetObjectData writes the enum as an int and the constructor casts that
 * int back. The numeric values of ThemeType must therefore stay stable for stored data to load as
 * the same members.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {

	/// <summary>
	/// Theme.
	/// </summary>
	[System.Serializable]
	public class Theme : System.Runtime.Serialization.ISerializable {

		private ThemeType themeType;
		private string themeName;
		private long minVersion;
		private	DateTime themeExpiry;

		public Theme ()
		{
		}
		/// <summary>
		/// Each key read here must match a key written by GetObjectData; data that lacks one of
		/// them makes GetValue throw a SerializationException.
		/// </summary>
		public Theme (SerializationInfo info, StreamingContext context)
		{
			themeType = (ThemeType)(int)info.GetValue ("themeType", typeof(int));	
			themeName = (string)info.GetValue ("themeName", typeof(string));	
			minVersion = (long)info.GetValue ("minVersion", typeof(long));	
			themeExpiry = (DateTime)info.GetValue ("themeExpiry", typeof(DateTime));	
		}
	
		public ThemeType ThemeType {
			get {
				return themeType;
			}
			set {
				themeType = value;
			}
		}

		public string ThemeName {
			get {
				return themeName;
			}
			set {
				themeName = value;
			}
		}
	
		public long MinVersion {
			get {
				return minVersion;
			}
			set {
				minVersion = value;
			}
		}
	
		public DateTime ThemeExpiry {
			get {
				return themeExpiry;
			}
			set {
				themeExpiry = value;
			}
		}

		#region ISerializable implementation
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("themeType", (int)themeType, typeof(int));
			info.AddValue ("themeName", themeName, typeof(string));
			info.AddValue ("minVersion", minVersion, typeof(long));
			info.AddValue ("themeExpiry", themeExpiry, typeof(DateTime));
		}
		#endregion

		public override string ToString ()
		{
			return string.Format ("[Theme: ThemeType={0}, ThemeName={1}, MinVersion={2}, ThemeExpiry={3}]", 
				this.ThemeType, ThemeName, minVersion, ThemeExpiry);
		}
	
	}
}

/*
 * Pairs a theme name and a version string with a dictionary of assets. The dictionary is kept by
 * reference, so later changes to it show through.
 */
using System.Collections.Generic;

namespace TaldeVex.Domain.Model {

	#region Theme Bundle

	[System.Serializable]
	public class ThemeBundle {
		private readonly string versionNo;
		private readonly string themeName;
		private readonly Dictionary<string, Asset> assetsValues;

		public ThemeBundle(string themeName, string versionNo, Dictionary<string, Asset> assetsValues){
			this.versionNo = versionNo;
			this.themeName = themeName;
			this.assetsValues = assetsValues;
		}

		public string VersionNo {
			get {
				return versionNo;
			}
		}

		public string ThemeName {
			get {
				return themeName;
			}
		}

		/// <summary>
		/// Returns null when the key is absent, where the indexer would throw; a null key still
		/// throws.
		/// </summary>
		public Asset getAsset(string key){
			Asset asset;
			if(!assetsValues.TryGetValue(key, out asset)){
				return null;
			}
			return asset;
		}
	}
	#endregion
}

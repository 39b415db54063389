/*
 * Migration variant with no platform support: both methods log a warning, and GetUnlockedAssets
 * returns null, so callers receive null rather than an empty string.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.Migration {
	public class DefaultMigrationManager : MigrationManager {
		
		public DefaultMigrationManager(){}
		
		public override string GetUnlockedAssets ()
		{
			CoreLogger.LogWarning(this, "This device doesn't support Migration");
			return null;
		}
		

		public override void DeleteUnlockedAssets ()
		{
			CoreLogger.LogWarning(this, "This device doesn't support Migration");
		}
	}
}

/*
 * Migration variant that forwards both calls to native functions linked into the app binary
 * through DllImport("__Internal"), the way iOS builds reach statically linked native code. The
 * string returned by getUnlockedAssets is handed back unchanged.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace TaldeVex.Core.Native.Migration {
	public class IOSMigrationManager : MigrationManager {
		
		[DllImport ("__Internal")]
		public static extern string getUnlockedAssets ();
		
		[DllImport ("__Internal")]
		public static extern void deleteUnlockedAssets ();
		
		public IOSMigrationManager(){}
		
		public override string GetUnlockedAssets ()
		{
			UnityEngine.Debug.Log("IOSMigrationManager:GetUnlockedAssets");
			return IOSMigrationManager.getUnlockedAssets ();
		}

		public override void DeleteUnlockedAssets ()
		{
			UnityEngine.Debug.Log("IOSMigrationManager:GetUnlockedAssets");
			IOSMigrationManager.deleteUnlockedAssets ();
		}
	}
}

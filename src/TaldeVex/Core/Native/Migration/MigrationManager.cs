/*
 * Abstract singleton for reading and deleting a string of unlocked assets held by native code.
 * GetInstance creates the object once, testing for null both before and inside the lock.
 * _getInstance always picks IOSMigrationManager, so DefaultMigrationManager is never chosen here.
 */
using System;
using UnityEngine;

namespace TaldeVex.Core.Native.Migration {
	public abstract class MigrationManager {
		
		private static MigrationManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		public static MigrationManager GetInstance(){
			if (instance == null){
				lock (padlock){
					if (instance != null){
						return instance;
					}
					instance = _getInstance();
				}
			}
			return instance;
		}
		
		private static MigrationManager _getInstance(){
			MigrationManager instance = null;
			instance = new IOSMigrationManager();
			return instance;
		}
		
		protected MigrationManager(){}
		
		public abstract string GetUnlockedAssets();
		public abstract void DeleteUnlockedAssets();
	}
}

/*
 * Keeps downloaded assets in an LRU cache that is restored from, and written back to, the storage
 * controller. Initialize fetches the sibling controllers, restores or builds the cache when the
 * config flag is on, binds the per-item storage delegates and schedules a recurring persistence
 * task. LoadFromResourceOrCacheOrDownload sends URIs containing a colon through the cache and then
 * the server, and all others to local resources. Lookups mark the controller dirty, new downloads
 * are stored and persisted at once, and the scheduled task writes the cache only while IsDirty is
 * set.
 */
using System;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Task;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Command;
using UnityEngine;

namespace TaldeVex.Core.Controller
{
	public class AssetCacheController : BaseController
	{
		
		private const string CONFIG_KEY_CACHE_ENABLED = "AssetCacheController.Cache.Enabled";
		private const string CONFIG_KEY_CACHE_SIZE = "AssetCacheController.Cache.Size";
		private const string STORAGE_KEY_ASSET_CACHE = "AssetCacheController.AssetCache";
		
		private const int DEFAULT_CACHE_SIZE = 50;
		/// <summary>
		/// 300 * 10000 is 3,000,000 milliseconds, fifty minutes, used both as the task period and
		/// as the delay before its first run.
		/// </summary>
		private const int CACHE_STORE_INTERVAL_IN_MILLIS = 300 * 10000;
		
		
		
		/// <summary>
		/// Stays null when the cache flag is off; lookups and inserts then skip it, and because
		/// only a lookup sets IsDirty, the scheduled task never reaches PersistAssetCache.
		/// </summary>
		private LRUCache<string, string,Asset> assetCache;
		private DataController dataController;
		private ConfigController configController;
		private StorageController storageController;
		private ScheduleController scheduleController;
		
		private bool isDirty;
		
		public AssetCacheController() 
		{
		}
		
		
		
		
		public override void Initialize ()
		{
			CoreLogger.LogInfo(this,"AssetCache Controller Initialized");
            dataController = ControllerRepository.GetDataControllerInstance();
			configController = ControllerRepository.GetConfigControllerInstance();
			storageController = ControllerRepository.GetStorageControllerInstance();
			scheduleController = ControllerRepository.GetScheduleControllerInstance();
			
			
			bool configCacheEnabled = configController.GetConfigValueBoolean(CONFIG_KEY_CACHE_ENABLED);
            if (configCacheEnabled)
			{
			
				// A cache found in storage is reused as is, so the configured size only matters
				// when a new cache is built.
				LRUCache<string, string, Asset> cache = this.LoadCacheFromStorage();
				if (cache != null)
				{
					assetCache = cache;
				}
				else
				{
					int cacheSize = configController.GetConfigValueInt(CONFIG_KEY_CACHE_SIZE);
					// A non-positive configured size falls back to 50, so 0 or -5 both give new
					// LRUCache(50).
					cacheSize = (cacheSize > 0) ? cacheSize : DEFAULT_CACHE_SIZE;
					assetCache = new LRUCache<string, string, Asset>(cacheSize);
				}
                
				assetCache.SetDelegates(new LRUCache<string, string, Asset>.GetKeyFunction(GetKeyFunction),
				                new LRUCache<string, string, Asset>.SaveItemFunction(SaveItemFunction),
				                new LRUCache<string, string, Asset>.LoadItemFunction(LoadItemFunction),
				                new LRUCache<string, string, Asset>.RemoveItemFunction(RemoveItemFunction));
			}
			
			//Schedule Asset Cache Persistance Task
			scheduleController.ScheduleTaskAtFixedRate(new AssetCachePersistanceTask(),"AssetCachePersistanceTask",CACHE_STORE_INTERVAL_IN_MILLIS,DateTime.Now.AddMilliseconds(CACHE_STORE_INTERVAL_IN_MILLIS));
			
			
		}
		
		public Asset LoadFromResourceOrCacheOrDownload(string uriString, AssetType assetType)
		{
			
			// Placeholder with null data, which is what a null or empty URI returns.
			Asset asset = new Asset(uriString,assetType,null);
				
			try 
			{
				if (!string.IsNullOrEmpty(uriString))
				{
					if (this.IsServerResource(uriString))
					{
						if ((this.TryGetAssetFromCache(uriString, out asset) == false))
						{
							asset = LoadAssetFromServer(uriString,assetType);
							// Only an asset that came with data is kept, so a failed download is
							// tried again on the next load.
							if (asset.Data != null && assetCache != null)
							{
								lock(this)
								{
									assetCache.Put(uriString, asset);
									// Persisting right after the insert saves the new entry
									// without waiting for the scheduled task.
									this.PersistAssetCache();
								}
							}
						}
					} 
					else
					{
						asset = LoadAssetFromResources(uriString);
					}
				}
			} 
			catch (Exception e)
			{
				// Any failure in the lookup, download or resource load yields a fresh null-data
				// asset instead of an exception.
				CoreLogger.LogWarning(this, "Couldnot download assets. Exception [" + e + "]");
				asset = new Asset(uriString,assetType,null);
			}
			return asset;
		}
		
		private bool IsServerResource(string uriString)
		{
			return (uriString.Contains(":") == true);
		}
		
		private bool TryGetAssetFromCache(string uriString, out Asset asset)
		{
			asset = null;
			if (assetCache != null && assetCache.IsEmpty() == false)
			{
				lock(this)
				{
					asset = assetCache.Get(uriString);
					// Every lookup, hit or miss, sets IsDirty so the next scheduled run writes the
					// cache to storage.
					IsDirty = true;
					
				}
			}
			return (asset != null );
		}
		
		public Asset LoadAssetFromServer(string uriString, AssetType assetType)
		{
			Asset asset = null;
			
			try
			{
				byte[] assetData = dataController.GetAssetFromServer(uriString);
				asset = new Asset(uriString,assetType,assetData);
			}catch(Exception e)
			{
				CoreLogger.LogError(this,"Error Downloading the Asset with uri ["+uriString+"]");
				asset = new Asset(uriString,assetType,null);
				
			}
			return asset;
		}
		
		public Asset LoadAssetFromResources(string uriString)
		{
			return dataController.GetAssetFromResources(uriString);
		}
		
		public void ResetCache() {
			
			CoreLogger.LogDebug(this,"Trying to Delete the Cache");
			
			assetCache.Clear();
		}
		
		private void ClearAssetCacheStore()
		{
			CoreLogger.LogDebug(this,"Trying to Remove Asset Cache from Storage");
			lock(this)
			{
				storageController.RemoveValue(STORAGE_KEY_ASSET_CACHE);				
			}
		}
		
		public void PersistAssetCache() {
			CoreLogger.LogDebug(this,"Trying to Store Asset Cache");
			// When CacheSize is zero the stored copy is removed instead of written, and IsDirty is
			// left unchanged on this branch.
			if (assetCache.CacheSize == 0) {
				CoreLogger.LogDebug(this,"Asset Cache is empty. Clearing the Storage just in case");
				this.ClearAssetCacheStore();
			}
			else
			{
				lock(this)
				{
					storageController.SetValue(STORAGE_KEY_ASSET_CACHE,assetCache);
					IsDirty = false;
				}
			}
				
		}
		
		private LRUCache<string, string,Asset> LoadCacheFromStorage() 
		{
			System.Object cacheObj = null;
			lock(this)
			{
				cacheObj = storageController.GetValue(STORAGE_KEY_ASSET_CACHE);
			}
			// A stored value that is not an LRUCache with these type arguments yields null, so
			// Initialize builds a new cache.
			if (cacheObj != null && cacheObj is LRUCache<string, string,Asset>) 
			{
				return (LRUCache<string, string,Asset>)cacheObj;
			}
			return null;
		}
		
		
		/**
		 * Default Delegate methods to handle the Cache Entries
		 * */
		private string GetKeyFunction(string cacheKey) 
		{
			// The incoming key is ignored and a new GUID is returned on each call.
			return Guid.NewGuid().ToString();
		}
		
		private void SaveItemFunction(String itemKey, Asset itemValue) 
		{
			ControllerRepository.GetStorageControllerInstance().SetValue(itemKey,itemValue);
		}
		
		private Asset LoadItemFunction(String itemKey) 
		{
			// The cast throws if the stored value is not an Asset; a stored null comes back as
			// null.
			return (Asset) ControllerRepository.GetStorageControllerInstance().GetValue(itemKey);
			
		}
		public void RemoveItemFunction(String itemKey) 
		{
			ControllerRepository.GetStorageControllerInstance().RemoveValue(itemKey);
			
		}

		public bool IsDirty {
			get {
				return isDirty;
			}
			set {
				isDirty = value;
			}
		}
		
		private class AssetCachePersistanceTask : ITask
		{
			public AssetCachePersistanceTask ()
			{
			}
			
			public bool Execute(){
				
				AssetCacheController assetCacheController = ControllerRepository.GetAssetCacheControllerInstance();
				if (assetCacheController.IsDirty)
				{
					assetCacheController.PersistAssetCache();
				}
				
				// Returns true whether or not anything was written.
				return true;
			}
			
			
		}

	}

}

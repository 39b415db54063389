/*
 * Persists objects and raw bytes as files named by key inside a CTDataStorage folder under the
 * application persistence path, which is taken from the core controller in Initialize. Objects go
 * through BinaryFormatter and raw data is written as-is. GetValue, SetValue, WriteRawData,
 * RemoveValue and ResetStorage share one lock, so these file operations never overlap. FileExists
 * and DeleteFile take full paths instead of keys and do not lock.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Controller
{
	public class StorageController : BaseController
	{
		private const String STORAGE_DIRECTORY_PATH = "CTDataStorage";
		private String applicationPersistancePath = string.Empty;
		private object _padLock = new object ();

		public StorageController () : base()
		{
		}

		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing");
			// Must run before any other member is used, since every storage path is built from
			// this value.
			this.applicationPersistancePath = ControllerRepository.GetCoreControllerInstance ().ApplicationPersistancePath;
			CreateStorageDirectoryIfRequired ();
		}

		private void CreateStorageDirectoryIfRequired ()
		{
			String storageDirectoryPath = System.IO.Path.Combine (this.applicationPersistancePath, STORAGE_DIRECTORY_PATH);
			if (!FileUtils.ExistsDirectory (storageDirectoryPath)) {
				CoreLogger.LogDebug (this, "Creating Storage Directory [" + storageDirectoryPath + "]");
				FileUtils.CreateDirectory (storageDirectoryPath);
			}	
		}

		/// <summary>
		/// The delete and the recreate both happen under the lock, so no locked read or write runs
		/// between them.
		/// </summary>
		public void ResetStorage ()
		{
			lock (_padLock) {
				CoreLogger.LogDebug (this, "Deleting the entire Storage Data");
				String storageDirectoryPath = System.IO.Path.Combine (this.applicationPersistancePath, STORAGE_DIRECTORY_PATH);
				FileUtils.DeleteDirectory (storageDirectoryPath);
				CreateStorageDirectoryIfRequired ();
			}
		}

		/// <summary>
		/// Returns null when no file exists for the key; otherwise it returns the deserialized
		/// object, which the caller casts to the type it expects.
		/// </summary>
		public Object GetValue (String key)
		{
			lock (_padLock) {
				Object data = null;
				String storagePath = GetStoragePath (key);
				CoreLogger.LogDebug (this, "Loading data from storage [" + key + "]");
				if (FileUtils.ExistsFile (storagePath)) {
					CoreLogger.LogDebug (this, "File with name [" + key + "] found");
					CoreLogger.LogDebug (this, "Deserialize object [key=" + key + "] start");
					DateTime startTime = DateTime.Now;
					using (Stream stream = File.OpenRead (storagePath)) {
						BinaryFormatter binaryFormatter = new BinaryFormatter ();
						data = binaryFormatter.Deserialize (stream);
					}
					DateTime endTime = DateTime.Now;
					CoreLogger.LogDebug (this, "Deserialize object [key=" + key + ",type=" + data.GetType () + "] done in " + (long)((endTime - startTime).TotalMilliseconds) + "ms");
				}
				return data;
			}
		}

		/// <summary>
		/// Reads the file's modification time without taking the lock; null means nothing is stored
		/// under the key.
		/// </summary>
		public DateTime? getLastUpdate (String key)
		{
			String filePath = GetStoragePath (key);
			if (FileUtils.ExistsFile (filePath)) {
				return FileUtils.GetLastModificationDate (filePath);
			}
			return null;
		}

		public void SetValue (String key, System.Object data)
		{
			lock (_padLock) {
				CoreLogger.LogDebug (this, "Saving data [" + data + "] to storage [" + key + "]");
				// Recreating the folder here lets a write succeed even if the folder was removed
				// after Initialize.
				CreateStorageDirectoryIfRequired ();
				String storagePath = GetStoragePath (key);
				CoreLogger.LogDebug (this, "Serialize object [key=" + key + ", type=" + data.GetType () + "] start");
				DateTime startTime = DateTime.Now;
				// File.Create truncates any existing file, so a new value fully replaces the old
				// one.
				using (Stream stream = File.Create (storagePath)) {
					BinaryFormatter binaryFormatter = new BinaryFormatter ();
					binaryFormatter.Serialize (stream, data);
					stream.Flush ();
				}
				DateTime endTime = DateTime.Now;
				CoreLogger.LogDebug (this, "Serialize object [key=" + key + ", type=" + data.GetType () + "] done in " + (long)((endTime - startTime).TotalMilliseconds) + "ms");
			}
		}

		public void WriteRawData(String key, String text) {
			// Null or empty text writes nothing, leaving any existing file for the key untouched.
			if (!String.IsNullOrEmpty(text)) {
				Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
				WriteRawData(key, bytes);
			}
		}

		public void WriteRawData (String key, byte[] bytes)
		{
			lock (_padLock) {
				CoreLogger.LogDebug (this, "Saving data to storage [" + key + "]");
				CreateStorageDirectoryIfRequired ();
				String storagePath = GetStoragePath (key);
				CoreLogger.LogDebug (this, "Serialize object [key=" + key + "] start");
				DateTime startTime = DateTime.Now;
				// FileMode.Create overwrites an existing file, and BinaryWriter.Write(byte[])
				// writes the array alone with no length prefix.
				using (FileStream stream = new FileStream (storagePath, FileMode.Create)) {
					using (BinaryWriter binaryWriter = new BinaryWriter (stream)) {
						binaryWriter.Write (bytes);
						binaryWriter.Flush ();
						binaryWriter.Close ();
					}
				}
				DateTime endTime = DateTime.Now;
				CoreLogger.LogDebug (this, "Serialize object [key=" + key + ", done in " + (long)((endTime - startTime).TotalMilliseconds) + "ms");
			}
		}

		public void RemoveValue (String key)
		{
			lock (_padLock) {
				CoreLogger.LogDebug (this, "Deleting file [" + key + "] from storage");
				String storagePath = GetStoragePath (key);
				FileUtils.DeleteFile (storagePath);
			}
		}

		/// <summary>
		/// Joins base path, CTDataStorage and key; for a base of /data and key k the result is
		/// /data/CTDataStorage/k.
		/// </summary>
		public String GetStoragePath (String key)
		{
			return System.IO.Path.Combine (this.applicationPersistancePath, System.IO.Path.Combine (STORAGE_DIRECTORY_PATH, key));
		}

		public String GetFileName (string storagePath)
		{
			if (!String.IsNullOrEmpty (storagePath)) {
				// Removes the storage folder prefix and the separator after it:
				// /data/CTDataStorage/k becomes /k after Replace and k after Substring(1).
				return storagePath.Replace (System.IO.Path.Combine (this.applicationPersistancePath, STORAGE_DIRECTORY_PATH), string.Empty).Substring (1);
			}
			return storagePath;
		}

		public String ApplicationPersistancePath {
			get {
				return this.applicationPersistancePath;
			}
		}

		public bool FileExists (String fileUri)
		{
			if (string.IsNullOrEmpty (fileUri)) {
				return false;
			}
			return FileUtils.ExistsFile (fileUri);
		}

		/// <summary>
		/// Returns true only when the file existed and its deletion raised no exception; a failure
		/// is logged and reported as false.
		/// </summary>
		public bool DeleteFile (String fileUri)
		{
			if (string.IsNullOrEmpty (fileUri)) {
				return false;
			}
			CoreLogger.LogDebug (this, "Deleting file [" + fileUri + "] from storage");
			if (FileUtils.ExistsFile (fileUri)) {
				try {
					FileUtils.DeleteFile (fileUri);
					return true;
				} catch (Exception e) {
					CoreLogger.LogError (this, "Error in Deleting file with fileuri [" + fileUri + "]. Exception is [" + e.Message + "]");
					return false;
				}
			}
			return false;
		}

	}
}

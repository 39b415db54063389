/*
 * Loads bundled assets at startup into one dictionary keyed by name, and serves them by key
 * afterwards. A static, process-wide mode chooses the source for every instance: Unity resources,
 * a filesystem folder, or nothing. Initialize must run before GetResourceAsset. Changing Mode
 * afterwards does not reload what was already loaded.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using UnityEngine;

namespace TaldeVex.Core.Controller
{
	public class ResourcesController : BaseController
	{
		public static int MODE_NONE = 0;
		public static int MODE_UNITY = 1;
		public static int MODE_FOLDER = 2;

		/// <summary>
		/// Static, so a change to Mode affects every instance's next Initialize.
		/// </summary>
		private static int mode = MODE_UNITY;

		private Dictionary<String, Asset>	resourcesValues;

		/// <summary>
		/// Each listed path is loaded and merged in turn during Initialize.
		/// </summary>
		private readonly string[] RESOURCES_PATHS = new string[] {
			"Core"
		};

		public ResourcesController ()
		{
		}

		public override void Initialize()
		{
			CoreLogger.LogInfo (this, "Initializing (Note: should be invoked from main thread)");

			resourcesValues = new Dictionary<String, Asset>();

			foreach (String resourcesPath in RESOURCES_PATHS)
			{
				resourcesValues = DictionaryUtils.MergeDictionaries(resourcesValues, LoadAllResources(resourcesPath));
			}
		}		

		public static int Mode 
		{ 
			get {
				return mode; 
			} 
			set {
				mode = value;
			}
		}

		private Dictionary<String, Asset> LoadAllResources(String resourcesPath) {
			if(mode == MODE_UNITY) {
				return LoadAllResourcesUnity(resourcesPath);
			}
			else if(mode == MODE_FOLDER) {
				return LoadAllResourcesFolder(resourcesPath);
			}
			else if(mode == MODE_NONE) {
				return null;
			}
			else {
				// Any mode value other than the three constants aborts Initialize with this
				// exception.
				throw new ApplicationException("Illegal ResourcesController mode [mode=" + mode + "]");
			}
		}

		/// <summary>
		/// Every file is stored as TEXT, keyed by the filename exactly as FileUtils.GetFiles
		/// returns it. Returns null when the directory is missing or empty.
		/// </summary>
		private Dictionary<String, Asset> LoadAllResourcesFolder(String resourcesPath)
		{
			CoreLogger.LogInfo (this, "Loading resources from folder [" + resourcesPath + "]");
						
			Dictionary<String, Asset> assets = null;
			if(FileUtils.ExistsDirectory(resourcesPath))
			{
				String[] filenames = FileUtils.GetFiles(resourcesPath);
				if (filenames.Length > 0)
				{
					assets = new Dictionary<String, Asset>();
					for (int i=0; i<filenames.Length; i++)
					{
						byte[] bytes = FileUtils.ReadFile(filenames[i]);
						Asset asset = new Asset(filenames[i], AssetType.TEXT, bytes);
						// Dictionary.Add throws ArgumentException if the same filename is added
						// twice.
						assets.Add(filenames[i], asset);
					}
				}
			}
			return assets;
		}

		private Dictionary<String, Asset> LoadAllResourcesUnity(String resourcesPath)
		{
			CoreLogger.LogInfo (this, "Loading resources from Unity Package [" + resourcesPath + "]");	
			
			UnityEngine.Object[] rawObjects = UnityEngine.Resources.LoadAll (resourcesPath);
			Dictionary<String, Asset> assets = null;
			
			// Returns null instead of an empty dictionary when the path holds no objects.
			if (rawObjects.Length > 0)
			{
				assets = new Dictionary<String, Asset>();
				
				UnityEngine.Texture2D rawImage;
				UnityEngine.TextAsset rawText;
				
				Asset asset = null;
				String assetName = null;

				for (int i=0; i<rawObjects.Length; i++)
				{
					asset = null;
					assetName = null;
					UnityEngine.Object rawObject = rawObjects[i];
					if (rawObject is UnityEngine.TextAsset)
					{
						rawText = (UnityEngine.TextAsset)rawObject;
						assetName = rawText.name;
						asset = new Asset(assetName, AssetType.TEXT, rawText.bytes);
					}
					else if (rawObject is UnityEngine.Texture2D)
					{
						rawImage = (UnityEngine.Texture2D)rawObject;
						assetName = rawImage.name;
						// Textures are re-encoded to PNG bytes, so an image asset always holds PNG
						// data whatever its source format.
						asset = new Asset(assetName, AssetType.IMAGE, rawImage.EncodeToPNG());
					}
					
					// Objects that are neither TextAsset nor Texture2D, or that have an empty
					// name, are skipped. Assets are keyed by object name only, without folder or
					// extension.
					if (asset != null && !string.IsNullOrEmpty(assetName))
					{
						CoreLogger.LogInfo (this, "Loaded [" + asset + "]");
						assets.Add (assetName, asset);
					}
				}
			}
			
			return assets;
		}

		public Asset GetResourceAsset(string key)
		{
			Asset asset = null;
			if (resourcesValues.TryGetValue(key, out asset))
			{
				return asset;
			}
			else
			{
				String textError = "Asset with key [" + key + "] cannot be loaded. Please re-download application.";
				CoreLogger.LogError(this, textError);
				// A missing resource is reported through the core controller as well as logged,
				// and the caller receives null.
				ControllerRepository.GetCoreControllerInstance().SendError(textError,true);
				return null;
			}
		}

		/// <summary>
		/// Strips one leading slash and everything from the last dot onward. For example,
		/// "/images/prize.png" becomes "images/prize". The last dot is used even inside a folder
		/// name, so "a.b/c" becomes "a". Null or empty input is returned unchanged.
		/// </summary>
		public String ConvertUriStringToResourceName(String uriString) {	
			if(string.IsNullOrEmpty(uriString))
			{
				return uriString;
			}
			// remove leading slash
			if (uriString.StartsWith("/")) {
				uriString = uriString.Substring(1);
			}

			int dotPos = uriString.LastIndexOf(".");
			
			if (dotPos > -1)
			{
				uriString = uriString.Substring(0, dotPos);
			}
			
			return uriString;
		}
	}
}

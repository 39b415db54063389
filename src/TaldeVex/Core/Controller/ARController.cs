/*
 * Turns AR campaign triggers into Vuforia data-set files and names, and turns Vuforia recognition
 * events into trigger events. Initialize must run first because it fetches the trigger-services,
 * asset-cache and storage controllers that the other methods use. DownloadAssetForTrigger fetches
 * a trigger's xml and dat files and writes them to storage under their bare file names.
 * TryRegisterTrigger and TryUnregisterTrigger add and remove the xml name in a shared list and
 * raise a shared flag so a reader can notice the change. OnEvent wraps each Vuforia event and
 * forwards it to trigger services.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Native.AR;

namespace TaldeVex.Core.Controller
{
	public class ARController : BaseController
	{
		#region constants
		private const string XML_EXTENSION_TEXT = ".xml";
		private const string DAT_EXTENSION_TEXT = ".dat";
		#endregion
		/// <summary>
		/// Bare xml file names, such as "Target.xml", one per registered trigger; it stays null
		/// until the first Vuforia registration and may hold duplicates.
		/// </summary>
		private List<string> vuforiaDataSets;
		/// <summary>
		/// Set to true by every register and unregister that reaches the list; only the public
		/// setter ever clears it.
		/// </summary>
		private bool vuforiaDataSetUpdated;
		//Controllers
		private TriggerServicesController triggerServicesController;
		private AssetCacheController assetCacheController ;
		private StorageController storageController;
		public ARController ()
		{
		}

		/// <summary>
		/// Resolves the collaborator controllers from the repository; any other method called
		/// before this finds them null.
		/// </summary>
		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initialize...");
			triggerServicesController = ControllerRepository.GetTriggerServicesControllerInstance ();
			assetCacheController = ControllerRepository.GetAssetCacheControllerInstance ();
			storageController = ControllerRepository.GetStorageControllerInstance ();
			CoreLogger.LogInfo (this, "Initialized!");

		}

		public void InitAR()
		{
		}

		/// <summary>
		/// The result only reports that the trigger is a Vuforia AR trigger; it does not reflect
		/// whether either download produced data.
		/// </summary>
		public bool DownloadAssetForTrigger(CampaignTrigger trigger)
		{
			if (trigger == null) {
				CoreLogger.LogWarning (this, "trigger is null cannot register the trigger");
				return false;
			}
			CoreLogger.LogInfo (this, "Trying to register trigger ["+trigger+"]");
			//Lets make sure this is an AR trigger
			if (trigger.TriggerType != TriggerType.AR) {
				CoreLogger.LogWarning (this, "Trying to Register A non AR trigger");
				return false;
			}
			switch (trigger.ArType) {
			case ARType.VUPHORIA:	//VUFORIA look for xml and dat file . Download them
				{
					// Meta1 and Meta2 are handled the same way, and either one may name the xml or
					// the dat file. A name containing ".xml" is always stored as xml, even if it
					// also contains ".dat".
					Asset xmlAsset = DownloadAssetFromServer (trigger.Meta1);
					if (xmlAsset != null && xmlAsset.Data != null) {
						if (trigger.Meta1.ToLower ().Contains (XML_EXTENSION_TEXT)) {
							//this is XML
							storageController.WriteRawData(GetFileName(trigger.Meta1,XML_EXTENSION_TEXT),xmlAsset.Data);
						} else if (trigger.Meta1.ToLower ().Contains (DAT_EXTENSION_TEXT)) {
							//This is dat
							storageController.WriteRawData(GetFileName(trigger.Meta1,DAT_EXTENSION_TEXT),xmlAsset.Data);
						}
					}
					xmlAsset = null;
					// The same variable is reused for the second file; reassigning it keeps
					// Meta1's data from being written under Meta2's name.
					xmlAsset = DownloadAssetFromServer (trigger.Meta2);
					if (xmlAsset != null && xmlAsset.Data != null) {
						if (trigger.Meta2.ToLower ().Contains (XML_EXTENSION_TEXT)) {
							//this is XML
							storageController.WriteRawData(GetFileName(trigger.Meta2,XML_EXTENSION_TEXT),xmlAsset.Data);
						} else if (trigger.Meta2.ToLower ().Contains (DAT_EXTENSION_TEXT)) {
							//This is dat
							storageController.WriteRawData(GetFileName(trigger.Meta2,DAT_EXTENSION_TEXT),xmlAsset.Data);
						}
					}
					return true;
				}
			default:
				CoreLogger.LogWarning (this, "Trigger ["+trigger.ArType+"] type not supported.");
				return false;
			}
		}


		/// <summary>
		/// Reduces a URL to the file name that ends at the last occurrence of searchString; storage
		/// keys and data-set names both come from this, so registration and removal must derive the
		/// same name.
		/// </summary>
		private string GetFileName(string url,string searchString)
		{
			CoreLogger.LogInfo (this, "GetFileName");
			if (String.IsNullOrEmpty (url))
				return url;
			string name = url.Replace ("http://", string.Empty);
			name = name.Replace ("https://", string.Empty);
			// The lowercased copy makes the extension search case-insensitive, and the substring
			// is cut from the original because ToLower keeps these characters' positions.
			int index = name.ToLower ().LastIndexOf (searchString);
			// A match at position 0 or no match returns the whole scheme-less string.
			if (index > 0) {
				int slashIndex = name.LastIndexOf ("/", index);
				if (slashIndex > -1) 
				{
					// For "host/sets/Target.xml?v=1" with ".xml", index is 16 and slashIndex is 9,
					// so Substring(10, 10) gives "Target.xml" and drops the query.
					return name.Substring(slashIndex+1,index-slashIndex+searchString.Length-1);
				}
			}
			return name;

		}

		/// <summary>
		/// Both extensions load as BINARY through the cache, which is checked before any download;
		/// names with neither extension return null.
		/// </summary>
		private Asset DownloadAssetFromServer(string meta)
		{

			CoreLogger.LogInfo (this, "DownloadAssetFromServer");
			if (String.IsNullOrEmpty (meta)) {
				CoreLogger.LogWarning (this, "File name is null or empty cannot download asset.");
				return null;
			}
			if (meta.ToLower ().Contains (XML_EXTENSION_TEXT)) {
				//this is an XML file download it
				return assetCacheController.LoadFromResourceOrCacheOrDownload (meta, AssetType.BINARY);
			} else if (meta.ToLower ().Contains (DAT_EXTENSION_TEXT)) {
				return assetCacheController.LoadFromResourceOrCacheOrDownload (meta, AssetType.BINARY);
			} else {
				CoreLogger.LogWarning (this, "File format not supported.");
				return null;
			}

		}

		/// <summary>
		/// Removes the trigger from the list
		/// </summary>
		/// <returns><c>true</c> if this instance try unregister trigger the specified trigger; otherwise, <c>false</c>.</returns>
		/// <param name="trigger">Trigger.</param>
		public bool TryUnregisterTrigger(CampaignTrigger trigger)
		{
			CoreLogger.LogInfo (this, "TryUnregisterTrigger");
			if (trigger == null) {
				CoreLogger.LogInfo (this, "trigger is null cannot unregister the trigger");
				return false;
			}
			// Both metas are required here, unlike DownloadAssetForTrigger.
			if (string.IsNullOrEmpty (trigger.Meta1) || string.IsNullOrEmpty (trigger.Meta2)) {
				return false;
			}
			CoreLogger.LogInfo (this, "Trying to unregister trigger ["+trigger+"]");
			if (trigger.TriggerType != TriggerType.AR) {
				CoreLogger.LogWarning (this, "Trying to Unregister a non AR trigger. Retruning");
				return false;
			}
			switch (trigger.ArType) {
			case ARType.VUPHORIA:
				{
					if (vuforiaDataSets == null) {
						return false;
					}
					string urlString;
					// This extension check is case-sensitive, whereas registration lowercases the
					// name first.
					if (trigger.Meta1.Contains (XML_EXTENSION_TEXT)) {
						urlString = trigger.Meta1;
					} else if (trigger.Meta2.Contains (XML_EXTENSION_TEXT)) {
						urlString = trigger.Meta2;
					} else {
						return false;
					}
					string key = GetFileName (urlString, XML_EXTENSION_TEXT);
					// Returns false if the name was never registered; with duplicates, only the
					// first copy is removed.
					bool removed = vuforiaDataSets.Remove (key);
					//Also remove the raw file from storage
					storageController.RemoveValue (key);
					// The dat key is derived from the xml name, so removal depends on the pair
					// sharing a base name, such as "Target.xml" and "Target.dat".
					key = key.Replace (XML_EXTENSION_TEXT, DAT_EXTENSION_TEXT);
					storageController.RemoveValue (key);
					// Set even when nothing was removed, so readers rebuild from the list either
					// way.
					vuforiaDataSetUpdated = true;
					return removed;
				}
			default:
				CoreLogger.LogWarning (this, "Trigger type not supported.");
				return false;
			}


		}

		/// <summary>
		/// Returns false. if failed . Can look for reaons in log messages
		/// </summary>
		/// <returns><c>true</c>, if register available was tryed, <c>false</c> otherwise.</returns>
		/// <param name="trigger">Trigger.</param>
		public bool TryRegisterTrigger(CampaignTrigger trigger)
		{
			CoreLogger.LogInfo (this, "TryRegisterTrigger");
			if (trigger == null) {
				CoreLogger.LogInfo (this, "trigger is null cannot register the trigger");
				return false;
			}
			CoreLogger.LogInfo (this, "Trying to register trigger ["+trigger+"]");
			//Lets make sure this is an AR trigger
			if (trigger.TriggerType != TriggerType.AR) {
				CoreLogger.LogWarning (this, "Trying to register a non AR trigger. Retruning");
				return false;
			}
			//Meta1 and Meta2 should have xml and dat file names
			if (string.IsNullOrEmpty (trigger.Meta1) || string.IsNullOrEmpty (trigger.Meta2)) {
				CoreLogger.LogWarning (this, "Meta1 or Meta2 cannot be null for vuforia type triggers. Will not register trigger = \n" + trigger);
				return false;
			}
			switch (trigger.ArType) {
			case ARType.VUPHORIA:
				{
					if (vuforiaDataSets == null) {
						vuforiaDataSets = new List<string> ();
					}
					//Add Whichever is xml extension
					if (trigger.Meta1.ToLower ().Contains (XML_EXTENSION_TEXT)) {
						vuforiaDataSets.Add (GetFileName (trigger.Meta1, XML_EXTENSION_TEXT));
						vuforiaDataSetUpdated = true;
						return true;
					} else if (trigger.Meta2.ToLower ().Contains (XML_EXTENSION_TEXT)) {
						vuforiaDataSets.Add (GetFileName (trigger.Meta2, XML_EXTENSION_TEXT));
						vuforiaDataSetUpdated = true;
						return true;
					}
					return false;
				}
			default:
				CoreLogger.LogWarning (this, "Trigger type not supported.");
				return false;
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, and it is null before any registration.
		/// </summary>
		public List<string> VuforiaDataSets {
			get {
				return vuforiaDataSets;
			}
		}

		/// <summary>
		/// The setter lets the consumer clear the flag after reloading data sets.
		/// </summary>
		public bool VuforiaDataSetUpdated {
			get {
				return vuforiaDataSetUpdated;
			}
			set {
				vuforiaDataSetUpdated = value;
			}
		}

		#region Event Handling
		/// <summary>
		/// Called when an ar event is received
		/// </summary>
		/// <param name="actualEvent">Actual event.</param>
		public void OnEvent (IEvent actualEvent)
		{
			CoreLogger.LogInfo (this, "OnEvent");
			// Null and non-Vuforia events are ignored.
			if (actualEvent == null) {
			} else if (actualEvent is VuforiaEvent) {
				VuforiaEvent vuforiaEvent = (VuforiaEvent)actualEvent;
				TriggerEvent triggerEvent = new TriggerEvent ();
				triggerEvent.TriggerTimeStamp = vuforiaEvent.Timestamp;
				triggerEvent.ActualEvent = actualEvent;
				triggerEvent.TriggerType = TriggerType.AR;
				// The Vuforia event's unique identifier becomes the cue id, and the original event
				// travels along as ActualEvent.
				triggerEvent.TriggerCueId = vuforiaEvent.UniqueIdentifier;
				//Forward AR triggers to be tracked
				triggerServicesController.EventTriggered (triggerEvent);
			}
		}
		#endregion
	}
}

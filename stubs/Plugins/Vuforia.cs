// Stand-in for the Vuforia (QCAR) AR SDK types the app calls, written for this project from its
// callers (src/TaldeVex/Core/Native/AR/*.cs, src/ARManagerTest.cs); not the SDK's code. There is no
// camera: the host makes targets appear with ArStandIn.Show/Hide/CloudResult, directly or through
// UnitySendMessage to an object bearing QCARBehaviour (ShowTarget, HideTarget, CloudResult) or
// CloudRecoBehaviour (CloudResult). Data sets are the dataset .xml files the app stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

public interface ITrackerEventHandler
{
	void OnInitialized();
	void OnTrackablesUpdated();
}

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public interface ICloudRecoEventHandler
{
	void OnInitialized();
	void OnInitError(TargetFinder.InitState initError);
	void OnUpdateError(TargetFinder.UpdateState updateError);
	void OnStateChanged(bool scanning);
	void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
}

/// <summary>The host's entry: what the camera would see.</summary>
public static class ArStandIn
{
	/// <summary>The named target comes into view (again): any tracked target is lost first, then this one is TRACKED.
	/// False when no trackable of an active data set (or placed without one) has that name.</summary>
	public static bool Show(string trackableName)
	{
		TrackableBehaviour target = StateManager.Live().FirstOrDefault(t => t.TrackableName == trackableName);
		if (target == null) { Debug.LogWarning("ArStandIn: no active trackable named " + trackableName); return false; }
		foreach (TrackableBehaviour t in StateManager.Live())
			if (t.CurrentStatus == TrackableBehaviour.Status.TRACKED || t.CurrentStatus == TrackableBehaviour.Status.DETECTED)
				t.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		target.SetStatus(TrackableBehaviour.Status.TRACKED);
		return true;
	}

	/// <summary>The named target leaves the view.</summary>
	public static bool Hide(string trackableName)
	{
		TrackableBehaviour target = StateManager.Live().FirstOrDefault(t => t.TrackableName == trackableName);
		if (target == null) return false;
		target.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		return true;
	}

	/// <summary>The cloud service recognised a target: every handler of every enabled CloudRecoBehaviour gets
	/// OnNewSearchResult. Returns how many handlers were called.</summary>
	public static int CloudResult(string uniqueTargetId)
	{
		TargetFinder.TargetSearchResult result = new TargetFinder.TargetSearchResult { UniqueTargetId = uniqueTargetId, TargetName = uniqueTargetId, MetaData = "" };
		int count = 0;
		foreach (GameObject go in UnityHost.AllObjects())
			foreach (CloudRecoBehaviour c in go.GetComponents<CloudRecoBehaviour>())
				if (c.enabled && go.activeInHierarchy)
					foreach (ICloudRecoEventHandler h in c.handlers.ToArray()) { h.OnNewSearchResult(result); count++; }
		if (count == 0) Debug.LogWarning("ArStandIn: no cloud handler for " + uniqueTargetId);
		return count;
	}
}

public class QCARBehaviour : MonoBehaviour
{
	readonly List<ITrackerEventHandler> handlers = new List<ITrackerEventHandler>();

	void Awake() { TrackerManager.Instance.InitTracker(Tracker.Type.IMAGE_TRACKER); }

	/// <summary>The SDK is initialised at once, so the handler hears OnInitialized as it registers.</summary>
	public void RegisterTrackerEventHandler(ITrackerEventHandler handler)
	{
		handlers.Add(handler);
		handler.OnInitialized();
	}

	// UnitySendMessage entries for the host.
	public void ShowTarget(string trackableName) { ArStandIn.Show(trackableName); }
	public void HideTarget(string trackableName) { ArStandIn.Hide(trackableName); }
	public void CloudResult(string uniqueTargetId) { ArStandIn.CloudResult(uniqueTargetId); }
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED }

	internal string trackableName = "";
	internal DataSet dataSet;
	Status status = Status.NOT_FOUND;
	readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public string TrackableName { get { return trackableName; } }
	public Status CurrentStatus { get { return status; } }

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { if (!handlers.Contains(handler)) handlers.Add(handler); }

	internal void SetStatus(Status newStatus)
	{
		Status previous = status;
		if (previous == newStatus) return;
		status = newStatus;
		foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, newStatus);
	}

	void Awake() { lock (StateManager.all) StateManager.all.Add(this); }
	void OnDestroy() { lock (StateManager.all) StateManager.all.Remove(this); }
}

public class StateManager
{
	internal static readonly List<TrackableBehaviour> all = new List<TrackableBehaviour>();

	public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { lock (all) return all.ToArray(); }

	/// <summary>Trackables the camera can see: placed without a data set, or of an active one.</summary>
	internal static IEnumerable<TrackableBehaviour> Live()
	{
		lock (all) return all.Where(t => t && t.gameObject.activeInHierarchy && (t.dataSet == null || t.dataSet.active)).ToArray();
	}
}

public class TrackerManager
{
	static readonly TrackerManager instance = new TrackerManager();
	readonly StateManager stateManager = new StateManager();
	readonly Dictionary<Tracker.Type, Tracker> trackers = new Dictionary<Tracker.Type, Tracker>();

	public static TrackerManager Instance { get { return instance; } }
	public StateManager GetStateManager() { return stateManager; }

	public Tracker GetTracker(Tracker.Type type)
	{
		lock (trackers) { Tracker t; return trackers.TryGetValue(type, out t) ? t : null; }
	}

	public Tracker InitTracker(Tracker.Type type)
	{
		lock (trackers)
		{
			Tracker t;
			if (!trackers.TryGetValue(type, out t)) trackers[type] = t = type == Tracker.Type.IMAGE_TRACKER ? new ImageTracker() : new Tracker();
			return t;
		}
	}
}

public class Tracker
{
	public enum Type { IMAGE_TRACKER, MARKER_TRACKER, TEXT_TRACKER }
}

public class ImageTracker : Tracker
{
	readonly List<DataSet> dataSets = new List<DataSet>();

	public DataSet CreateDataSet() { DataSet d = new DataSet(); dataSets.Add(d); return d; }
	public IEnumerable<DataSet> GetDataSets() { return dataSets.ToArray(); }
	public bool ActivateDataSet(DataSet dataSet) { return dataSet != null && dataSets.Contains(dataSet) && (dataSet.active = true); }

	public bool DeactivateDataSet(DataSet dataSet)
	{
		if (dataSet == null || !dataSet.active) return false;
		dataSet.active = false;
		foreach (TrackableBehaviour t in dataSet.trackables) if (t) t.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		return true;
	}

	public bool DestroyDataSet(DataSet dataSet, bool destroyGameObjects)
	{
		if (dataSet == null || dataSet.active || !dataSets.Remove(dataSet)) return false;
		foreach (TrackableBehaviour t in dataSet.trackables)
		{
			lock (StateManager.all) StateManager.all.Remove(t);
			if (t && destroyGameObjects) UnityEngine.Object.Destroy(t.gameObject);
		}
		dataSet.trackables.Clear();
		return true;
	}
}

public class DataSet
{
	public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }

	internal bool active;
	internal readonly List<TrackableBehaviour> trackables = new List<TrackableBehaviour>();
	string path;

	public string Path { get { return path; } }

	static string Resolve(string path, StorageType type)
	{
		return type == StorageType.STORAGE_ABSOLUTE ? path : System.IO.Path.Combine(Application.persistentDataPath, path);
	}

	public static bool Exists(string path, StorageType type) { return !string.IsNullOrEmpty(path) && File.Exists(Resolve(path, type)); }

	/// <summary>Reads the dataset xml: every element named *Target with a name attribute becomes a trackable
	/// on a new GameObject of that name. False when the file is missing or is not xml.</summary>
	public bool Load(string path, StorageType type)
	{
		string file = Resolve(path, type);
		List<string> names = new List<string>();
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			foreach (XmlElement e in doc.GetElementsByTagName("*"))
				if (e.LocalName.EndsWith("Target", StringComparison.OrdinalIgnoreCase) && e.GetAttribute("name") != "")
					names.Add(e.GetAttribute("name"));
		}
		catch (Exception e) { Debug.LogWarning("DataSet.Load " + file + ": " + e.Message); return false; }
		this.path = path;
		foreach (string name in names)
		{
			TrackableBehaviour t = new GameObject(name).AddComponent<TrackableBehaviour>();
			t.trackableName = name;
			t.dataSet = this;
			trackables.Add(t);
		}
		return true;
	}
}

public class CloudRecoBehaviour : MonoBehaviour
{
	internal readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();

	/// <summary>The finder is initialised at once, so the handler hears OnInitialized as it registers.</summary>
	public void RegisterEventHandler(ICloudRecoEventHandler handler)
	{
		handlers.Add(handler);
		handler.OnInitialized();
	}

	// UnitySendMessage entry for the host.
	public void CloudResult(string uniqueTargetId) { ArStandIn.CloudResult(uniqueTargetId); }
}

public class TargetFinder
{
	public enum InitState { INIT_DEFAULT, INIT_RUNNING, INIT_SUCCESS, INIT_ERROR }
	public enum UpdateState { UPDATE_NO_MATCH, UPDATE_NO_REQUEST, UPDATE_RESULTS_AVAILABLE, UPDATE_ERROR }

	public struct TargetSearchResult
	{
		public string TargetName;
		public string UniqueTargetId;
		public string MetaData;
	}
}

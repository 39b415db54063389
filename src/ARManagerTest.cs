/*
 * A Unity component whose X method loads an image-target data set from the persistent data folder
 * into the image tracker and activates it; Start and Update do nothing.
 */
using UnityEngine;
using System;

public class ARManagerTest : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	
	public void X(){

		if (TrackerManager.Instance.GetTracker (Tracker.Type.IMAGE_TRACKER) == null) {
			Debug.Log ("Tracker not init");
			return;
		}
		
		string dataFile = Application.persistentDataPath+"/testdb1.xml";
		
		Debug.LogError ("Data set path "+dataFile);

		// Each failure exit logs and returns, which leaves the tracker's active data sets
		// unchanged.
		if (!DataSet.Exists (dataFile, DataSet.StorageType.STORAGE_ABSOLUTE)) {
			Debug.LogError("Data set " + dataFile + " does not exist.");
			return;
		}

		ImageTracker imageTracker = (ImageTracker)TrackerManager.Instance
			.GetTracker(Tracker.Type.IMAGE_TRACKER);
		
		DataSet dataSet = imageTracker .CreateDataSet();
		
		if (!dataSet.Load(dataFile, DataSet.StorageType.STORAGE_ABSOLUTE))
		{
			Debug.LogError("Failed to load data set " + dataFile + ".");	
			return;
		}
		
		
		imageTracker.ActivateDataSet(dataSet);
		
		
	}
	// Update is called once per frame
	void Update () {
	}
	
}

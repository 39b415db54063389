/*
 * Loads the image-tracking datasets that the AR controller asks for and reports visible trackables
 * to it as VuforiaEvents. Enabling the component calls Activate. Activate runs Init, which fetches
 * the storage and AR controllers once. Then, once per enable, it clears the AR controller's
 * dataset-updated flag, syncs the image tracker's datasets with the required list and registers
 * this listener on every trackable. Start also registers with QCARBehaviour, whose OnInitialized
 * callback runs Init as well.
 */
using UnityEngine;

using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Native.AR
{
	/// <summary>
	/// A custom handler that implements the ITrackerEventHandler interface.
    /// For loading the data sets.
	/// </summary>
	public class VuforiaEventListener : MonoBehaviour, ITrackerEventHandler, ITrackableEventHandler
	{
        #region PRIVATE_MEMBERS

        private QCARBehaviour mQCAR; 
		
		private bool isInitialized = false;
		private StorageController storageController = null;
		private ARController aRController = null;

        /// <summary>
        /// Guards Activate so its work runs once per enable; OnDisable clears it so the next
        /// OnEnable runs it again.
        /// </summary>
        private bool _activatedThisEnable;

        #endregion // PRIVATE_MEMBERS


        #region MONOBEHAVIOUR_METHODS

        void Start()
		{
			CoreLogger.LogInfo(this,"VuforiaEventListener Start");
				
			mQCAR = GetComponent<QCARBehaviour>();
			if (mQCAR)
			{
				mQCAR.RegisterTrackerEventHandler(this);
			}
		}
		
		void Update(){
		}

		void OnEnable()
		{
			Activate();
		}

		void OnDisable()
		{
			_activatedThisEnable = false;
		}

        #endregion //MONOBEHAVIOUR_METHODS


        #region PUBLIC_METHODS

		public void OnInitialized()
		{
			CoreLogger.LogInfo(this,"VuforiaEventListener OnInitialized");
			Init();
		}

        #endregion // PUBLIC_METHODS


        #region PRIVATE_METHODS

        private void Init()
        {
            CoreLogger.LogInfo(this, "Init");
			// Init is reached from both Activate and OnInitialized; this flag stops the controller
			// lookups from repeating.
			if (isInitialized)
			{
				return;
			}

			this.storageController = ControllerRepository.GetStorageControllerInstance();
			this.aRController = ControllerRepository.GetARControllerInstance();
			
			isInitialized = true;
		}
		
		private void Activate (){
			CoreLogger.LogInfo (this, "Activate"); 
			Init();
			if (_activatedThisEnable)
			{
				return;
			}
			_activatedThisEnable = true;
			CoreLogger.LogInfo(this, "Continue activation...");
			
			// The flag is reset on every activation, before loadDataSets reads the AR controller's
			// dataset list.
			aRController.VuforiaDataSetUpdated = false;

			loadDataSets();
			
			// Add event handler to all trackables
			StateManager sm = TrackerManager.Instance.GetStateManager();
			// Without a state manager or trackable list, no handler is registered and this
			// listener gets no state-change callbacks.
			if (sm != null && sm.GetTrackableBehaviours() != null)
			{
				foreach (TrackableBehaviour tb in sm.GetTrackableBehaviours())
				{
					tb.RegisterTrackableEventHandler(this);
				}
			}
			
		}

		//is called when the state of a trackable changes
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			CoreLogger.LogInfo (this, "OnTrackableStateChanged : "+previousStatus+" : "+newStatus );
			if ( newStatus == TrackableBehaviour.Status.DETECTED ||
			     newStatus == TrackableBehaviour.Status.TRACKED)
			{			
				//event is sent from trackables, that are in visible state (detected or tracked) currently.				
				StateManager sm = TrackerManager.Instance.GetStateManager();
				
				// One state change sends events for every trackable that is visible now, so a
				// trackable that stays tracked is reported again whenever another one changes;
				// with A tracked and B newly detected, both A and B produce events.
				foreach (TrackableBehaviour tb in sm.GetTrackableBehaviours()){
					if (tb.CurrentStatus == TrackableBehaviour.Status.DETECTED || tb.CurrentStatus == TrackableBehaviour.Status.TRACKED)
					{
						VuforiaEvent theEvent = new VuforiaEvent();
						theEvent.UniqueIdentifier = tb.TrackableName;
						theEvent.Timestamp = System.DateTime.Now;
						aRController.OnEvent(theEvent);
					}
				}
			}
			
		}
		
		public void OnTrackablesUpdated()
		{
		}

		private void loadDataSets ()
		{
			Debug.Log ("Inside loadDataSets");
			
			CoreLogger.LogInfo (this,"Vuforia: loadDataSets");
			
			// If no image tracker exists yet, it is created here, before the cast below reads it.
			if (TrackerManager.Instance.GetTracker(Tracker.Type.IMAGE_TRACKER) == null){
				CoreLogger.LogWarning (this, "Tracker not init");
				TrackerManager.Instance.InitTracker (Tracker.Type.IMAGE_TRACKER);
			}
			/* Get the names of all required datasets from the AR controller */
			var datasetsRequired = new System.Collections.Generic.List<string>(aRController.VuforiaDataSets);

			/* Deactivate and destroy the previously added data-sets that are no longer required */
			ImageTracker imageTracker = (ImageTracker)TrackerManager.Instance.GetTracker (Tracker.Type.IMAGE_TRACKER);
			CoreLogger.LogWarning(this, "imageTracker: [" + imageTracker + "]");
			var dataSets = imageTracker.GetDataSets ();
			System.Collections.Generic.List<DataSet> toDeActivateList = null;
			if (dataSets != null) {
				// Loaded datasets are matched by file name. Names that are still required are
				// removed from the copy so they are not loaded twice, and the rest are queued for
				// removal. With {a, b} required and a, c loaded, only b is left to load and c is
				// queued.
				foreach (DataSet dataset in dataSets) {
						string dataSetName = storageController.GetFileName (dataset.Path);
					//Check If if new dataset list actually contains this dataset, if not we can simply remove it.
					if (datasetsRequired.Contains (dataSetName)) {
						datasetsRequired.Remove (dataSetName);
					} else {
						// Deactive and destroy all other datasets
						if (toDeActivateList == null) {
							toDeActivateList = new System.Collections.Generic.List<DataSet> ();
						}
						toDeActivateList.Add (dataset);
					}
				}
			}
			 
			// Outside foreach so fetching data over the iteration causes no error. 
			if (toDeActivateList != null) {
				foreach (DataSet dataset in toDeActivateList) {
					// Each queued dataset is deactivated first and then destroyed.
					imageTracker.DeactivateDataSet (dataset);
					imageTracker.DestroyDataSet (dataset, true);
				}
			}
			// The names left here are the ones not yet loaded; an empty list loads nothing.
			if (datasetsRequired != null && datasetsRequired.Count > 0)
			{
				CoreLogger.LogInfo(this, "Vuforia: dataSets available");

				string dataSetPath;
				foreach (string ds in datasetsRequired){
					CoreLogger.LogInfo (this,"Vuforia: dataSet= "+ds);
					if (!string.IsNullOrEmpty(ds)){
						dataSetPath = storageController.GetStoragePath (ds);
						CoreLogger.LogInfo (this,"Vuforia: dataSetPath= "+dataSetPath);
						
						// A missing file is skipped with no log entry; a failed load is logged and
						// that dataset is never activated.
						if (DataSet.Exists(dataSetPath, DataSet.StorageType.STORAGE_ABSOLUTE)){
							CoreLogger.LogInfo (this, "Data set " + dataSetPath + " exists.");
							DataSet dataSet = imageTracker.CreateDataSet();
							if (!dataSet.Load(dataSetPath, DataSet.StorageType.STORAGE_ABSOLUTE)){
								CoreLogger.LogWarning (this, "Failed to load data set " + dataSetPath + ".");
							}else{
								imageTracker.ActivateDataSet(dataSet);
							}
						}
					}
				}
			}
		}
        #endregion // PRIVATE_METHODS
    }
}

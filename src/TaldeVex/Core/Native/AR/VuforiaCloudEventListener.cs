/*
 * Receives Vuforia cloud recognition callbacks and turns each new search result into a
 * VuforiaEvent for the AR controller. Start looks for a CloudRecoBehaviour on the same GameObject
 * and registers this component as its handler; if none is attached, no callbacks arrive. The other
 * callbacks only write to the log.
 */
using System;
using UnityEngine;

using TaldeVex.Core.Controller;

namespace TaldeVex.Core.Native.AR
{
  public class VuforiaCloudEventListener : MonoBehaviour, ICloudRecoEventHandler
    {
        // Use this for initialization
        void Start()
        {
            Debug.Log("VuforiaCloudEventListener:Start");
            CloudRecoBehaviour cloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();

            if (cloudRecoBehaviour)
            {
                cloudRecoBehaviour.RegisterEventHandler(this);
            }
        }

        #region ICloudRecoEventHandler Members

        public void OnInitialized()
        {
            Debug.Log("VuforiaCloudEventListener:OnInitialized");
        }
        
        public void OnInitError(TargetFinder.InitState initError)
        {
            Debug.Log("VuforiaCloudEventListener:OnInitError" + initError);
        }
        
        public void OnUpdateError(TargetFinder.UpdateState updateError)
        {
            Debug.Log("VuforiaCloudEventListener:OnUpdateError" + updateError);
        }
        
        public void OnStateChanged(bool scanning)
        {
            Debug.Log("VuforiaCloudEventListener:OnStateChanged" + scanning);
        }

        public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
        {
            Debug.Log("VuforiaCloudEventListener:OnNewSearchResult");

            // Send a message to the AR controller that a cloud image target was received.
            VuforiaEvent theEvent = new VuforiaEvent();
            // The cloud target's unique id becomes the event identifier, the same field the local
            // listener fills with trackable names.
            theEvent.UniqueIdentifier = targetSearchResult.UniqueTargetId;
            theEvent.Timestamp = DateTime.Now;
            // The AR controller is looked up from the repository on each result instead of being
            // kept in a field.
            ControllerRepository.GetARControllerInstance().OnEvent(theEvent);
        }
        #endregion // ICloudRecoEventHandler Members
    }
}

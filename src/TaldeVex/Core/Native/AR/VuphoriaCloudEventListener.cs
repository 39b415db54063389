using System;
using UnityEngine;

using TaldeVex.Core.Controller;

namespace TaldeVex.Core.Native.AR
{
  public class VuphoriaCloudEventListener : MonoBehaviour, ICloudRecoEventHandler
    {
        // Use this for initialization
        void Start()
        {
            Debug.Log("VuphoriaCloudEventListener:Start");
            // This must sit on the same GameObject as CloudRecoBehaviour.
            CloudRecoBehaviour cloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();

            // If that behaviour is missing, no handler is registered and no cloud callbacks ever
            // arrive, with nothing logged.
            if (cloudRecoBehaviour)
            {
                cloudRecoBehaviour.RegisterEventHandler(this);
            }
        }

        #region ICloudRecoEventHandler Members

        public void OnInitialized()
        {
            Debug.Log("VuphoriaCloudEventListener:OnInitialized");
        }
        
        public void OnInitError(TargetFinder.InitState initError)
        {
            Debug.Log("VuphoriaCloudEventListener:OnInitError" + initError);
        }
        
        public void OnUpdateError(TargetFinder.UpdateState updateError)
        {
            Debug.Log("VuphoriaCloudEventListener:OnUpdateError" + updateError);
        }
        
        public void OnStateChanged(bool scanning)
        {
            Debug.Log("VuphoriaCloudEventListener:OnStateChanged" + scanning);
        }

        public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
        {
            Debug.Log("VuphoriaCloudEventListener:OnNewSearchResult");

            // Send a message to the AR controller that a cloud image target was received.
            VuphoriaEvent theEvent = new VuphoriaEvent();
            // Cloud results are keyed by UniqueTargetId, while local targets use the trackable
            // name, so both reach the AR controller as the same event type.
            theEvent.UniqueIdentifier = targetSearchResult.UniqueTargetId;
            // The timestamp is local time.
            theEvent.Timestamp = DateTime.Now;
            ControllerRepository.GetARControllerInstance().OnEvent(theEvent);
        }
        #endregion // ICloudRecoEventHandler Members
    }
}

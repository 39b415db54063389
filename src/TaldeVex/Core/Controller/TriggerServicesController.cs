/*
 * Matches incoming trigger events against registered campaign triggers. Each event goes to
 * analytics and then to CampaignsController.UnlockContents on a new thread, so EventTriggered
 * returns without waiting for the unlock. Initialize fetches both controllers and must run before
 * EventTriggered.
 */
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using System.Threading;

namespace TaldeVex.Core.Controller
{
	public class TriggerServicesController : BaseController
	{
		CampaignsController campaignsController;
		AnalyticsController analyticsController;
		ConcurrentDictionary<CampaignTrigger, CampaignTrigger> registeredTriggers = new ConcurrentDictionary<CampaignTrigger, CampaignTrigger> ();

		public TriggerServicesController ()
			: base ()
		{
		}

		#region Public Methods
		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing Trigger Services Controller");
			this.campaignsController = ControllerRepository.GetCampaignsControllerInstance ();
			this.analyticsController = ControllerRepository.GetAnalyticsControllerInstance ();
		}

		/// <summary>
		/// Stores the trigger as both key and value, so the later lookup gets back the stored
		/// instance with its campaign data.
		/// </summary>
		public bool RegisterTrigger (CampaignTrigger trigger)
		{
			if (trigger == null) {
				return false;
			}
			return this.registeredTriggers.AddOrReplace (trigger, trigger);
		}

		public bool UnregisterTrigger (CampaignTrigger trigger)
		{
			if (trigger == null) {
				return false;
			}
			return this.registeredTriggers.Remove (trigger);
		}

		public void EventTriggered (TriggerEvent triggerEvent)
		{
			if (triggerEvent != null) {
				CoreLogger.LogInfo (this, "New Event [" + triggerEvent + "] received");
				// The probe carries only the cue id and type, so finding a registered trigger
				// depends on CampaignTrigger equality matching on those two fields.
				CampaignTrigger trigger = new CampaignTrigger ();
				trigger.TriggerCueId = triggerEvent.TriggerCueId;
				trigger.TriggerType = triggerEvent.TriggerType;
				CampaignTrigger savedTrigger = null;
				if (this.registeredTriggers.TryGetValue (trigger, out savedTrigger)) {
					this.analyticsController.SendTriggerEvent (triggerEvent.TriggerCueId, triggerEvent.TriggerType, savedTrigger.CampaignId);

					//Migration case
					if (triggerEvent.ActualEvent != null && triggerEvent.ActualEvent is MigrationEvent) {
						// Migration events are attached to a copy built on the probe, leaving the
						// registered trigger's ActualEvent as it was.
						trigger.ActualEvent = triggerEvent.ActualEvent;
						trigger.CampaignId = savedTrigger.CampaignId;
						trigger.ArType = savedTrigger.ArType;
						trigger.TriggerId = savedTrigger.TriggerId;
						new Thread (delegate() {
							this.campaignsController.UnlockContents (savedTrigger.CampaignId, trigger, triggerEvent.TriggerTimeStamp);
						}).Start ();

					} else {
						// Here the registered instance itself is changed, so its ActualEvent holds
						// the latest event until the next one replaces it.
						savedTrigger.ActualEvent = triggerEvent.ActualEvent;

						new Thread (delegate() {
							this.campaignsController.UnlockContents (savedTrigger.CampaignId, savedTrigger, triggerEvent.TriggerTimeStamp);
						}).Start ();
					}
				} else {
					// Unmatched cues are still reported and passed to UnlockContents, with no
					// campaign id.
					this.analyticsController.SendTriggerEvent (triggerEvent.TriggerCueId, triggerEvent.TriggerType, null);
					new Thread (delegate() {
						this.campaignsController.UnlockContents (null, savedTrigger, triggerEvent.TriggerTimeStamp);
					}).Start ();
				}

			}
		}

		#endregion
	}
}

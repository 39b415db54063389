/*
 * Bridges Intrasonics audio cues to TriggerServicesController: incoming Intrasonics ID events and
 * synthetic test triggers are both turned into TriggerEvent objects and passed to EventTriggered.
 * It also switches the audio session between play-and-record and playback around listening.
 * Initialize must run before OnEvent or TestTrigger, because it fetches the trigger services
 * controller they both use.
 */
using System;
using System.Threading;

using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Native.SoundCue.Intrasonics;
using TaldeVex.Core.Native.SoundCue;
using TaldeVex.Core.Native.Utils;



namespace TaldeVex.Core.Controller
{
	public class SoundCueController : BaseController
	{
		private TriggerServicesController triggerServicesController;

		public SoundCueController() : base()
		{
			
		}

		public override void  Initialize()
		{
			CoreLogger.LogInfo(this, "Event Service Controller Initialized");
			this.triggerServicesController = ControllerRepository.GetTriggerServicesControllerInstance();
		}

		public void InitIntrasonics()
		{
			MicHelperUtility.SetMicToPlayAndRecord();
			SoundCueManager.GetInstance(SoundCueType.Intrasonics).StartListening();
		}

		/// <summary>
		/// The session is switched to play-and-record before listening starts, and StopIntrasonics
		/// undoes the two steps in reverse order.
		/// </summary>
		public void StartIntrasonics()
		{
			StartRecording ();
			SoundCueManager.GetInstance(SoundCueType.Intrasonics).StartListening();	
		}

		/// <summary>
		/// Returns immediately; a new thread waits delayMillisecond and then raises the trigger, so
		/// a delay of zero or less fires without waiting.
		/// </summary>
		public void TestTrigger(TriggerType triggerType, String triggerCueId, int delayMillisecond)
		{
			CoreLogger.LogWarning (this, "Test trigger called with triggerType : " + triggerType + " triggerCueId :" + triggerCueId + ", delayMillisecond : " + delayMillisecond);
			new Thread (delegate() {
				_TestTrigger(triggerType, triggerCueId, delayMillisecond);
			}).Start();
		}

		private void _TestTrigger(TriggerType triggerType, String triggerCueId, int delayMillisecond)
		{
			if (delayMillisecond > 0) {
				Thread.Sleep(delayMillisecond);
			}
			TriggerEvent triggerEvent = new TriggerEvent();
			// The timestamp is taken after the delay, so it reflects when the test trigger
			// actually fires.
			triggerEvent.TriggerTimeStamp = DateTime.Now;
			triggerEvent.TriggerType = triggerType;
			triggerEvent.TriggerCueId = triggerCueId;
			this.triggerServicesController.EventTriggered(triggerEvent);
		}

		public void StopIntrasonics()
		{
			SoundCueManager.GetInstance(SoundCueType.Intrasonics).StopListening();
			StopRecording ();
		}

		public void StopRecording() {
			MicHelperUtility.SetMicToCategory("AVAudioSessionCategoryPlayback");
		}

		public void StartRecording() {
			MicHelperUtility.SetMicToCategory("AVAudioSessionCategoryPlayAndRecord");
		}

		
		public void OnEvent(IEvent actualEvent)
		{
			if (actualEvent == null)
			{
				return;
			}
			
			if (actualEvent is IntrasonicsEvent)
			{
				IntrasonicsEvent intrasonicsEventData = (IntrasonicsEvent)actualEvent;
				// Only ID_EVENT timing events are forwarded. Other types and non-Intrasonics
				// events are ignored.
				switch(intrasonicsEventData.TimingEventInfo.TimingEventType)
				{
				case TimingEventType.ID_EVENT :
					TriggerEvent triggerEvent = new TriggerEvent();
					// The cue's own timing timestamp is kept rather than the current time, and
					// TimingEventValue becomes the cue id matched against registered triggers.
					triggerEvent.TriggerTimeStamp = intrasonicsEventData.TimingEventInfo.TimingEventTimestamp;
					triggerEvent.ActualEvent = actualEvent;
					triggerEvent.TriggerType = TriggerType.AUDIOCUE;
					triggerEvent.TriggerCueId = intrasonicsEventData.TimingEventInfo.TimingEventValue;
					this.triggerServicesController.EventTriggered(triggerEvent);
					break;

				default:
					break;
				}
			}
		}
	}
}

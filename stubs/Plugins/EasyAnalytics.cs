// Stand-in for the EasyAnalytics plugin, written for this project from its callers
// (src/TaldeVex/Core/Native/Analytics/AnalyticsManager.cs, src/EasyAnalyticsExample.cs); not the plugin's
// code. Nothing leaves the machine: each call is printed with Debug.Log and noted in EasyAnalytics.Sent.
using System.Collections.Generic;
using UnityEngine;

namespace com.clickthrough.thanksapp.level1.analytics
{
	public class EasyAnalytics
	{
		static readonly EasyAnalytics instance = new EasyAnalytics();
		public static EasyAnalytics Instance { get { return instance; } }

		/// <summary>Every call, as "member arg|arg|...", e.g. "sendEventWith BUTTON_PRESS|PAGE_OPEN|Play|0".</summary>
		public static readonly List<string> Sent = new List<string>();

		static void Note(string member, params object[] args)
		{
			string line = member + " " + string.Join("|", args);
			lock (Sent) Sent.Add(line);
			Debug.Log("[Analytics] " + line);
		}

		public void trackerWithTrackingId(string trackingId) { Note("trackerWithTrackingId", trackingId); }
		public void sendEventWith(string category, string action, string label, long value) { Note("sendEventWith", category, action, label, value); }
		public void setCustomDimension(int index, string value) { Note("setCustomDimension", index, value); }
		public void sendView(string screenName) { Note("sendView", screenName); }
		public void setStartSession(bool start) { Note("setStartSession", start); }
		public void sendException(string description, bool fatal) { Note("sendException", description, fatal); }
	}
}

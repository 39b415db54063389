// Stand-in for the Prime31 Etcetera plugin (AbstractManager, EtceteraAndroid, EtceteraBinding), written for
// this project from its callers in src/TaldeVex/Core/Native/Utils/ and src/Prime31*.cs; not the plugin's
// code. Nothing is shown: each call is printed with Debug.Log and noted in EtceteraStandIn for the host
// and tests; local notifications are kept until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	/// <summary>Base of the plugin's event managers (MonoBehaviours that receive UnitySendMessage).</summary>
	public abstract class AbstractManager : MonoBehaviour { }
}

/// <summary>What the phone was asked to do.</summary>
public static class EtceteraStandIn
{
	public class Notification
	{
		/// <summary>Android ids count up from 1; iOS notifications carry -1.</summary>
		public int Id;
		public long SecondsFromNow;
		public string Title, Text, Action;
		public override string ToString() { return Id + " in " + SecondsFromNow + "s: " + Title + " / " + Text + " / " + Action; }
	}

	/// <summary>Every call, as "member arg|arg|...".</summary>
	public static readonly List<string> Calls = new List<string>();
	/// <summary>Local notifications scheduled and not cancelled.</summary>
	public static readonly List<Notification> Notifications = new List<Notification>();
	static int lastId;

	internal static void Note(string member, params object[] args)
	{
		string line = member + " " + string.Join("|", args);
		lock (Calls) Calls.Add(line);
		Debug.Log("[Etcetera] " + line);
	}

	internal static int Schedule(int id, long seconds, string title, string text, string action)
	{
		lock (Notifications)
		{
			if (id == 0) id = ++lastId;
			Notifications.Add(new Notification { Id = id, SecondsFromNow = seconds, Title = title, Text = text, Action = action });
		}
		return id;
	}

	internal static void Cancel(Predicate<Notification> which) { lock (Notifications) Notifications.RemoveAll(which); }
}

public static class EtceteraAndroid
{
	/// <summary>The scaling mode is the caller's own enum, taken as it comes.</summary>
	public static void playMovie(string pathOrUrl, uint bgColor, bool showControls, Enum scalingMode, bool closeOnTouch)
	{
		EtceteraStandIn.Note("playMovie", pathOrUrl, bgColor, showControls, scalingMode, closeOnTouch);
	}

	public static void showWebView(string url) { EtceteraStandIn.Note("showWebView", url); }
	public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton) { EtceteraStandIn.Note("showCustomWebView", url, disableTitle, disableBackButton); }

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
	{
		EtceteraStandIn.Note("showEmailComposer", toAddress, subject, text, isHTML, attachmentFilePath);
	}

	/// <summary>Returns the new notification's id, which cancelNotification takes.</summary>
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		int id = EtceteraStandIn.Schedule(0, secondsFromNow, title, subtitle, extraData);
		EtceteraStandIn.Note("scheduleNotification", id, secondsFromNow, title, subtitle, tickerText, extraData);
		return id;
	}

	public static void cancelNotification(int notificationId)
	{
		EtceteraStandIn.Cancel(n => n.Id == notificationId);
		EtceteraStandIn.Note("cancelNotification", notificationId);
	}
}

public static class EtceteraBinding
{
	public static void playMovie(string pathOrUrl, bool showControls, bool supportLandscape, bool supportPortrait)
	{
		EtceteraStandIn.Note("playMovie", pathOrUrl, showControls, supportLandscape, supportPortrait);
	}

	public static void showWebPage(string url, bool showControls) { EtceteraStandIn.Note("showWebPage", url, showControls); }
	public static bool isEmailAvailable() { return true; }

	public static void showMailComposer(string toAddress, string subject, string body, bool isHTML)
	{
		EtceteraStandIn.Note("showMailComposer", toAddress, subject, body, isHTML);
	}

	public static void scheduleLocalNotification(int secondsFromNow, string text, string action)
	{
		EtceteraStandIn.Schedule(-1, secondsFromNow, null, text, action);
		EtceteraStandIn.Note("scheduleLocalNotification", secondsFromNow, text, action);
	}

	public static void cancelAllLocalNotifications()
	{
		EtceteraStandIn.Cancel(n => true);
		EtceteraStandIn.Note("cancelAllLocalNotifications");
	}
}

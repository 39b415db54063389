/*
 * Sends messages, prefixed with their level and tag, to the Unity console, to standard output, or
 * nowhere, depending on the static mode. Each public method is marked Conditional, so a call is
 * compiled only where the caller's file defines LOG_DEBUG, LOG_INFO, LOG_WARNING or LOG_ERROR.
 * This define therefore keeps only the LogWarning call in this file, the one in the static
 * constructor. All public overloads funnel into LogMessage, which filters by the LOG_TAGS bitmask
 * before writing.
 */
#define LOG_WARNING

using System;
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

namespace TaldeVex.Core.Tools
{
	public static class CoreLogger
	{
		public enum LogLevel
		{
				 Debug,
				 Info,
				 Warning,
				 Error
		};

		/// <summary>
		/// Flag values tested against LOG_TAGS; All is 15, so every tag whose bits fit in the low
		/// four bits passes.
		/// </summary>
		public enum LogTag
		{
				 None = 0,
		    Untagged = 1,
		     FrontEnd = 2,
				 All = 15,
		};
		
		private enum UnityLevel
		{
				 NORMAL,
				 WARNING,
				 ERROR
		};

		/// <summary>
		/// Bitmask of enabled tags; LogMessage drops any message whose tag has a bit outside this
		/// mask.
		/// </summary>
		private const LogTag LOG_TAGS = LogTag.All;
		
		private const bool LOG_ALL_TYPES = true;
		private const bool SHOW_LEVEL_IN_LOG = true;
		private const bool SHOW_TAG_IN_LOG = true;
		private const bool SHOW_TYPE_IN_LOG = false;
		private const bool SHOW_TIME_IN_LOG = false;
		private const bool SHOW_SECONDARY_TRACE = false;

		private const string LOGGING_MODE_UNITY = "UNITY";
		private const string LOGGING_MODE_CONSOLE = "CONSOLE";
		private const string DEBUG_MODE_STR_OFF = "NONE";
		private const string DEBUG_MODE_STR_ON = "DEFAULT";

		private static HashSet<System.Type> LogTypes = new HashSet<Type> {
		typeof(CoreLogger)
		};
		public static int MODE_NONE = 0;
		public static int MODE_UNITY = 1;
		public static int MODE_CONSOLE = 2;
		/// <summary>
		/// Starts as Unity output; the Mode and ModeText setters change it for every later call.
		/// </summary>
		private static int mode = MODE_UNITY;
		
		public static int DEBUG_MODE_NONE = 0;
		public static int DEBUG_MODE_ON = 1;
		private static int debugMode = DEBUG_MODE_NONE;

		static CoreLogger ()
		{
			// Runs on the first use of the class, after the static field initializers, so mode is
			// already MODE_UNITY and the warning reaches the Unity console.
			LogWarning ((object)"CoreLogger", "LOGGING ALL TYPES");
		}

		private static bool ShouldLogType (int traceExpand)
		{
			// Looks 3 + traceExpand frames up the current stack, so a larger traceExpand inspects
			// a caller further up; the check passes only if that method's type is listed in
			// LogTypes.
			System.Type type = new System.Diagnostics.StackTrace ().GetFrame (3 + traceExpand).GetMethod ().ReflectedType;
			if (LogTypes.Contains (type)) {
				return true;
			}
			return false;
		}

		private static void LogMessage(string message, LogLevel logLevel, UnityLevel unityLevel, int traceExpand, LogTag tag)
		{
			// A tag passes only if all its bits are in LOG_TAGS: with All (15), FrontEnd (2) gives
			// 15 & 2 = 2 and passes; None (0) always passes.
			if((LOG_TAGS & tag) != tag) {
				return;
			}
			
			message = "["+tag+"] " + message;
			// Because the level is prepended after the tag, LogWarning("x") yields "[Warning]
			// [Untagged] x".
			message = "["+logLevel+"] " + message;
			
			if (mode == MODE_UNITY) {
				switch (unityLevel) {
				case UnityLevel.ERROR:
					UnityEngine.Debug.LogError (message);
					break;
				case UnityLevel.WARNING:
					UnityEngine.Debug.LogWarning (message);
					break;
				case UnityLevel.NORMAL:
					UnityEngine.Debug.Log (message);
					break;
				}
			} else if (mode == MODE_CONSOLE) {
				Console.WriteLine (message);
			} else if (mode == MODE_NONE) {
				// nothing
			} else {
				// Mode is a plain int, so any value other than 0, 1 or 2 set through Mode makes
				// every logging call throw here.
				throw new ApplicationException ("Illegal CoreLogger mode [mode=" + mode + "]");
			}
		}
		
		public static int Mode {
				get { return mode; }
				set { mode = value; }
		}
		public static string ModeText {
				set {
						// Only "CONSOLE" and "UNITY" match; any other string, null included,
						// silently turns logging off.
						switch (value) {
						case LOGGING_MODE_CONSOLE:
								mode = MODE_CONSOLE;
								break;
						case LOGGING_MODE_UNITY:
								mode = MODE_UNITY;
								break;
						default:
								mode = MODE_NONE;
								break;
						}
				}
		}

		public static int DebugMode {
				get { return debugMode; }
				set { debugMode = value; }
		}
		
		public static string DebugModeText {
				set {
						// Only "DEFAULT" enables debug mode; any other string disables it.
						switch (value) {
						case DEBUG_MODE_STR_ON:
								debugMode = DEBUG_MODE_ON;
								break;
						default:
								debugMode = DEBUG_MODE_NONE;
								break;
						}
				}
		}

		[Conditional("LOG_DEBUG")]
		public static void LogDebug(string message, LogTag tag = LogTag.Untagged)
		{
			LogMessage (message, LogLevel.Debug, UnityLevel.NORMAL, 0, tag);
		}

		[Conditional("LOG_DEBUG")]
		public static void LogDebug(string message, int traceExpand, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Debug, UnityLevel.NORMAL, traceExpand, tag);
		}

		/// <summary>
		/// The object argument does not appear in the output, and the tag is always Untagged.
		/// </summary>
		[Conditional("LOG_DEBUG")]
		public static void LogDebug (object thisObject, string message)
		{
			LogMessage(message, LogLevel.Debug, UnityLevel.NORMAL, 0, LogTag.Untagged);
		}

		[Conditional("LOG_DEBUG")]
		public static void LogDebug (object thisObject, string message, Exception exception)
		{
			// A null exception throws NullReferenceException here; the other exception overloads
			// behave the same way.
			message = message + " Exception: " + exception.ToString ();
			LogMessage(message, LogLevel.Debug, UnityLevel.NORMAL, 0, LogTag.Untagged);
		}

		[Conditional("LOG_INFO")]
		public static void LogInfo (string message, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Info, UnityLevel.NORMAL, 0, tag);
		}

		[Conditional("LOG_INFO")]
		public static void LogInfo(string message, int traceExpand, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Info, UnityLevel.NORMAL, traceExpand, tag);
		}

		[Conditional("LOG_INFO")]
		public static void LogInfo (object thisObject, string message)
		{
			LogMessage(message, LogLevel.Info, UnityLevel.NORMAL, 0, LogTag.Untagged);
		}

		[Conditional("LOG_INFO")]
		public static void LogInfo (object thisObject, string message, Exception exception)
		{
			message = message + " Exception: " + exception.ToString ();
			LogMessage(message, LogLevel.Info, UnityLevel.NORMAL, 0, LogTag.Untagged);
		}

		[Conditional("LOG_WARNING")]
		public static void LogWarning (string message, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Warning, UnityLevel.WARNING, 0, tag);
		}

		[Conditional("LOG_WARNING")]
		public static void LogWarning(string message, int traceExpand, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Warning, UnityLevel.WARNING, traceExpand, tag);
		}

		[Conditional("LOG_WARNING")]
		public static void LogWarning (object thisObject, string message)
		{
			LogMessage (message, LogLevel.Warning, UnityLevel.WARNING, 0, LogTag.Untagged);
		}

		[Conditional("LOG_WARNING")]
		public static void LogWarning (object thisObject, string message, Exception exception)
		{
            message += " Exception: " + exception.ToString ();
            LogMessage (message, LogLevel.Warning, UnityLevel.WARNING, 0, LogTag.Untagged);
		}

		[Conditional("LOG_ERROR")]
		public static void LogError (string message, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Error, UnityLevel.ERROR, 0, tag);
		}

		[Conditional("LOG_ERROR")]
		public static void LogError(string message, int traceExpand, LogTag tag = LogTag.Untagged)
		{
			LogMessage(message, LogLevel.Error, UnityLevel.ERROR, traceExpand, tag);
		}

		[Conditional("LOG_ERROR")]
		public static void LogError (object thisObject, string message)
		{
			LogMessage (message, LogLevel.Error, UnityLevel.ERROR, 0, LogTag.Untagged);
		}
		
		[Conditional("LOG_ERROR")]
		public static void LogError (object thisObject, string message, Exception exception)
		{
			message = message + " Exception: " + exception.ToString ();
			LogMessage(message, LogLevel.Error, UnityLevel.ERROR, 0, LogTag.Untagged);
		}
	}
}

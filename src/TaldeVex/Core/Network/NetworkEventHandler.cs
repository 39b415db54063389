///<summary>
///Handles internal and interaction between online/offline events
///</summary>
using System;
using System.Collections.Generic;
using System.Threading;
using TaldeVex.Core.Task;

namespace TaldeVex.Core.Network
{
	public class NetworkEventHandler
	{
		private const int SLEEP_INTERVAL_INMILLIS = 2000;
		private bool initialized = false;
		

		private NetworkEventHandler ()
		{
		}

		private static NetworkEventHandler networkEventHandler;
		private static object padLock = new object ();
			
		/// <summary>
		/// Double-checked locking on padLock creates the single instance lazily, and the outer null
		/// check skips the lock after the first call.
		/// </summary>
		public static NetworkEventHandler GetNetworkEventHandlerInstance ()
		{
			if (networkEventHandler == null) {
				lock (padLock) {
					if (networkEventHandler == null) {
						networkEventHandler = new NetworkEventHandler ();
					}
				}
			}

			return networkEventHandler;
		}

		/// <summary>
		/// Runs its body only once, under _padLock: it seeds connected from the current state so
		/// that the first poll reports only a real change, then starts the polling thread.
		/// </summary>
		private void Initialize ()
		{
			lock (_padLock) {
				if (initialized) {
					return;
				}

				connected = (NetworkUtils.NetworkState () != NetworkAvailability.None);

				new Thread (
					() => NotifyEvents ()).Start ();

				initialized = true;
			}
		}

		private bool connected = false;

		private List<INetworkEventListener> registeredListeners = new List<INetworkEventListener> ();
		private object _padLock = new object ();

		/// <summary>
		/// Polls forever, comparing current reachability with connected and notifying every
		/// registered listener only on a transition; for example, None to ViaLocalAreaNetwork fires
		/// OnInternetConnect once, and the loop then stays quiet while still connected.
		/// </summary>
		public void NotifyEvents ()
		{
			for (;;) {		
				try {
					lock (_padLock) {
						if ((NetworkUtils.NetworkState () != NetworkAvailability.None)) {
							if (!connected) {
								foreach (INetworkEventListener networkEventListener in registeredListeners) {
									if (networkEventListener != null) {
										CallOnInternetConnect (networkEventListener, new NetworkEvent (NetworkUtils.NetworkState ()));
									}
								}
								connected = true;
							}
						} else if (connected) {
							foreach (INetworkEventListener networkEventListener in registeredListeners) {
								if (networkEventListener != null) {
									CallOnInternetDisconnect (networkEventListener, new NetworkEvent (NetworkAvailability.None));
								}
							}							
							connected = false;
						}
					}
					// Sleeping outside the lock lets listeners be added or removed between polls.
					Thread.Sleep (SLEEP_INTERVAL_INMILLIS);
				} catch (ApplicationException) {
				}
			}
		}

		/// <summary>
		/// The first registration starts polling, and the new listener is told the current state at
		/// once, connect or disconnect, so it need not wait for a transition.
		/// </summary>
		public void AddNetworkEventListener (INetworkEventListener networkEventListener)
		{
			Initialize ();

			lock (_padLock) registeredListeners.Add (networkEventListener);
			if (connected) {
				if (networkEventListener != null) {
					CallOnInternetConnect (networkEventListener, new NetworkEvent (NetworkUtils.NetworkState ()));
				}
			} else {
				if (networkEventListener != null) {
					CallOnInternetDisconnect (networkEventListener, new NetworkEvent (NetworkAvailability.None));
				}
			}
		}

		public void RemoveNetworkEventListener (INetworkEventListener networkEventListener)
		{
			lock (_padLock) registeredListeners.Remove (networkEventListener);
		}

		private void CallOnInternetConnect (INetworkEventListener networkEventListener,
	                                   NetworkEvent networkEvent)
		{
			// Each callback runs on its own new thread, so listeners cannot rely on the caller's
			// thread or on call order, and a slow listener does not hold _padLock.
			new Thread (
				() => networkEventListener.OnInternetConnect (networkEvent)).Start ();
		}

		private void CallOnInternetDisconnect (INetworkEventListener networkEventListener,
	                                   NetworkEvent networkEvent)
		{
			new Thread (
				() => networkEventListener.OnInternetDisconnect (networkEvent)).Start ();
		}

		/// <summary>
		/// Reflects the last state seen by Initialize or by a poll, not a fresh check.
		/// </summary>
		public bool Connected {
			get {
				return connected;
			}
		}
	}
}

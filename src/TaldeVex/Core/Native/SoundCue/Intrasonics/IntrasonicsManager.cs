/*
 * Abstract Intrasonics branch of SoundCueManager with its own singleton. GetInstance builds the
 * object once, testing for null before and under the lock, and _getInstance always picks
 * IOSIntrasonicsManager. SoundCueManager.GetInstance reaches this class for any type other than
 * Muffin.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.SoundCue.Intrasonics {
	public abstract class IntrasonicsManager : SoundCueManager{
	
		private static  IntrasonicsManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		public static IntrasonicsManager GetInstance(){
			if (instance == null){
				lock (padlock){
					if (instance != null){
						return instance;
					}
					instance = _getInstance();
				}
			}
			return instance;
		}
		
		private static IntrasonicsManager _getInstance(){
			IntrasonicsManager instance = null;
			instance = new IOSIntrasonicsManager();
			return instance;
		}
		
		protected IntrasonicsManager(){}

	}
}

/*
 * Abstract Muffin branch of SoundCueManager with its own lazily built singleton. _getInstance
 * picks IOSMuffinManager, whose listening calls only log errors. SoundCueManager.GetInstance
 * returns this object when asked for SoundCueType.Muffin.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.SoundCue.Muffin {
	public abstract class MuffinManager : SoundCueManager {
	
		private static MuffinManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		public static MuffinManager GetInstance(){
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
		
		private static MuffinManager _getInstance(){
			MuffinManager instance = null;
			instance = new IOSMuffinManager();
			return instance;
		}
		
		protected MuffinManager(){}

	}
}

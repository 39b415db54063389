/*
 * Abstract base for sound cue listeners, plus a singleton that picks one implementation. The first
 * GetInstance call fixes the choice, and every later call returns that same object whatever type
 * it passes.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Native.SoundCue.Muffin;
using TaldeVex.Core.Native.SoundCue.Intrasonics;

namespace TaldeVex.Core.Native.SoundCue{
	public abstract class SoundCueManager {
		private static SoundCueManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		public static SoundCueManager GetInstance(SoundCueType soundCuetype){
			if (instance == null){
				lock (padlock){
					if (instance != null){
						return instance;
					}
					instance = _getInstance(soundCuetype);
				}
			}
			return instance;
		}
		
		/// <summary>
		/// Muffin gets MuffinManager's cached instance and any other type gets
		/// IntrasonicsManager's. The result is therefore the same object those classes return from
		/// their own GetInstance.
		/// </summary>
		private static SoundCueManager _getInstance(SoundCueType soundCueType){
			SoundCueManager instance = null;
			if(soundCueType == SoundCueType.Muffin){	
				instance = MuffinManager.GetInstance();
			} else{
				instance = IntrasonicsManager.GetInstance();
			}
			return instance;
		}
		
		protected SoundCueManager(){}
		
		public abstract void StartListening();
		public abstract void StopListening();
	}
}

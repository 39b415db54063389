/*
 * Abstract singleton front for screen brightness control. GetInstance builds the object on first
 * use under a lock and keeps it.
 */
using System;
using UnityEngine;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.BrightnessControl {
	public abstract class BrightnessControlManager {
		
		private static BrightnessControlManager instance;
		private static readonly System.Object padlock = new System.Object();
		
		public static BrightnessControlManager GetInstance(){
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
		
		/// <summary>
		/// Always builds DefaultBrightnessControlManager, so every call reaches the variant that
		/// only logs an error and returns fixed values.
		/// </summary>
		private static BrightnessControlManager _getInstance(){
			BrightnessControlManager instance = null;
			instance = new DefaultBrightnessControlManager();
			return instance;
		}
		
		protected BrightnessControlManager(){}
		
		
		public abstract bool IsAutomatic();
		public abstract float GetCurrentBrightess();
		public abstract void SetAutoBrightness(bool brightness);
		public abstract void SetBrightness(int brightnessVal);
		
		
	}
}

/*
 * Brightness variant with no platform support: each method logs an error through CoreLogger and
 * does nothing else. The getters report manual mode and a brightness of 0, so those values also
 * come back whenever control is unsupported.
 */
using UnityEngine;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Native.BrightnessControl {
	public class DefaultBrightnessControlManager : BrightnessControlManager {
		public DefaultBrightnessControlManager(){}
		
		public override bool IsAutomatic ()
		{
			CoreLogger.LogError(this, "This device doesn't support BrightnessControl");
			return false;
		}

		public override float GetCurrentBrightess ()
		{
			CoreLogger.LogError(this, "This device doesn't support BrightnessControl");
			return 0.0f;
		}

		public override void SetAutoBrightness (bool brightness)
		{
			CoreLogger.LogError(this, "This device doesn't support BrightnessControl");
		}

		public override void SetBrightness (int brightnessVal)
		{
			CoreLogger.LogError(this, "This device doesn't support BrightnessControl");
		}
	}
}

/*
 * Provides the app's sound, vibrate and wake-up settings. It reads them from StorageController
 * under one key, and on first use builds them from ConfigController defaults and saves them at
 * once. The settings field holds the current copy: GetSettings fills it and hands out a clone,
 * while SetSettings replaces it and writes it back.
 */
using System;

using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
	public class SettingsController : BaseController
	{
		private const String STORAGE_KEY_SETTINGS = "SettingsController.settings";

		private const string SETTINGS_SOUND_ON_KEY = "SettingsController.SoundOn";
		private const string SETTINGS_VIBRATE_ON_KEY = "SettingsController.VibrateOn";
		private const string SETTINGS_APP_WAKE_UP_KEY = "SettingsController.AppWakeupOn";

		private Settings settings;

		public SettingsController () : base()
		{
		}

		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing");
		}

		/// <summary>
		/// Loads the settings.
		/// First, try to load settings from device storage
		/// If not exists, then use default settings (from config) and persist new settings
		/// </summary>
		public Settings GetSettings ()
		{
			StorageController storageController = ControllerRepository.GetStorageControllerInstance ();
			ConfigController configController = ControllerRepository.GetConfigControllerInstance ();
				
			// A missing entry comes back as null from GetValue, and that null is what selects the
			// default path below.
			settings = (Settings)storageController.GetValue (STORAGE_KEY_SETTINGS);
			if (settings == null) {
				settings = new Settings ();
				settings.SoundOn = configController.GetConfigValueBoolean (SETTINGS_SOUND_ON_KEY);
				settings.VibrateOn = configController.GetConfigValueBoolean (SETTINGS_VIBRATE_ON_KEY);
				settings.AppWakeupOn = configController.GetConfigValueBoolean (SETTINGS_APP_WAKE_UP_KEY);
				PersistSettings ();
			}
			// Callers get a clone, so editing it changes nothing stored until it is passed to
			// SetSettings.
			return settings.Clone ();
		}

		public void SetSettings (Settings settings)
		{
			this.settings = settings;
			PersistSettings ();
		}

		public void PersistSettings ()
		{
			StorageController storageController = ControllerRepository.GetStorageControllerInstance ();
			storageController.SetValue (STORAGE_KEY_SETTINGS, settings);
		}

	}
}

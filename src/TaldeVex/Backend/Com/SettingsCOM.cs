/*
 * Exposes settings to the backend layer through two controllers fetched in Initialize, which must
 * run first. The Enabled properties read boolean config values from ConfigController under the
 * three fixed keys. The On properties read the current Settings object from SettingsController.
 */
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;

namespace TaldeVex.Backend.Com
{
	public class SettingsCOM : BaseCOM
	{
        /// <summary>
        /// Config keys passed to GetConfigValueBoolean by the matching Enabled property.
        /// </summary>
        private const string SETTINGS_SOUND_ENABLED_KEY = "Settings.SoundEnabled";
        private const string SETTINGS_VIBRATE_ENABLED_KEY = "Settings.VibrateEnabled";
        private const string SETTINGS_APPWAKEUP_ENABLED_KEY = "Settings.AppWakeupEnabled";

        private ConfigController configController;
        private SettingsController settingsController;

        public SettingsCOM ()
		{
		}

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing Settings COM");
            configController = ControllerRepository.GetConfigControllerInstance();
            settingsController = ControllerRepository.GetSettingsControllerInstance();
        }

        public Settings GetSettings()
        {
            return settingsController.GetSettings();
        }

        public void SetSettings(Settings settings)
        {
            settingsController.SetSettings(settings);
        }

        public bool SoundEnabled { get { return configController.GetConfigValueBoolean(SETTINGS_SOUND_ENABLED_KEY); } }

        public bool VibrateEnabled { get { return configController.GetConfigValueBoolean(SETTINGS_VIBRATE_ENABLED_KEY); } }

        public bool AppWakeupEnabled { get { return configController.GetConfigValueBoolean(SETTINGS_APPWAKEUP_ENABLED_KEY); } }

        /// <summary>
        /// Each access calls GetSettings again, so reading several flags fetches the settings once
        /// per flag.
        /// </summary>
        public bool SoundOn { get { return GetSettings().SoundOn; } }

        public bool VibrateOn { get { return GetSettings().VibrateOn; } }

        public bool AppWakeupOn { get { return GetSettings().AppWakeupOn; } }
    }
}

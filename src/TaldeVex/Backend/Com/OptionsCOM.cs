/*
 * Exposes on/off switches for option screens as boolean properties. Each one is read from the
 * config controller by a fixed key on every access, so a changed config value shows up on the next
 * read. Initialize must run before any property is read; until then the controller reference is
 * null and a read throws NullReferenceException.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;

namespace TaldeVex.Backend.Com
{
    public class OptionsCOM : BaseCOM
    {
        /// <summary>
        /// Every key shares the "Options." prefix and backs exactly one property, so a new option
        /// needs both a key here and a matching property.
        /// </summary>
        private const string OPTIONS_SETTINGS_ENABLED_KEY = "Options.SettingsEnabled";
        private const string OPTIONS_SENDTOFRIEND_ENABLED_KEY = "Options.SendToFriendEnabled";
        private const string OPTIONS_TSANDCS_ENABLED_KEY = "Options.TsAndCsEnabled";
        private const string OPTIONS_HELP_ENABLED_KEY = "Options.HelpEnabled";
        private const string OPTIONS_CREDITS_ENABLED_KEY = "Options.CreditsEnabled";
        private const string OPTIONS_PRIVACY_POLICY_ENABLED_KEY = "Options.PrivacyPolicyEnabled";

        private ConfigController configController;

        public OptionsCOM()
        {
        }

        public override void Initialize()
        {
            CoreLogger.LogInfo(this, "Initilizing OptionsCOM");
            configController = ControllerRepository.GetConfigControllerInstance();
        }

        public bool SettingsEnabled
        {
            get { return configController.GetConfigValueBoolean(OPTIONS_SETTINGS_ENABLED_KEY); }
        }

        public bool SendToFriendEnabled
        {
            get { return configController.GetConfigValueBoolean(OPTIONS_SENDTOFRIEND_ENABLED_KEY); }
        }

        public bool TsAndCsEnabled
        {
            get { return configController.GetConfigValueBoolean(OPTIONS_TSANDCS_ENABLED_KEY); }
        }

        public bool HelpEnabled
        {
            get { return configController.GetConfigValueBoolean(OPTIONS_HELP_ENABLED_KEY); }
        }

        public bool CreditsEnabled
        {
            get { return configController.GetConfigValueBoolean(OPTIONS_CREDITS_ENABLED_KEY); }
        }

        public bool PrivacyPolicyEnabled

        {
            get { return configController.GetConfigValueBoolean(OPTIONS_PRIVACY_POLICY_ENABLED_KEY); }
        }
    }
}

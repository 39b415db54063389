using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Serves typed values from the bundled "config" file. Each getter reports a failure through
    /// the core controller and returns a default (empty string, 0 or false). It throws only if no
    /// core controller is registered.
    /// </summary>
    public class ConfigController : BaseController
    {
        private const string STORAGE_KEY_CONFIG_FILE = "config";

        private const string RESOLUTION_KEY_HIGH_RANGE = "ConfigController.HighResolutionRange";
        private const string RESOLUTION_KEY_MID_RANGE = "ConfigController.MidResolutionRange";
        private const string RESOLUTION_KEY_LOW_RANGE = "ConfigController.LowResolutionRange";

        private Dictionary<string, string> configurationValues;

        public ConfigController()
            : base()
        {
        }

        /// <summary>
        /// Gets the config value text. If the value is not present returns string.empty
        /// </summary>
        /// <returns>The config value text.</returns>
        /// <param name="key">Key.</param>
        public string GetConfigValueText(string key)
        {
            // Initialize must have run first, which the repository does on creation. Lookups are
            // case-sensitive.
            string value;
            /* Get a value for the key supplied */
            if (!configurationValues.TryGetValue(key, out value))
            {
                string error = "No value for key [" + key + "]. Please re-download application.";
                CoreLogger.LogError(this, error);
                // Throws ApplicationException when no core controller is registered. GetDeviceSize
                // relies on catching that.
                ControllerRepository.GetCoreControllerInstance().SendError(error, true);
                /* Return empty string if the value is not there */
                return string.Empty;
            } 
            /* Return the requested value */
            return value;
        }
        /// <summary>
        /// Gets the config value int. 
        /// </summary>
        /// <returns>The config value int.</returns>
        /// <param name="key">Key.</param>
        public int GetConfigValueInt(string key)
        {
            // A missing key is reported twice: once as missing, then again below as non-numeric,
            // because the empty string fails to parse.
            string value = GetConfigValueText(key);
            int ret;
            // Accepts surrounding whitespace and a leading sign. Text like "12.0", or a value
            // beyond int range, fails and gives 0.
            if (int.TryParse(value, out ret))
            {
                return ret;
            }
            else
            {
                string error = "Non-numeric value for key [" + key + "] value [" + value + "] . Please re-download application.";
                CoreLogger.LogError(this, error);
                ControllerRepository.GetCoreControllerInstance().SendError(error, true);
            }

            return 0;
        }
        /// <summary>
        /// Gets the config value long. If the value is missing null or cannot be converted to a long it invokes
        /// an error to core controller.
        /// </summary>
        /// <returns>The config value long.</returns>
        /// <param name="key">Key.</param>
        public long GetConfigValueLong(string key)
        {
            string value = GetConfigValueText(key);
            long ret;
            if (long.TryParse(value, out ret))
            {
                return ret;
            }
            else
            {
                string error = "Non-numeric value for key [" + key + "] value [" + value + "] . Please re-download application.";
                CoreLogger.LogError(this, error);
                ControllerRepository.GetCoreControllerInstance().SendError(error, true);
            }

            return 0;
        }
        /// <summary>
        /// Gets the config value double. If the value is missing,empty or cannot be converted to a double it will invok an error
        /// on the core controller. 0 is returned.
        /// </summary>
        /// <returns>The config value double. 0 if not found or the value cannot be parsed</returns>
        /// <param name="key">Key.</param>
        public double GetConfigValueDouble(string key)
        {
            string value = GetConfigValueText(key);
            double ret;
            // Parsing uses the invariant culture's separators, so the same text gives the
            // same number on devices with any region settings.
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ret))
            {
                return ret;
            }
            else
            {
                string error = "Non-numeric value for key [" + key + "] value [" + value + "] . Please re-download application.";
                CoreLogger.LogError(this, error);
                ControllerRepository.GetCoreControllerInstance().SendError(error, true);
            }

            return 0;
        }

        /// <summary>
        /// Gets the config value boolean. If the value is either not there, empty or not a valid boolean type it will send an error
        /// to the core controller and false will be returned.
        /// </summary>
        /// <returns>The config value boolean. False of value is not found</returns>
        /// <param name="key">Key.</param>
        public bool GetConfigValueBoolean(string key)
        {
            string value = GetConfigValueText(key);
            bool ret;
            // Only "true" or "false" are accepted, in any letter case. Text like "1" or "yes"
            // gives false plus an error.
            if (bool.TryParse(value, out ret))
            {
                return ret;
            }
            else
            {
                string error = "Non-boolean value for key [" + key + "] value [" + value + "] . Please re-download application.";
                CoreLogger.LogError(this, error);
                ControllerRepository.GetCoreControllerInstance().SendError(error, true);
            }

            return false;
        }

        /// <summary>
        /// Initialize this instance. Loads the "config" configuration file from the resources store and puts the key value pairs into
        /// a hash.
        /// </summary>
        public override void Initialize()
        {
            // Needs the resources controller to be registered; otherwise ApplicationException
            // leaves this method and controller creation.
            CoreLogger.LogInfo(this, "Initializing");
            /* load the config file as a string */
            string rawContent = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(STORAGE_KEY_CONFIG_FILE).AsString();
            /* readin the contents as a dictionary */
            Dictionary<string,string> fileContents = DictionaryUtils.ReadDictionaryFile(rawContent);
            // The copy below uses the default case-sensitive string comparer and shares no storage
            // with fileContents. A null fileContents makes the Dictionary constructor throw.
            CoreLogger.LogInfo(this, "Config File = [" + STORAGE_KEY_CONFIG_FILE + "]");

            /* Put the values in the hash */
            configurationValues = new Dictionary<string, string>(fileContents);
        }

        public DeviceSize GetDeviceSize()
        {
            CoreLogger.LogDebug(this, "Retreiving the Application Screen Size");

            try
            {
                // Only the screen height decides the size class.
                int height = DeviceInfo.GetScreenHeight();
                Range range;
                // Ranges are tested high, then mid, then low, so a height inside overlapping
                // ranges takes the larger size. A missing or unparsable range is skipped.
                bool isRange = Range.TryParseRange(GetConfigValueText(RESOLUTION_KEY_HIGH_RANGE), out range);
                if (isRange && range.IsInRange(height))
                {
                    return DeviceSize.High;
                }

                isRange = Range.TryParseRange(GetConfigValueText(RESOLUTION_KEY_MID_RANGE), out range);
                if (isRange && range.IsInRange(height))
                {
                    return DeviceSize.Medium;
                }

                isRange = Range.TryParseRange(GetConfigValueText(RESOLUTION_KEY_LOW_RANGE), out range);
                if (isRange && range.IsInRange(height))
                {
                    return DeviceSize.Low;
                }
            }
            catch (System.ApplicationException)
            {
                // Reached, for example, when a missing range key makes GetConfigValueText ask for
                // a core controller that was never registered.
                CoreLogger.LogError(this,"Failed to determine the size. Defaulting to Low");
                return DeviceSize.Low;
            }

            // No configured range contains the height.
            CoreLogger.LogWarning(this,"Failed to determine the size. Defaulting to Low");

            return DeviceSize.Low;
        }
    }
}

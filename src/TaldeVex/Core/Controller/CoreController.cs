/*
 * Central entry point for the client that other code calls instead of reaching the individual
 * controllers. Initialize registers this instance and a new ResourcesController with
 * ControllerRepository, then copies configuration text into private fields, public settings and
 * CoreLogger. Most other members forward to a controller fetched from the repository on each call.
 * Game-flow, sync, payment, activation and testing requests run on newly started threads. Results
 * and user-facing messages are handed to the ICommandListener given at construction. Initialize
 * has to run before the config-derived getters and fields are read, or they still hold their
 * defaults.
 */
#define LOG_INFO

using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Keeps one ICommandListener for its lifetime, and every message and threaded operation
    /// reports through it.
    /// </summary>
    public class CoreController : BaseController
    {
        #region constants

        // Config file keys for the client version
        private const string CONFIG_KEY_CLIENT_TYPE = "CoreController.ClientType";
        /// <summary>
        /// Identifying values are returned unchanged through GetClientVersion, GetCodeRevision and
        /// GetClientType.
        /// </summary>
        private const string CONFIG_KEY_CLIENT_VERSION = "CoreController.ClientVersion";
        private const string CONFIG_KEY_CODE_REVISION = "CoreController.CodeRevision";

        /// <summary>
        /// These values go to CoreLogger settings and to the tracking and site-group fields exposed
        /// through read-only properties.
        /// </summary>
        private const string CONFIG_KEY_CHANNEL_TRACKING_CODE = "CoreController.ChannelTrackingCode";
        private const string CONFIG_KEY_LOGGING_MODE = "CoreController.LoggingMode";
        private const string CONFIG_KEY_SITE_GROUP_KEY = "CoreController.SiteGroupKey";
        private const string CONFIG_KEY_DEBUG_MODE = "CoreController.DebugMode";

        /// <summary>
        /// Settings for the tray, the gender requirement and coupon verification. Initialize
        /// converts some of them with Convert.
        /// </summary>
        private const string CONFIG_KEY_TRAY_BUTTONS = "CoreController.TrayButtons";
        private const string CONFIG_KEY_AUX_TRAY_BUTTON_URL = "CoreController.AuxTrayButtonURL";
        private const string CONFIG_KEY_GENDER_REQUIRED = "CoreController.GenderRequired";

        /// <summary>
        /// Initialize never reads the coupon verify key; the theme and language keys are copied as
        /// plain text.
        /// </summary>
        private const string CONFIG_KEY_COUPON_VERIFY = "CoreController.CouponVerifyMode";
        private const string CONFIG_KEY_USE_BRAND_ON_LISTENING = "CoreController.UseBrandOnListening";
        private const string CONFIG_KEY_THEME_NAME = "CoreController.ThemeName";
        private const string CONFIG_KEY_LANGUAGE = "CoreController.Language";

        #endregion

        #region private members
        private ICommandListener commandListener;
        private string clientType;
        private string clientVersion;
        private string codeRevision;
        private string channelTrackingCode;
        /// <summary>
        /// Set only by the constructor. The empty default is always replaced by the argument, which
        /// may itself be null.
        /// </summary>
        private readonly string applicationPersistancePath = string.Empty;
        private string siteGroupKey;
        private string uniqueDeviceId;
        #endregion

        public bool useBrandOnListening;
        /// <summary>
        /// Keeps the default of 1 until Initialize overwrites it with the configured value.
        /// </summary>
        public int trayButtons = 1;
        public string auxTrayButtonURL = string.Empty;
        public bool genderRequired;
        public string themeName = string.Empty;
        public string languageName = string.Empty;

        #region constructors
        public CoreController(ICommandListener commandListener, string applicationPersistancePath)
        {
            this.commandListener = commandListener;
            this.applicationPersistancePath = applicationPersistancePath;
        }
        #endregion

        #region public members
        public override void Initialize()
        {
            CoreLogger.LogInfo(this, "Initializing");

            // This instance is registered first, and the ResourcesController is then created,
            // initialized and registered. The config controller, by contrast, is only fetched from
            // the repository.
            ControllerRepository.RegisterCoreController(this);

            ResourcesController resourcesController = new ResourcesController();
            resourcesController.Initialize();
            ControllerRepository.RegisterResourcesController(resourcesController);

            // Static configurationsettings
            ConfigController configController = ControllerRepository.GetConfigControllerInstance();
            // Logger modes are assigned as text. LoggingMode and DebugMode later read the
            // resulting numeric values back from CoreLogger.
            CoreLogger.ModeText = configController.GetConfigValueText(CONFIG_KEY_LOGGING_MODE);
            CoreLogger.DebugModeText = configController.GetConfigValueText(CONFIG_KEY_DEBUG_MODE);
            clientType = configController.GetConfigValueText(CONFIG_KEY_CLIENT_TYPE);
            clientVersion = configController.GetConfigValueText(CONFIG_KEY_CLIENT_VERSION);
            codeRevision = configController.GetConfigValueText(CONFIG_KEY_CODE_REVISION);
            channelTrackingCode = configController.GetConfigValueText(CONFIG_KEY_CHANNEL_TRACKING_CODE);
            siteGroupKey = configController.GetConfigValueText(CONFIG_KEY_SITE_GROUP_KEY);

            // Computed once here. UniqueDeviceId returns this cached value and stays null before
            // Initialize.
            uniqueDeviceId = DeviceInfo.UniqueDeviceId();

            // Convert.ToInt32 turns null into 0 and throws FormatException on non-numeric text.
            // The throw aborts Initialize, and the remaining settings keep their previous values.
            trayButtons = Convert.ToInt32(configController.GetConfigValueText(CONFIG_KEY_TRAY_BUTTONS));
            auxTrayButtonURL = configController.GetConfigValueText(CONFIG_KEY_AUX_TRAY_BUTTON_URL);
            // Convert.ToBoolean accepts "true" or "false" in any letter case and turns null into
            // false. Any other text throws FormatException.
            genderRequired = Convert.ToBoolean(configController.GetConfigValueText(CONFIG_KEY_GENDER_REQUIRED));
            useBrandOnListening = Convert.ToBoolean(configController.GetConfigValueText(CONFIG_KEY_USE_BRAND_ON_LISTENING));
            themeName = configController.GetConfigValueText(CONFIG_KEY_THEME_NAME);
            languageName = configController.GetConfigValueText(CONFIG_KEY_LANGUAGE);

            ControllerRepository.GetAnalyticsControllerInstance();
        }

        /// <summary>
        /// Reports to analytics before the listener sees the ERROR command, so the report goes out
        /// even if the listener acts on forceExit.
        /// </summary>
        public void SendError(string message, bool forceExit)
        {
            ControllerRepository.GetAnalyticsControllerInstance().SendException(message, forceExit);

            MessageCommand messageCommand = new MessageCommand(message, MessageType.ERROR, forceExit);
            commandListener.Process(messageCommand);
        }

        /// <summary>
        /// Builds the same MessageCommand as SendError and SendWarning, differing only in type.
        /// Info and warning messages skip analytics.
        /// </summary>
        public void SendInfo(string message, bool forceExit)
        {
            MessageCommand messageCommand = new MessageCommand(message, MessageType.INFO, forceExit);
            commandListener.Process(messageCommand);
        }

        public void SendWarning(string message, bool forceExit)
        {
            MessageCommand messageCommand = new MessageCommand(message, MessageType.WARNING, forceExit);
            commandListener.Process(messageCommand);
        }

        /// <summary>
        /// Storage is cleared first, and then an INFO message with forceExit set to true tells the
        /// listener to end the session.
        /// </summary>
        public void ResetStorage()
        {
            ControllerRepository.GetStorageControllerInstance().ResetStorage();
            SendInfo("Storage has been cleared. Application will be restarted", true);
        }

        public int LoggingMode
        {
            get { return CoreLogger.Mode; }
        }

        public int DebugMode
        {
            get { return CoreLogger.DebugMode; }
        }

        public string UniqueDeviceId
        {
            get { return uniqueDeviceId; }
        }

        public string SiteGroupKey
        {
            get { return siteGroupKey; }
        }

        public ICommandListener CommandListener
        {
            get { return commandListener; }
        }

        public bool GetPlayerActivated()
        {
            return ControllerRepository.GetPlayerControllerInstance().GetPlayerActivated();
        }

        /// <summary>
        /// Maps the category to a format and then takes the same threaded path as the GameFormat
        /// overload.
        /// </summary>
        public void GetNextGame(long? gameId, GameCategory gameCategory)
        {
            // Category to format translation
            GameFormat gameFormat = GameFormat.GetGameFormat(gameCategory);

            GetNextGame(gameId, gameFormat);
        }

        public void GetNextGame(long? gameId, GameFormat gameFormat)
        {
            // Each call starts a new thread and never joins it, so the caller returns immediately.
            // The listener is then invoked from that thread, not from the caller's.
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                ControllerRepository.GetGameFlowControllerInstance().GetNextGame(commandListener, gameId, gameFormat);
            });
            t.Start();
        }

        public void JoinGame(long? gameId, GameFormat gameFormat)
        {
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                ControllerRepository.GetGameFlowControllerInstance().JoinGame(commandListener, gameId, gameFormat);
            });
            t.Start();
        }

        public void InitGameResult(GameInstanceId gameInstanceId, bool success, Prize[] prizes)
        {
            // Unlike the neighbouring game calls, this one runs synchronously on the caller's
            // thread.
            ControllerRepository.GetGameFlowControllerInstance().InitGameResult(commandListener, gameInstanceId, success, prizes);
        }

        public void InitNextGame()
        {
            // The game-flow controller is fetched now, on the caller's thread. Only its
            // InitNextGame method runs on the new thread, with the stored listener as argument.
            RunInBackground(ControllerRepository.GetGameFlowControllerInstance().InitNextGame);
        }

        public void InitCampaignsSynch()
        {
            RunInBackground(ControllerRepository.GetCampaignsControllerInstance().InitCampaignsSynch);
        }

        public void InitBasketSynch()
        {
            RunInBackground(ControllerRepository.GetBasketControllerInstance().InitBasketSynch);
        }

        public void InitGame(GameInstanceId gameInstanceId)
        {
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                ControllerRepository.GetGameFlowControllerInstance().InitGame(commandListener, gameInstanceId);
            });
            t.Start();
        }

        public void InitPracticeGame()
        {
            RunInBackground(ControllerRepository.GetGameFlowControllerInstance().InitPracticeGame);
        }

        public void InitPayment()
        {
            RunInBackground(ControllerRepository.GetPaymentControllerInstance().InitPayment);
        }

        public void InitActivation()
        {
            RunInBackground(ControllerRepository.GetPlayerControllerInstance().InitActivation);
        }

        public void InitTesting()
        {
            RunInBackground(ControllerRepository.GetTestControllerInstance().InitTesting);
        }

        /// <summary>
        /// Starts one thread per call with default thread settings. There is no queue, limit or
        /// join, so repeated calls can run concurrently.
        /// </summary>
        void RunInBackground(Action<ICommandListener> action)
        {
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                action(commandListener);
            });
            t.Start();
        }

        /// <summary>
        /// Asks the player controller for the client-side activation state. GetPlayerActivated
        /// queries a different member of the same controller.
        /// </summary>
        public bool IsActivated()
        {
            bool activated = false;
            activated = ControllerRepository.GetPlayerControllerInstance().IsActivatedOnClient();
            return activated;
        }
        
        public UpdateMessage GetUpdateMessage()
        {
            return ControllerRepository.GetPlayerControllerInstance().GetUpdateMessage();
        }

        /// <summary>
        /// The conversion, including any server offset, is done entirely by the game controller.
        /// </summary>
        public DateTime ConvertToClientTime(DateTime serverTime)
        {
            return ControllerRepository.GetGameControllerInstance().ConvertToClientTime(serverTime);
        }

        public string GetClientVersion()
        {
            return clientVersion;
        }

        public string GetClientType()
        {
            return clientType;
        }

        public string GetCodeRevision()
        {
            return codeRevision;
        }

        public string ChannelTrackingCode
        {
            get { return channelTrackingCode; }
        }

        /// <summary>
        /// Returns exactly what the constructor received; this class does no path checks.
        /// </summary>
        public string ApplicationPersistancePath
        {
            get { return applicationPersistancePath;}
        }

        public Carousel GetMainMenuCarousel(GameInstanceId gameId)
        {
            return ControllerRepository.GetCarouselControllerInstance().GetMainMenuCarousel(gameId);
        }

        public void Activate()
        {
            ControllerRepository.GetPlayerControllerInstance().ActivateBySms();
        }

        public void ResetPlayer()
        {
            ControllerRepository.GetPlayerControllerInstance().ResetPlayer();
        }

        /// <summary>
        /// Each typed getter forwards the key unchanged, so parsing and missing-key behaviour are
        /// decided by the config controller. Initialize instead parses the text itself with
        /// Convert.
        /// </summary>
        public string GetConfigValueText(string key)
        {
            return ControllerRepository.GetConfigControllerInstance().GetConfigValueText(key);
        }
        public int GetConfigValueInt(string key)
        {
            return ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(key);
        }
        public long GetConfigValueLong(string key)
        {
            return ControllerRepository.GetConfigControllerInstance().GetConfigValueLong(key);
        }
        public double GetConfigValueDouble(string key)
        {
            return ControllerRepository.GetConfigControllerInstance().GetConfigValueDouble(key);
        }
        public bool GetConfigValueBoolean(string key)
        {
            return ControllerRepository.GetConfigControllerInstance().GetConfigValueBoolean(key);
        }

        /// <summary>
        /// Opens given URL in web client
        /// </summary>
        public bool OpenURL(string url)
        {
            // Null or empty input returns false without calling Unity. Otherwise true means only
            // that the URL was passed on, since Application.OpenURL reports no outcome.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            UnityEngine.Application.OpenURL(url);
            return true;
        }

        public ServerTimeFormat TryGetServerTime(DateTime? dateTime, out DateTime serverTime)
        {
            // The returned ServerTimeFormat describes the result, and the converted time comes
            // back through the out parameter.
            return ControllerRepository.GetPlayerControllerInstance().GetServerTime(dateTime, out serverTime);
        }

        public string ShortDateFormat(DateTime dateTime)
        {
            // The fixed pattern puts a two-digit day first, then a two-digit month, then a
            // four-digit year, separated by slashes.
            return DateTimeUtils.FormatDate(dateTime, "dd/MM/yyyy");
        }
        #endregion
    }
}

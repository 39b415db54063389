using System;


namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Holds one shared instance of each controller. Most are created and initialized on first
    /// request. The core and resources controllers are never created here: they must be registered
    /// before anything that needs them, including ConfigController.Initialize.
    /// </summary>
    public class ControllerRepository
    {
        #region controllers
        private static CarouselController carouselController = null;
        private static ConfigController configController = null;
        private static volatile bool configControllerReady = false;
        private static CoreController coreController = null;
        private static DataController dataController = null;
        private static GameController gameController = null;
        private static GameFlowController gameFlowController = null;
        private static PaymentController paymentController = null;
        private static PlayerController playerController = null;
        private static QuestionController questionController = null;
        private static ResourcesController resourcesController = null;
        private static ScheduleController scheduleController = null;
        private static SettingsController settingsController = null;
        private static SmsController smsController = null;
        private static StorageController storageController = null;
        private static ThemeController themeController = null;
        private static WakeupController wakeupController = null;

		private static TestController testController = null;
        private static TimeSyncController timeSyncController = null;
        private static AsymmetricGameFlowController asymmetricGameFlowController = null;
        private static BasketController basketController = null;
        private static CampaignsController campaignsController = null;
        private static AssetCacheController assetCacheController = null;
        private static ContentsController contentsController = null;
        private static TriggerServicesController triggerServicesController = null;
        private static SoundCueController soundCueController = null;
        private static MigrationController migrationController = null;
        private static ARController arController = null;
        private static UtilityController utilityController = null;
        private static AnalyticsController analyticsController = null;
        #endregion

        /// <summary>
        /// All members are static, so an instance carries no state.
        /// </summary>
        public ControllerRepository()
        {
        }

        /* This object is used to synchronize threads during initialization*/
        private static readonly object padlock = new object();

        /// <summary>
        /// Gets the config controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static ConfigController GetConfigControllerInstance()
        {
            if (!configControllerReady)
            {
                // One lock guards every lazily created controller, so creating one blocks creating
                // any other. The lock is re-entrant for the same thread, which matters because
                // Initialize methods ask for other controllers. For example,
                // CarouselController.Initialize needs the config controller, which in turn needs
                // the resources controller.
                lock (padlock)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance while this one waited.
                    if (configController != null)
                    {
                        return configController;
                    }
                    // The field is assigned before Initialize runs. A nested request for the same
                    // controller during its own Initialize therefore returns this instance instead
                    // of building a second one.
                    configController = new ConfigController();
                    configController.Initialize();
                    configControllerReady = true;
                }
            }
            return configController;
        }

		/// <summary>
		/// Gets the test controller instance.
		/// </summary>
		/// <returns>The controller instance.</returns>
		public static TestController GetTestControllerInstance()
		{
			if (testController == null)
			{
				lock (padlock)
				{
					if (testController != null)
					{
						return testController;
					}
					testController = new TestController();
					testController.Initialize();
				}
			}
			return testController;
		}

        /// <summary>
        /// Gets the core controller instance.
        /// </summary>
        /// <returns>The core controller instance.</returns>
        public static CoreController GetCoreControllerInstance()
        {
            if (coreController == null)
            {
                /* It is okay not to apply the double lock here because it has to be registered first */
                throw new System.ApplicationException("Core Controller must be registered first");
            }

            return coreController;
        }

        /// <summary>
        /// Gets the resources controller instance.
        /// </summary>
        /// <returns>The resources controller instance.</returns>
        public static ResourcesController GetResourcesControllerInstance()
        {            
            if (resourcesController == null)
            {
                /* It is okay not to apply the double lock here because it has to be registered first */
                throw new System.ApplicationException("Resources Controller must be registered first");                
            }

            return resourcesController;
        }

        /// <summary>
        /// Register the specified core controller. Should be set once.
        /// </summary>
        /// <param name="coreController">Core.</param>
        public static void RegisterCoreController(CoreController coreController)
        {
            // A later call replaces the stored instance. References handed out earlier still point
            // at the old one.
            ControllerRepository.coreController = coreController;
        }

        /// <summary>
        /// Register the specified resources controller. Should be set once.
        /// </summary>
        /// <param name="resourcesController">Resources.</param>
        public static void RegisterResourcesController(ResourcesController resourcesController)
        {
            ControllerRepository.resourcesController = resourcesController;
        }

        /// <summary>
        /// Gets the data controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static DataController GetDataControllerInstance()
        {
            if (dataController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (dataController != null)
                    {
                        return dataController;
                    }
                    dataController = new DataController();
                    dataController.Initialize();
                }
            }
            return dataController;
        }

        /// <summary>
        /// Gets the game controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static GameController GetGameControllerInstance()
        {
            if (gameController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (gameController != null)
                    {
                        return gameController;
                    }
                    gameController = new GameController();
                    gameController.Initialize();
                }
            }
            return gameController;
        }
        /// <summary>
        /// Gets the payment controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static PaymentController GetPaymentControllerInstance()
        {
            if (paymentController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (paymentController != null)
                    {
                        return paymentController;
                    }
                    paymentController = new PaymentController();
                    paymentController.Initialize();
                }
            }
            return paymentController;
        }
        /// <summary>
        /// Gets the player controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static PlayerController GetPlayerControllerInstance()
        {
            if (playerController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (playerController != null)
                    {
                        return playerController;
                    }
                    playerController = new PlayerController();
                    playerController.Initialize();
                }
            }
            return playerController;
        }
        /// <summary>
        /// Gets the question controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static QuestionController GetQuestionControllerInstance()
        {
            if (questionController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (questionController != null)
                    {
                        return questionController;
                    }
                    questionController = new QuestionController();
                    questionController.Initialize();
                }
            }
            return questionController;
        }

        /// <summary>
        /// Gets the settings controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static SettingsController GetSettingsControllerInstance()
        {
            if (settingsController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (settingsController != null)
                    {
                        return settingsController;
                    }
                    settingsController = new SettingsController();
                    settingsController.Initialize();
                }
            }
            return settingsController;
        }

        /// <summary>
        /// Gets the schedule controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static ScheduleController GetScheduleControllerInstance()
        {
            if (scheduleController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (scheduleController != null)
                    {
                        return scheduleController;
                    }
                    scheduleController = new ScheduleController();
                    scheduleController.Initialize();
                }
            }
            return scheduleController;
        }

        /// <summary>
        /// Gets the sms controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static SmsController GetSmsControllerInstance()
        {
            if (smsController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (smsController != null)
                    {
                        return smsController;
                    }
                    smsController = new SmsController();
                    smsController.Initialize();
                }
            }
            return smsController;
        }

        /// <summary>
        /// Gets the storage controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static StorageController GetStorageControllerInstance()
        {
            if (storageController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (storageController != null)
                    {
                        return storageController;
                    }
                    storageController = new StorageController();
                    storageController.Initialize();
                }
            }
            return storageController;
        }
        /// <summary>
        /// Gets the theme controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static ThemeController GetThemeControllerInstance()
        {
            if (themeController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (themeController != null)
                    {
                        return themeController;
                    }
                    themeController = new ThemeController();
                    themeController.Initialize();
                }
            }
            return themeController;
        }

        /// <summary>
        /// Gets the wakeup controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static WakeupController GetWakeupControllerInstance()
        {
            if (wakeupController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (wakeupController != null)
                    {
                        return wakeupController;
                    }
                    wakeupController = new WakeupController();
                    wakeupController.Initialize();
                }
            }
            return wakeupController;
        }

        /// <summary>
        /// Gets the time sync controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static TimeSyncController GetTimeSyncControllerInstance()
        {
            if (timeSyncController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (timeSyncController != null)
                    {
                        return timeSyncController;
                    }
                    timeSyncController = new TimeSyncController();
                    timeSyncController.Initialize();
                }
            }
            return timeSyncController;
        }
        public static GameFlowController GetGameFlowControllerInstance()
        {
            if (gameFlowController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (gameFlowController != null)
                    {
                        return gameFlowController;
                    }
                    gameFlowController = new GameFlowController();
                    gameFlowController.Initialize();
                }
            }
            return gameFlowController;
        }


        /// <summary>
        /// Gets the carousel controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static CarouselController GetCarouselControllerInstance()
        {
            if (carouselController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (carouselController != null)
                    {
                        return carouselController;
                    }
                    // CarouselController.Initialize reads two config keys. Missing keys reach the
                    // core controller, so it must be registered before the first carousel request.
                    carouselController = new CarouselController();
                    carouselController.Initialize();
                }
            }
            return carouselController;
        }

        /// <summary>
        /// Gets the asymmetric game flow controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static AsymmetricGameFlowController GetAsymmetricGameFlowControllerInstance()
        {
            if (asymmetricGameFlowController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (asymmetricGameFlowController != null)
                    {
                        return asymmetricGameFlowController;
                    }
                    asymmetricGameFlowController = new AsymmetricGameFlowController();
                    asymmetricGameFlowController.Initialize();
                }
            }
            return asymmetricGameFlowController;
        }

        /// <summary>
        /// Gets the basket controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static BasketController GetBasketControllerInstance()
        {
            if (basketController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (basketController != null)
                    {
                        return basketController;
                    }
                    basketController = new BasketController();
                    basketController.Initialize();
                }
            }
            return basketController;
        }

        /// <summary>
        /// Gets the Campaigns controller instance.
        /// </summary>
        /// <returns>The controller instance.</returns>
        public static CampaignsController GetCampaignsControllerInstance()
        {
            if (campaignsController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (campaignsController != null)
                    {
                        return campaignsController;
                    }
                    campaignsController = new CampaignsController();
                    campaignsController.Initialize();
                }
            }
            return campaignsController;
        }

        /// <summary>
        /// Get the asset cache controller instance. This object will be used to create Assets from local
        /// (cached assets if they exists) or it will download and then cache the asset. It will cache an asset from resources
        /// if it is not already cached.
        /// </summary>
        /// <returns>The asset cache controller instance.</returns>
        public static AssetCacheController GetAssetCacheControllerInstance()
        {
            if (assetCacheController == null)
            {   
                /* Using double locking */
                lock (padlock)
                {
                    if (assetCacheController != null)
                    {
                        return assetCacheController;
                    }
                    assetCacheController = new AssetCacheController();
                    assetCacheController.Initialize();
                }
            }
            return assetCacheController;
        }

        /// <summary>
        /// Gets the contents controller instance.
        /// </summary>
        public static ContentsController GetContentsControllerInstance()
        {
            if (contentsController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (contentsController != null)
                    {
                        return contentsController;
                    }
                    // ContentsController.Initialize fetches five other controllers while this lock
                    // is held, creating any that do not exist yet.
                    contentsController = new ContentsController();
                    contentsController.Initialize();
                }
            }
            return contentsController;
        }

        /// <summary>
        /// Gets the trigger services controller instance.
        /// </summary>
        public static TriggerServicesController GetTriggerServicesControllerInstance()
        {
            if (triggerServicesController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (triggerServicesController != null)
                    {
                        return triggerServicesController;
                    }
                    triggerServicesController = new TriggerServicesController();
                    triggerServicesController.Initialize();
                }
            }
            return triggerServicesController;
        }

        /// <summary>
        /// Gets the sounds cue controller instance.
        /// </summary>
        /// <returns>The sound cue controller instance.</returns>
        public static SoundCueController GetSoundCueControllerInstance()
        {
            if (soundCueController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (soundCueController != null)
                    {
                        return soundCueController;
                    }
                    soundCueController = new SoundCueController();
                    soundCueController.Initialize();
                }
            }
            return soundCueController;
        }

        /// <summary>
        /// Gets the migration controller instance.
        /// </summary>
        /// <returns>The migration controller instance.</returns>
        public static MigrationController GetMigrationControllerInstance()
        {
            if (migrationController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (migrationController != null)
                    {
                        return migrationController;
                    }
                    migrationController = new MigrationController();
                    migrationController.Initialize();
                }
            }
            return migrationController;
        }

        /// <summary>
        /// Gets the ar controller instance.
        /// </summary>
        /// <returns>The ar controller instance.</returns>
        public static ARController GetARControllerInstance()
        {
            if (arController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (arController != null)
                    {
                        return arController;
                    }
                    arController = new ARController();
                    arController.Initialize();
                }
            }
            return arController;
        }

        /// <summary>
        /// Gets the utility controller instance.
        /// </summary>
        /// <returns>The utility controller instance.</returns>
        public static UtilityController GetUtilityControllerInstance()
        {
            if (utilityController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (utilityController != null)
                    {
                        return utilityController;
                    }
                    utilityController = new UtilityController();
                    utilityController.Initialize();
                }
            }
            return utilityController;
        }

        /// <summary>
        /// Gets the analytics controller instance.
        /// </summary>
        /// <returns>The analytics controller instance.</returns>
        public static AnalyticsController GetAnalyticsControllerInstance()
        {
            if (analyticsController == null)
            {
                /* Using double locking */
                lock (padlock)
                {
                    if (analyticsController != null)
                    {
                        return analyticsController;
                    }
                    analyticsController = new AnalyticsController();
                    analyticsController.Initialize();
                }
            }
            return analyticsController;
        }
    }
}

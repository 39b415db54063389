/*
 * Holds one lazily created instance of each COM type in a static field, handed out by one getter
 * per type. Each getter uses double-checked locking on a single shared padlock. A check outside
 * the lock skips locking once the field is set, and a second check inside it keeps two threads
 * from both creating the instance. The creating call runs Initialize while it still holds the
 * lock. Because every getter shares the padlock, creating one COM blocks the creation of any other
 * until it finishes.
 */
using UnityEngine;

namespace TaldeVex.Backend.Com
{
    /// <summary>
    /// Fields are private and assigned only inside these getters, so nothing outside can replace or
    /// clear a cached COM.
    /// </summary>
    public class COMRepository
    {
        /// <summary>
        /// One lock object is shared by all getters; it is static readonly, so every thread locks
        /// the same object. C# locks are reentrant, so an Initialize that calls another getter here
        /// on the same thread does not deadlock.
        /// </summary>
        private static readonly object padlock = new object();

        /////////////////////////////////////////////////////////////////////////////////
        // ACTIVATION COM
        private static ActivationCOM activationCOM;
        public static ActivationCOM GetActivationCOMInstance()
        {
            // Fast path: once the field is set, the lock is skipped entirely.
            if (null == activationCOM)
            {
                lock (padlock)
                {
                    // Checked again because another thread may have created the instance while
                    // this one waited for padlock.
                    if (null == activationCOM)
                    {
                        // The field is set before Initialize runs, and Initialize completes before
                        // the lock is released.
                        activationCOM = new ActivationCOM();
                        activationCOM.Initialize();
                    }
                }
            }
            // A caller may receive an instance that another thread created; the lock guards only
            // creation.
            return activationCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // PLAYER COM
        private static PlayerCom playerCom;
        public static PlayerCom GetPlayerComInstance()
        {
            if (null == playerCom)
            {
                lock (padlock)
                {
                    if (null == playerCom)
                    {
                        playerCom = new PlayerCom();
                        playerCom.Initialize();
                    }
                }
            }
            return playerCom;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // GAME INSTANCE COM
        private static GameInstanceCOM gameInstanceCOM;
        /// <summary>
        /// Creation also calls ControllerRepository.GetCoreControllerInstance from
        /// GameInstanceCOM.Initialize while padlock is held.
        /// </summary>
        public static GameInstanceCOM GetGameInstanceCOMInstance()
        {
            if (null == gameInstanceCOM)
            {
                lock (padlock)
                {
                    if (null == gameInstanceCOM)
                    {
                        gameInstanceCOM = new GameInstanceCOM();
                        gameInstanceCOM.Initialize();
                    }
                }
            }
            return gameInstanceCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // BASE QUESTION INSTANCE COM
        private static BaseQuestionInstanceCOM baseQuestionInstanceCOM;
        /// <summary>
        /// BaseQuestionInstanceCOM.Initialize only logs, so creating this one pulls in no
        /// controller.
        /// </summary>
        public static BaseQuestionInstanceCOM GetBaseQuestionInstanceCOMInstance()
        {
            if (null == baseQuestionInstanceCOM)
            {
                lock (padlock)
                {
                    if (null == baseQuestionInstanceCOM)
                    {
                        baseQuestionInstanceCOM = new BaseQuestionInstanceCOM();
                        baseQuestionInstanceCOM.Initialize();
                    }
                }
            }
            return baseQuestionInstanceCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // GAME RESULT INSTANCE COM
        private static GameResultInstanceCOM gameResultInstanceCOM;
        /// <summary>
        /// GameResultInstanceCOM.Initialize likewise only logs.
        /// </summary>
        public static GameResultInstanceCOM GetGameResultInstanceCOMInstance()
        {
            if (null == gameResultInstanceCOM)
            {
                lock (padlock)
                {
                    if (null == gameResultInstanceCOM)
                    {
                        gameResultInstanceCOM = new GameResultInstanceCOM();
                        gameResultInstanceCOM.Initialize();
                    }
                }
            }
            return gameResultInstanceCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // PAYMENT COM
        private static PaymentCOM paymentCOM;
        public static PaymentCOM GetPaymentCOMInstance()
        {
            if (null == paymentCOM)
            {
                lock (padlock)
                {
                    if (null == paymentCOM)
                    {
                        paymentCOM = new PaymentCOM();
                        paymentCOM.Initialize();
                    }
                }
            }
            return paymentCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // OPTIONS COM
        private static OptionsCOM optionsCOM;
        /// <summary>
        /// OptionsCOM.Initialize fetches the config controller here, and every Options property
        /// reads through that reference.
        /// </summary>
        public static OptionsCOM GetOptionsCOMInstance()
        {
            if (null == optionsCOM)
            {
                lock (padlock)
                {
                    if (null == optionsCOM)
                    {
                        optionsCOM = new OptionsCOM();
                        optionsCOM.Initialize();
                    }
                }
            }
            return optionsCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // SETTINGS COM
        private static SettingsCOM settingsCOM;
        public static SettingsCOM GetSettingsCOMInstance()
        {
            if (null == settingsCOM)
            {
                lock (padlock)
                {
                    if (null == settingsCOM)
                    {
                        settingsCOM = new SettingsCOM();
                        settingsCOM.Initialize();
                    }
                }
            }
            return settingsCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // MESSAGE COM
        private static MessageCOM messageCOM;
        /// <summary>
        /// MessageCOM.Initialize only logs.
        /// </summary>
        public static MessageCOM GetMessageCOMInstance()
        {
            if (null == messageCOM)
            {
                lock (padlock)
                {
                    if (null == messageCOM)
                    {
                        messageCOM = new MessageCOM();
                        messageCOM.Initialize();
                    }
                }
            }
            return messageCOM;
        }


        /////////////////////////////////////////////////////////////////////////////////
        // CAMPAIGN COM
        private static CampaignCOM campaignCOM;
        /// <summary>
        /// CampaignCOM.Initialize fetches the core controller while padlock is held.
        /// </summary>
        public static CampaignCOM GetCampaignCOMInstance()
        {
            if (null == campaignCOM)
            {
                lock (padlock)
                {
                    if (null == campaignCOM)
                    {
                        campaignCOM = new CampaignCOM();
                        campaignCOM.Initialize();
                    }
                }
            }
            return campaignCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // BASKET COM
        private static BasketCOM basketCOM;
        public static BasketCOM GetBasketCOMInstance()
        {
            if (null == basketCOM)
            {
                lock (padlock)
                {
                    if (null == basketCOM)
                    {
                        // Built and initialized in a local first, then stored. The unlocked check
                        // above keeps seeing null until Initialize has finished, and if Initialize
                        // throws, the field stays null, so the next call tries creation again.
                        BasketCOM created = new BasketCOM();
                        created.Initialize();
                        basketCOM = created;
                    }
                }
            }
            return basketCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // CONTENTUNLOCKED COM
        private static ContentUnlockedCOM contentUnlockedCOM;
        /// <summary>
        /// ContentUnlockedCOM.Initialize fetches the contents controller rather than the core one.
        /// </summary>
        public static ContentUnlockedCOM GetContentUnlockedCOMInstance()
        {
            if (null == contentUnlockedCOM)
            {
                lock (padlock)
                {
                    if (null == contentUnlockedCOM)
                    {
                        contentUnlockedCOM = new ContentUnlockedCOM();
                        contentUnlockedCOM.Initialize();
                    }
                }
            }
            return contentUnlockedCOM;
        }
        /////////////////////////////////////////////////////////////////////////////////
        // UTILITY COM
        private static UtilityCOM utilityCOM;
        public static UtilityCOM GetUtilityCOMInstance()
        {
            if (null == utilityCOM)
            {
                lock (padlock)
                {
                    if (null == utilityCOM)
                    {
                        utilityCOM = new UtilityCOM();
                        utilityCOM.Initialize();
                    }
                }
            }
            return utilityCOM;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // ANALYTICS COM
        private static AnalyticsCOM analyticsCOM;
        public static AnalyticsCOM GetAnalyticsCOMInstance()
        {
            if (null == analyticsCOM)
            {
                lock (padlock)
                {
                    if (null == analyticsCOM)
                    {
                        analyticsCOM = new AnalyticsCOM();
                        analyticsCOM.Initialize();
                    }
                }
            }
            return analyticsCOM;
        }
    }
}

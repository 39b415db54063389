/*
 * Keeps an in-memory cache of campaigns keyed by id, loads it from storage in Initialize and saves
 * it again after each change. Campaigns are filtered by the player's age, and their triggers are
 * registered or unregistered. Each pass builds a promo list and sends it to an ICommandListener as
 * a CampaignCommand, then fetches campaign assets and games. Initialize must run first.
 * InitCampaignsSynch then sends the first command from the cache or the configured defaults, and
 * schedules CampaignsSynchTask, which calls SynchCampaigns on a new thread and retries after
 * connectivity returns. Triggers reach UnlockContents, which either joins a game and records the
 * trigger in joinedGames for AwardPrizesForGame, or unlocks basket items.
 */
using TaldeVex.Core.Network;
using TaldeVex.Core.Task;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using System;
using System.Collections.Generic;
using System.Threading;

namespace TaldeVex.Core.Controller {
    /// <summary>
    /// Two locks guard the work. _padLock covers a full sync or post-activation refilter, and
    /// _triggersPadLock covers one trigger registration pass; the cache dictionary itself is read
    /// and written outside both.
    /// </summary>
    public class CampaignsController : BaseController {
        /// <summary>
        /// One storage entry holds the whole campaigns dictionary as a single object, written by
        /// PersistCampaigns and read by LoadCampignsCacheFromStore.
        /// </summary>
        private const string STORAGE_KEY_CAMPAIGNS_CACHE = "CampaignsController.Campaigns";

        /// <summary>
        /// Read in Initialize; its value replaces the 3600000 default before the resync task is
        /// scheduled.
        /// </summary>
        private const string CONFIG_KEY_CAMPAIGNS_RESYNCH_INTERVAL = "CampaignsController.Cache.ReSynch.IntervalInMillis";

        /// <summary>
        /// The config value is a list of campaign ids joined by DEFAULT_SEP, which
        /// BuildDefaultPromoCampaigns splits and resolves through the data controller.
        /// </summary>
        private const string CONFIG_KEY_DEFAULT_PROMO_CAMPAIGNS = "CampaignsController.DefaultPromo.Campiagns";

        /// <summary>
        /// Separator for the promo id list, so a value "12|40" yields the two ids "12" and "40".
        /// </summary>
        private const char DEFAULT_SEP = '|';

        /// <summary>
        /// A game trigger is dropped when triggerTime plus this is earlier than now. For example, a
        /// trigger stamped T and handled at T + 2.5 s is rejected, while one handled at T + 1.5 s
        /// starts the game.
        /// </summary>
        private const double TRIGGER_DELAY_THRESHOLD = 2000; //in millisecond

        /// <summary>
        /// Keyed by the ids in the server sync response; Initialize swaps this instance for the
        /// stored one when storage holds a dictionary of this type.
        /// </summary>
        private ConcurrentDictionary<long, Campaign> campaigns = new ConcurrentDictionary<long, Campaign>();

        /// <summary>
        /// Raw config text for the default promo ids, set in Initialize; an empty or null value
        /// means no default list can be built.
        /// </summary>
        private string promoCampaignText;

        /// <summary>
        /// Static, so the built list is shared by all instances. Every call shown here passes
        /// forceNew as false, so once non-null the list is returned as is; InitCampaignsSynch also
        /// reads this field directly.
        /// </summary>
        public static List<Campaign> defaultPromoCampaigns = null;
        
        /// <summary>
        /// True once a registration pass has run for the current cache. SynchCampaigns clears it on
        /// entry so that each successful sync registers again.
        /// </summary>
        private bool isTriggersRegistered = false;

        /// <summary>
        /// Makes migrationController.Migrate run at most once per instance, and only after triggers
        /// are registered and one sync has succeeded.
        /// </summary>
        private bool isMigrated = false;

        /// <summary>
        /// Set on the first successful sync and never cleared, so it means "has synced at least
        /// once".
        /// </summary>
        private bool synced = false;

        /// <summary>
        /// Fallback period for CampaignsSynchTask; Initialize overwrites it from config.
        /// </summary>
        private int campaignResynchInterval = 3600000; //in milliseconds
        /// <summary>
        /// _padLock serializes SynchCampaigns and the filtering after activation, and _triggersPadLock serializes trigger registration.
        /// </summary>
        private object _padLock = new object();
        /// <summary>
        /// Held only inside RegisterTriggersForCampaignsList. Some callers already hold _padLock
        /// and InitCampaignsSynch does not, so the order is always _padLock first when both are
        /// taken.
        /// </summary>
        private object _triggersPadLock = new object();
        /// <summary>
        /// All controller references stay null until Initialize resolves them, so no other method
        /// here works before it.
        /// </summary>
        private ContentsController contentsController;
        private StorageController storageController;
        private ScheduleController scheduleController;
        private ConfigController configController;
        private DataController dataController;
        private PlayerController playerController;
        private AssetCacheController assetCacheController;
        private BasketController basketController;
        private TriggerServicesController triggerServicesController;
        private CoreController coreController;
        private MigrationController migrationController;
        private ARController aRController;

        /// <summary>
        /// Checked by InitCampaignsSynch, which throws ApplicationException when Initialize has not
        /// run.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Maps a GameId to the trigger that joined that game. It stays null until UnlockContents
        /// first joins a game, and both game lookups return early while it is null.
        /// </summary>
        private Dictionary<long, CampaignTrigger> joinedGames;

        /// <summary>
        /// Stored by InitCampaignsSynch; SynchCampaigns and the scheduled task use the listener
        /// passed to them instead.
        /// </summary>
        private ICommandListener commandListener;

        public CampaignsController() {
        }

        /// <summary>
        /// Resolves every collaborator from ControllerRepository, restores the cached campaigns and
        /// reads config. It must precede InitCampaignsSynch and any trigger or lookup call.
        /// </summary>
        public override void Initialize() {
            CoreLogger.LogInfo(this, "Campaign Controller Initialized");
            contentsController = ControllerRepository.GetContentsControllerInstance();
            storageController = ControllerRepository.GetStorageControllerInstance();
            scheduleController = ControllerRepository.GetScheduleControllerInstance();
            configController = ControllerRepository.GetConfigControllerInstance();
            dataController = ControllerRepository.GetDataControllerInstance();
            playerController = ControllerRepository.GetPlayerControllerInstance();
            assetCacheController = ControllerRepository.GetAssetCacheControllerInstance();
            basketController = ControllerRepository.GetBasketControllerInstance();
            triggerServicesController = ControllerRepository.GetTriggerServicesControllerInstance();
            coreController = ControllerRepository.GetCoreControllerInstance();
            migrationController = ControllerRepository.GetMigrationControllerInstance();
            aRController = ControllerRepository.GetARControllerInstance();
            // When storage has nothing, or holds another type, the empty dictionary from the field
            // initializer is kept.
            ConcurrentDictionary<long, Campaign> cachedCampaigns = LoadCampignsCacheFromStore();
            if (cachedCampaigns != null) {
                campaigns = cachedCampaigns;
            }
            campaignResynchInterval = configController.GetConfigValueInt(CONFIG_KEY_CAMPAIGNS_RESYNCH_INTERVAL);
            promoCampaignText = configController.GetConfigValueText(CONFIG_KEY_DEFAULT_PROMO_CAMPAIGNS);

            initialized = true;
        }

        /// <summary>
        /// First sync pass, run from cache without contacting the server. It sends one
        /// CampaignCommand, starts asset downloads and schedules the periodic resync. Each call
        /// schedules another task.
        /// </summary>
        public void InitCampaignsSynch(ICommandListener commandListener) {
            CoreLogger.LogInfo(this, "Trying to Synchronize Campaigns");
            if (!initialized) {
                throw new ApplicationException("Campaign controller needs to be initialized first");
            }
            this.commandListener = commandListener;
                
            // An empty cache has nothing to filter, so the configured default promos are sent.
            // Both flags on the command are true only when the default list could be built.
            if (campaigns == null || campaigns.Count == 0) {                
                CoreLogger.LogDebug(this, "no campaigns found on the client. Sending Default Campaign Command");
                BuildDefaultPromoCampaigns(false);
                CampaignCommand campaignsCommand = new CampaignCommand(this, defaultPromoCampaigns, defaultPromoCampaigns!=null, defaultPromoCampaigns != null);
                commandListener.Process(campaignsCommand);

                // defaultPromoCampaigns may be null here; DownloadAllAssetsForCampaigns ignores
                // null or empty lists.
                DownloadAllAssetsForCampaigns(defaultPromoCampaigns);
            }
            else {
                ApplicationException applicationEx = null;
                List<Campaign> availableCampaigns = null;
                List<Campaign> filteredCampaigns = null;
                try {
                    // If filtering throws ApplicationException, availableCampaigns stays null and
                    // the exception rides on the command instead of escaping.
                    availableCampaigns = FilterCampaigns(new List<Campaign>(campaigns.Values),
                                                               playerController.Age, out filteredCampaigns);
                }
                catch (ApplicationException caex) {
                    CoreLogger.LogError(this, "Error Loading Campign Data from Storage. Exception is [" + caex + "]");
                    applicationEx = caex;
                }

                // Triggers are registered only for a player already activated on this client;
                // otherwise HandleCampaignsFilteringAfterActivation registers them later.
                if (playerController.IsActivatedOnClient()) {
                    isTriggersRegistered = true;
                    RegisterTriggersForCampaignsList(availableCampaigns);
                }

                // Sorts in place before promo selection; a null list is left alone.
                OrderCampaigns(availableCampaigns);
                List<Campaign> promoCampaigns;
                // Falls back to the default promos when no cached campaign has a promo running at
                // server time; includesPromos still reports false in that case.
                bool includesPromos = TryBuildPromoCampaignsList(availableCampaigns, out promoCampaigns);
                if (!includesPromos) {
                    promoCampaigns = BuildDefaultPromoCampaigns(false);
                }
                // The third argument reports whether any campaign survived filtering, the fourth
                // whether the promo list came from real campaigns rather than defaults.
                CampaignCommand campaignsCommand = new CampaignCommand(this, promoCampaigns, availableCampaigns != null && availableCampaigns.Count != 0, includesPromos);
                campaignsCommand.Exception = applicationEx;
                commandListener.Process(campaignsCommand);

                DownloadAllAssetsForCampaigns(availableCampaigns);
                // With no known age, restricted campaigns are fetched too, so their assets are
                // already present once an age arrives and refiltering unlocks them.
                if (!playerController.Age.HasValue) {
                    DownloadAllAssetsForCampaigns(filteredCampaigns);
                }
                // Writes the cache back, or clears storage if it is empty.
                PersistCampaigns();
            }

            // A new task is created for each call, and its constructor registers it as a network
            // listener.
            scheduleController.ScheduleTaskAtFixedRate(new CampaignsSynchTask(commandListener),
                           "CampaignsSynchTask", campaignResynchInterval);
        }

        /// <summary>
        /// Fetches server changes into the cache, then sends the listener a promo command and
        /// refreshes triggers, assets and games. It returns true unless the server fetch threw
        /// ApplicationException. Runs under _padLock so it never overlaps another sync or the
        /// post-activation refilter.
        /// </summary>
        public bool SynchCampaigns(ICommandListener commandListener) {
            lock (_padLock) {
                // The flag is reset on every sync so that, after a successful sync, the
                // registration below re-registers triggers for all available campaigns. If the
                // sync fails, it stays false until a later call.
                isTriggersRegistered = false;
                ApplicationException applicationEx = null;
                List<Campaign> campaignUpdates = null;
                List<Campaign> removedCampaigns = null;
                List<Campaign> restrictedCampaigns = null;
                bool isSuccess = false;
                try {
                    // This call changes the cache in place: returned campaigns are added or
                    // replaced, and removed ids are deleted before this line returns.
                    campaignUpdates = GetCampaignsUpdateFromServer(out removedCampaigns);

                    // Server changes are stored as soon as they arrive. The whole cache is stored
                    // again after the follow-up steps.
                    if (campaignUpdates != null && campaignUpdates.Count != 0) {
                        PersistCampaigns();
                    }
                    isSuccess = true;
                }
                catch (ApplicationException caex) {
                    CoreLogger.LogError(this, "There is an error synchronizing the campaigns. Exception is [" + caex + "]");
                    isSuccess = false;
                    applicationEx = caex;
                }

                if (isSuccess) {
                    // Marks that one sync has succeeded, which the migration check below needs.
                    synced = isSuccess;
                    List<Campaign> promoCampaigns = null;
                    
                    // Removed campaigns lose their triggers and their downloaded video first,
                    // using the objects taken from the cache before deletion.
                    UnregisterTriggersForCampaignsList(removedCampaigns);
                    RemoveVideoAssetsForCampaigns(removedCampaigns);
                    // Updated campaigns that now fail the age check have their triggers
                    // unregistered, and only the surviving updates have their assets downloaded
                    // below.
                    campaignUpdates = FilterCampaigns(campaignUpdates,
                                                            playerController.Age, out restrictedCampaigns);
                    UnregisterTriggersForCampaignsList(restrictedCampaigns);
                    // Promos and trigger registration use the whole filtered cache, not just this
                    // sync's updates; restrictedCampaigns from the line above is overwritten here.
                    List<Campaign> availableCampaigns = new List<Campaign>(campaigns.Values);
                    availableCampaigns = FilterCampaigns(availableCampaigns,
                                                               playerController.Age, out restrictedCampaigns);
                    bool includesPromos = false;
                    // When anything was added, replaced or removed, includesPromos is true even if
                    // no campaign has a live promo; the list then falls back to the defaults
                    // below. With no change at all, the default promos are sent with both flags
                    // false.
                    if ((campaignUpdates != null && campaignUpdates.Count > 0)
                       || (removedCampaigns != null && removedCampaigns.Count > 0)) {
                        TryBuildPromoCampaignsList(availableCampaigns, out promoCampaigns);
                        includesPromos = true;                       
                    }
                    if (promoCampaigns == null) {
                        promoCampaigns = BuildDefaultPromoCampaigns(false);
                    }
                    CampaignCommand campaignsCommand = new CampaignCommand(this, promoCampaigns,
                                                                           includesPromos, includesPromos);
                    campaignsCommand.Exception = applicationEx;
                    commandListener.Process(campaignsCommand);
                    // Sorting here affects only the order of the asset downloads that follow,
                    // because the command has already been sent.
                    OrderCampaigns(campaignUpdates);

                    // The flag was cleared at the top under the same lock and nothing sets it in
                    // between, so every successful sync re-registers triggers for all available
                    // campaigns.
                    if (!isTriggersRegistered) {
                        isTriggersRegistered = true;
                        RegisterTriggersForCampaignsList(availableCampaigns);
                    }
                    DownloadAllAssetsForCampaigns(campaignUpdates);
                    PersistCampaigns();
                    // Prefetches the next game for each GAME campaign in the full cache, not only
                    // the updated ones.
                    DownloadGamesForCampaigns(new List<Campaign>(campaigns.Values));
                }
                else {
                    // On failure, promos still come from the age-filtered cache, and the command
                    // carries the exception with both flags false.
                    List<Campaign> promoCampaigns;
                    TryBuildPromoCampaignsList(FilterCampaigns(new List<Campaign>(campaigns.Values), playerController.Age, 
                                                               out restrictedCampaigns), out promoCampaigns);
                    if (promoCampaigns == null) {
                        promoCampaigns = BuildDefaultPromoCampaigns(false); 
                    }
                    CampaignCommand campaignsCommand = new CampaignCommand(this, promoCampaigns, false, false);
                    campaignsCommand.Exception = applicationEx;
                    commandListener.Process(campaignsCommand);
                    DownloadGamesForCampaigns(new List<Campaign>(campaigns.Values));
                }
                // Only reachable after a successful sync, because the flag is cleared on entry and
                // set only in the success branch.
                if (isTriggersRegistered && !isMigrated && synced) {
                    isMigrated = true;
                    migrationController.Migrate();
                }
                return isSuccess;
            }
        }

        /// <summary>
        /// Called with the age before and after activation. It registers triggers if none are yet,
        /// runs the one-time migration, then unlocks and announces the campaigns that the new age
        /// newly allows.
        /// </summary>
        public void HandleCampaignsFilteringAfterActivation(int? oldAge, int newAge) {
            lock (_padLock) {
                List<Campaign> restrictedCampaigns = null;
                // This filters with the old age so restrictedCampaigns holds what was hidden before
                // activation. Refiltering that subset with newAge below yields the campaigns that
                // only the new age lets through.
                List<Campaign> availableCampaigns = FilterCampaigns(new List<Campaign>(campaigns.Values), oldAge, out restrictedCampaigns);
                // Registration uses the campaigns visible under oldAge; those that only newAge
                // permits are registered further down.
                if (!isTriggersRegistered) {
                    isTriggersRegistered = true;
                    RegisterTriggersForCampaignsList(availableCampaigns);
                }
                if (isTriggersRegistered && !isMigrated && synced) {
                    isMigrated = true;
                    migrationController.Migrate();
                }
                // The registration above may already have cleared NewPlayer, so this branch can run
                // in the same call that first registered triggers.
                if (!playerController.NewPlayer) {
                    CoreLogger.LogInfo(this, "Trying to refilter campaigns after registeration");
                    List<Campaign> newAgeRestrictedCampaigns;
                    // newAvCampaigns holds the campaigns restricted under oldAge that pass newAge.
                    // For example, with cache A, B and C and only B hidden under oldAge,
                    // restrictedCampaigns is [B], and newAvCampaigns is [B] if B passes newAge.
                    // When nothing was hidden, the input is null, the result is null and no
                    // command is sent.
                    List<Campaign> newAvCampaigns = FilterCampaigns(restrictedCampaigns, newAge, out newAgeRestrictedCampaigns);
                    List<Campaign> refilteredNewCampaigns = FilterCampaigns(new List<Campaign>(campaigns.Values), newAge, out restrictedCampaigns);
                    if (newAvCampaigns != null) {
                        List<Campaign> promoCampaigns;
                        // includesPromos reflects only the newly allowed campaigns, while the
                        // promo list sent comes from everything visible under newAge.
                        bool includesPromos = TryBuildPromoCampaignsList(newAvCampaigns, out promoCampaigns);
                        promoCampaigns = null;
                        TryBuildPromoCampaignsList(refilteredNewCampaigns, out promoCampaigns);
                        if (promoCampaigns == null) {
                            promoCampaigns = BuildDefaultPromoCampaigns(false);
                        }
                        CampaignCommand campaignsCommand = new CampaignCommand(this, promoCampaigns,
                                                                               true, includesPromos);
                        commandListener.Process(campaignsCommand);

                        // NewPlayer is raised for this pass so that ONDOWNLOAD timed campaigns
                        // among the newly allowed ones can unlock. It is forced back to false
                        // afterwards.
                        playerController.NewPlayer = true;
                        RegisterTriggersForCampaignsList(newAvCampaigns);
                        playerController.NewPlayer = false;
                        DownloadAllAssetsForCampaigns(newAvCampaigns);
                        PersistCampaigns();
                    }
                }
            }
        }

        /// <summary>
        /// For each content of each given campaign, asks the contents controller to remove its
        /// video assets; null lists, empty lists and campaigns without contents are skipped.
        /// </summary>
        private void RemoveVideoAssetsForCampaigns(List<Campaign> campaigns) {
            if (campaigns != null && campaigns.Count != 0) {
                foreach (Campaign campaign in campaigns) {
                    if (campaign.Contents != null) {
                        foreach (Content content in campaign.Contents.Values) {
                            contentsController.RemoveContentVideoAssets(content);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Video counterpart of GetContentAssets. DownloadAllAssetsForCampaigns runs it on its own
        /// thread so it does not block the caller.
        /// </summary>
        private void DownloadVideoAssetsForCampaigns(List<Campaign> campaigns) {
            if (campaigns != null && campaigns.Count != 0) {
                foreach (Campaign campaign in campaigns) {
                    if (campaign.Contents != null) {
                        foreach (Content content in campaign.Contents.Values) {
                            contentsController.GetContentVideoAssets(content);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy of the input without the age-restricted campaigns, keeping the order.
        /// Those removed go to removedCampaigns, which stays null when none are. Null or empty
        /// input returns null with removedCampaigns null. The input list itself is not changed.
        /// </summary>
        private List<Campaign> FilterCampaigns(List<Campaign> campaigns, int? age, out List<Campaign> removedCampaigns) {
            CoreLogger.LogDebug(this, "Trying filter campaigns based on age [" + (!age.HasValue ? "null" : age.Value.ToString()) + "]");
            removedCampaigns = null;
            if (campaigns == null || (campaigns.Count < 1)) {
                return null;
            }
            List<Campaign> campaignList = new List<Campaign>(campaigns);
            foreach (Campaign campaign in campaigns) {
                if (IsAgeRestrictedCampaign(campaign, age)) {
                    campaignList.Remove(campaign);
                    if (removedCampaigns == null) {
                        removedCampaigns = new List<Campaign>();
                    }
                    removedCampaigns.Add(campaign);
                }
            }

            return campaignList;
        }

        /// <summary>
        /// A campaign is restricted as soon as one of its contents has an AgeLimit that the given
        /// age fails; campaigns with no contents are never restricted.
        /// </summary>
        private bool IsAgeRestrictedCampaign(Campaign campaign, int? age) {
            if (campaign != null && campaign.Contents != null && campaign.Contents.Count > 0) {
                CoreLogger.LogInfo(this, "Checking for Age Restriction for campaign [" + campaign + "]");
                foreach (Content content in campaign.Contents.Values) {
                    if (content.AgeLimit != null && !content.AgeLimit.Passes(age)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the core controller for the next game of each GAME campaign with a non-zero GameId.
        /// </summary>
        private void DownloadGamesForCampaigns(List<Campaign> campaigns) {
            if (campaigns == null || campaigns.Count == 0) {
                return;
            }

            foreach (Campaign campaign in campaigns) {
                if (campaign.CampaignType == CampaignType.GAME && campaign.GameId != 0) {
                    coreController.GetNextGame(campaign.GameId, GameCategory.CinimeOndemand);
                }
            }
        }

        /// <summary>
        /// Resolves a game back to its campaign through the trigger recorded when UnlockContents
        /// joined it. It returns null if no game was joined, the GameId is unknown, or the campaign
        /// is gone or not a GAME campaign.
        /// </summary>
        public Campaign GetCampaignForGameId(long gameId) {
            CoreLogger.LogInfo(this, "Trying to Retrieve Campaign for game with gameId = [" + gameId + "]");
            if (joinedGames == null) {
                CoreLogger.LogWarning(this, "Joined Game List is Empty Cannot Match the Game to a campaign");
                return null;
            }
            
            CampaignTrigger trigger = null;
            if (!joinedGames.TryGetValue(gameId, out trigger) || trigger == null) {
                CoreLogger.LogError(this, "Joined Game List does not contain Matching campaign");
                return null;
            }

            Campaign campaign = null;
            if (trigger.CampaignId != 0 && campaigns.TryGetValue(trigger.CampaignId, out campaign)
                    && campaign != null && campaign.CampaignType == CampaignType.GAME) {
                return campaign;
            }

            return null;
        }

        /// <summary>
        /// Uses actualTrigger when given, as the migration path does, and otherwise the trigger
        /// stored in joinedGames. It then hands the answers to the basket controller for the
        /// matching GAME campaign.
        /// </summary>
        public void AwardPrizesForGame(long gameId, List<Answer> playerAnswers, DateTime triggerTime, CampaignTrigger actualTrigger) {
            CoreLogger.LogInfo(this, "Trying to award prices for game with gameId = [" + gameId + "]");
            CampaignTrigger trigger = actualTrigger;
            if (trigger == null) {
                if (joinedGames == null) {
                    CoreLogger.LogWarning(this, "Joined Game List is Empty Cannot Match the Game to a campaign");
                    return;
                }

                if (!joinedGames.TryGetValue(gameId, out trigger) || trigger == null) {
                    CoreLogger.LogError(this, "Joined Game List does not contain Matching campaign");
                    return;
                }
            }

            Campaign campaign = null;
            if (trigger.CampaignId != 0 && campaigns.TryGetValue(trigger.CampaignId, out campaign)
                    && campaign != null && campaign.CampaignType == CampaignType.GAME) {
                basketController.UnlockBasketItemsForGame(campaign, trigger, triggerTime, playerAnswers);
                
            }
            else {
                CoreLogger.LogError(this, "Matching Joined Game Campaign not found for gameId = [" + gameId + "]");
            }
        }     

        /// <summary>
        /// Non-timed campaigns register their triggers, and TIMED campaigns are unlocked right
        /// away. Clearing NewPlayer at the end confines ONDOWNLOAD unlocks to the first pass after
        /// the player becomes new. Null or empty input returns before NewPlayer is touched.
        /// </summary>
        private void RegisterTriggersForCampaignsList(List<Campaign> campaigns) {
            lock (_triggersPadLock) {
                if (campaigns == null || campaigns.Count == 0) {
                    return;
                }

                foreach (Campaign campaign in campaigns) {
                    if (campaign.CampaignType != CampaignType.TIMED) {
                        RegisterTriggersForCampaign(campaign);
                    }
                    else {
                        UnlockTimedCampaign(campaign);
                    }
                }

                if (playerController.NewPlayer) {
                    playerController.NewPlayer = false;
                }
            }
        }

        /// <summary>
        /// Only the first trigger is considered. An ONDOWNLOAD trigger unlocks only for a new
        /// player with no migration data who has not been migrated; any other type unlocks every
        /// time this runs.
        /// </summary>
        private void UnlockTimedCampaign(Campaign campaign) {
            CoreLogger.LogInfo(this, "Trying to unlock timed campaign [" + campaign + "]");
            if (campaign != null && campaign.Triggers != null && campaign.Triggers.Count > 0) {
                CampaignTrigger trigger = campaign.Triggers[0];
                if(trigger.TriggerType == TriggerType.ONDOWNLOAD) {
                    if(playerController.NewPlayer && string.IsNullOrEmpty(playerController.MigrationData)
                       && playerController.DataMigrated == false) {
                        UnlockContents(campaign.CampaignId, campaign.Triggers[0], DateTime.Now);
                    }
                }
                else {
                    UnlockContents(campaign.CampaignId, campaign.Triggers[0], DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Triggers are registered in order until an ALWAYS or ONDOWNLOAD trigger is met, which
        /// unlocks through UnlockTimedCampaign and ends the loop. Triggers after it are not
        /// registered. AR triggers of type VUPHORIA go to the AR controller and to the trigger
        /// service.
        /// </summary>
        private void RegisterTriggersForCampaign(Campaign campaign) {
            if (campaign != null && campaign.Triggers != null && campaign.Triggers.Count > 0) {
                foreach (var trigger in campaign.Triggers) {
                    if (trigger.TriggerType != TriggerType.ALWAYS && trigger.TriggerType != TriggerType.ONDOWNLOAD ) {
                        if(trigger.TriggerType == TriggerType.AR && trigger.ArType == ARType.VUPHORIA) {
                            aRController.TryRegisterTrigger(trigger);
                        }
                        triggerServicesController.RegisterTrigger(trigger);
                    }
                    else{
                        UnlockTimedCampaign(campaign);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Null or empty input does nothing; otherwise each campaign's triggers are unregistered
        /// one by one.
        /// </summary>
        private void UnregisterTriggersForCampaignsList(List<Campaign> campaigns) {
            if (campaigns == null || campaigns.Count == 0) {
                return;
            }

            foreach (Campaign campaign in campaigns) {
                UnregisterTriggersForCampaign(campaign);
            }
        }

        /// <summary>
        /// Every trigger is removed from the trigger service, and AR triggers of type VUPHORIA are
        /// also removed from the AR controller.
        /// </summary>
        private void UnregisterTriggersForCampaign(Campaign campaign) {
            if (campaign != null && campaign.Triggers != null && campaign.Triggers.Count > 0) {
                foreach (var trigger in campaign.Triggers) {
                    triggerServicesController.UnregisterTrigger(trigger);
                    if(trigger.TriggerType == TriggerType.AR && trigger.ArType == ARType.VUPHORIA) {
                        aRController.TryUnregisterTrigger(trigger);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the campaigns whose promo window strictly contains the player controller's server
        /// time, then sorts them. It returns false and a null list when none qualify or the input
        /// is empty. For example, a promo from 10:00 to 12:00 qualifies at 11:00 but not at exactly
        /// 10:00.
        /// </summary>
        private bool TryBuildPromoCampaignsList(List<Campaign> campaignsList, out List<Campaign> featuredCampaigns) {
            CoreLogger.LogInfo(this, "Trying to Build Promo Campign List");
            featuredCampaigns = null;
            if(campaignsList != null && campaignsList.Count > 0) {
                DateTime serverTime;
                ServerTimeFormat format = playerController.GetServerTime(null, out serverTime);
                foreach(Campaign campaign in campaignsList) {
                    if(campaign != null && campaign.HasPromo && campaign.PromoStartDate < serverTime && campaign.PromoEndDate > serverTime) {
                        if(featuredCampaigns == null) {
                            featuredCampaigns = new List<Campaign>();
                        }
                        featuredCampaigns.Add(campaign);
                    }
                }
                OrderCampaigns(featuredCampaigns);
                return featuredCampaigns != null;
            }
            return false;
        }

        /// <summary>
        /// Returns the shared list when it is already built. Otherwise it resolves each configured
        /// id through the data controller, skipping ids not found. If none resolve, the result is
        /// an empty list, not null. Empty config returns null and leaves any earlier list
        /// unchanged.
        /// </summary>
        private List<Campaign> BuildDefaultPromoCampaigns(bool forceNew) {
            CoreLogger.LogInfo(this, "Building Default Promo Campaign List using forceNew [" + forceNew + "]");
            if (!forceNew && defaultPromoCampaigns != null) {
                CoreLogger.LogInfo(this, "Default Promo Campaign is already built");
                return defaultPromoCampaigns;
            }

            if (string.IsNullOrEmpty(promoCampaignText)) {
                CoreLogger.LogInfo(this, "Default Promo Campaign Text is Empty cannot built the defualt promo campaigns");
                return null;
            }

            defaultPromoCampaigns = new List<Campaign>();
            Campaign foundCampaign = null;
            string[] campaignIds = promoCampaignText.Split(DEFAULT_SEP);
            foreach (string campaignId in campaignIds) {
                foundCampaign = dataController.GetCampaign(campaignId);
                if (foundCampaign != null) {
                    defaultPromoCampaigns.Add(foundCampaign);
                }
            }
            OrderCampaigns(defaultPromoCampaigns);
            return defaultPromoCampaigns;
        }

        /// <summary>
        /// Sends the current cache to the data controller and applies the response. A non-null
        /// value is added or replaced and listed as an update; a null value deletes that id, and
        /// the cached campaign is reported as removed. For example, {5: c5, 7: null} with 7 cached
        /// gives updates [c5] and removed [old 7]. A null response returns null, and the sync still
        /// counts as a success.
        /// </summary>
        private List<Campaign> GetCampaignsUpdateFromServer(out List<Campaign> removedCampaigns) {
            Dictionary<long, Campaign> serverDataCampaigns = dataController.GetCampaignsSynchData(playerController.GetApplicationId(),
                                                                           new List<Campaign>
                                                                                            (campaigns.Values));
            List<Campaign> campaignUpdates = null;
            removedCampaigns = null;

            if (serverDataCampaigns != null) {
                campaignUpdates = new List<Campaign>();
                foreach (KeyValuePair<long, Campaign> entry in serverDataCampaigns) {
                    if (entry.Value != null) {
                        campaignUpdates.Add(entry.Value);
                        campaigns.AddOrReplace(entry.Key, entry.Value);
                    }
                    else {
                        Campaign removedCampaign = null;                        
                        if (campaigns.TryGetValue(entry.Key, out removedCampaign)
                            && removedCampaign != null) {
                            if (removedCampaigns == null) {
                                removedCampaigns = new List<Campaign>();
                            }
                            removedCampaigns.Add(removedCampaign);
                        }
                        campaigns.Remove(entry.Key);
                    }
                }
            }
            return campaignUpdates;
        }         

        /// <summary>
        /// Sorts in place with the comparer from Campaign.SortCampaigns, so every caller sees the
        /// new order in its own list.
        /// </summary>
        private void OrderCampaigns(List<Campaign> campaigns) {
            CoreLogger.LogInfo(this, "Ordering the campaign list");
            if (campaigns == null) {
                return;
            }
            campaigns.Sort(Campaign.SortCampaigns());
        }

        /// <summary>
        /// Images, content assets and AR assets are fetched on the calling thread. Video assets
        /// then start on a new thread that walks the same list instance.
        /// </summary>
        private void DownloadAllAssetsForCampaigns(List<Campaign> campaigns) {
            if (campaigns != null && campaigns.Count != 0) {
                foreach (Campaign campaign in campaigns) {
                    DownloadAllAssetsForCampaign(campaign);
                }
                new Thread(() => DownloadVideoAssetsForCampaigns(campaigns)).Start();
            }
        }

        /// <summary>
        /// Fills the campaign's own images, fetches assets for each content, and downloads the
        /// asset of every AR trigger.
        /// </summary>
        private void DownloadAllAssetsForCampaign(Campaign campaign) {
            if (campaign != null) {
                CoreLogger.LogInfo(this, "Trying to download Assets for Campaign with campaignId [" + campaign.CampaignId + "]");
                GetCampaignAssets(campaign);
                if (campaign.Contents != null) {
                    foreach (Content content in campaign.Contents.Values) {
                        contentsController.GetContentAssets(content);
                    }
                }

                if (campaign.Triggers != null && campaign.Triggers.Count > 0) {
                    foreach (CampaignTrigger trigger in campaign.Triggers) {
                        if (trigger.TriggerType == TriggerType.AR) {
                            aRController.DownloadAssetForTrigger(trigger);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the id up in the cache; an unknown id does nothing.
        /// </summary>
        private void DownloadAllAssetsForCampaign(long campaignId) {
            Campaign campaign = null;
            if (campaigns.TryGetValue(campaignId, out campaign)) {
                DownloadAllAssetsForCampaign(campaign);
            }
        }

        /// <summary>
        /// Public entry to fetch only the campaign-level images of a cached campaign; an unknown id
        /// does nothing.
        /// </summary>
        public void GetCampaignAssetsById(long campaignId) {
            Campaign campaign = null;
            if (campaigns.TryGetValue(campaignId, out campaign)) {
                GetCampaignAssets(campaign);
            }
        }

        /// <summary>
        /// An image is loaded only when it has a name and no data yet, so repeat calls skip loaded
        /// assets. The loaded object replaces the field on the cached campaign. The game background
        /// is fetched only for GAME campaigns.
        /// </summary>
        private void GetCampaignAssets(Campaign campaign) {
            if (campaign != null) {
                CoreLogger.LogDebug(this, "Trying to download assets for Campaign with CampaignId ["
                                    + campaign.CampaignId + "]");
                if (campaign.Logo != null && !string.IsNullOrEmpty(campaign.Logo.Name) && campaign.Logo.Data == null) {
                    campaign.Logo = assetCacheController.LoadFromResourceOrCacheOrDownload(campaign.Logo.Name, AssetType.IMAGE);
                }

                if (campaign.HeaderImage != null && !string.IsNullOrEmpty(campaign.HeaderImage.Name)
                    && campaign.HeaderImage.Data == null) {
                    campaign.HeaderImage = assetCacheController.LoadFromResourceOrCacheOrDownload(campaign.HeaderImage.Name, AssetType.IMAGE);
                }

                if (campaign.CampaignType == CampaignType.GAME && campaign.GameBackground != null && !string.IsNullOrEmpty(campaign.GameBackground.Name)
                    && campaign.GameBackground.Data == null) {
                    campaign.GameBackground = assetCacheController.LoadFromResourceOrCacheOrDownload(campaign.GameBackground.Name, AssetType.IMAGE);
                }
            }
        }

        /// <summary>
        /// Fetches assets for a single content; nothing happens when the campaign or content cannot
        /// be found.
        /// </summary>
        public void GetContentAssets(long campaignId, long contentId) {
            Content content = GetContent(campaignId, contentId);
            if (content != null) {
                contentsController.GetContentAssets(content);
            }
        }

        /// <summary>
        /// Returns null when the campaign is not cached or has no content with that id.
        /// </summary>
        public Content GetContent(long campaignId, long contentId) {
            Content content = null;
            Campaign campaign = null;
            if (campaigns.TryGetValue(campaignId, out campaign) && campaign != null) {
                campaign.Contents.TryGetValue(contentId, out content);
            }

            return content;
        }

        /// <summary>
        /// Handles a fired trigger. A null or unknown campaign id is logged and ignored. A GAME
        /// campaign either awards migrated answers directly or joins its game, subject to
        /// activation and timing checks. Any other campaign with contents unlocks basket items.
        /// </summary>
        public void UnlockContents(long? campaignId, CampaignTrigger trigger, DateTime triggerTime) {
            CoreLogger.LogInfo(this, "New Trigger [" + trigger + "] is received for Campaign with Id ["
                         + (!campaignId.HasValue ? string.Empty : campaignId.ToString()) + "]");

            Campaign campaign = null;
            if (!campaignId.HasValue || !campaigns.TryGetValue(campaignId.Value, out campaign) || campaign == null) {
                CoreLogger.LogError(this, "A trigger is recieved without a campaignId associated with it");
                return;
            }

            if (campaign.Contents != null) {
                if (campaign.CampaignType == CampaignType.GAME) {
                    // Migration events skip the activation and timing checks and award prizes
                    // right away with the trigger passed in.
                    if (trigger.ActualEvent is MigrationEvent) {
                        CoreLogger.LogError(this, "Event is a migration Event. Directly unlocking contents");
                        AwardPrizesForGame(campaign.GameId, ((MigrationEvent)trigger.ActualEvent).PlayerAnswers, triggerTime, trigger);
                        return;
                    }
                    if (!playerController.IsActivatedOnClient()) {
                        CoreLogger.LogError(this, "Player not activated not starting the game. Cannot start the game.");
                        return;
                    }
                    // Uses TRIGGER_DELAY_THRESHOLD; late triggers are dropped without joining the
                    // game or recording it.
                    if (triggerTime.AddMilliseconds(TRIGGER_DELAY_THRESHOLD) < DateTime.Now) {
                        CoreLogger.LogWarning(this, "Too late to start the game. Not starting the game.");
                        return;
                    }
                    if (campaign.GameId != 0) {
                        if (joinedGames == null) {
                            joinedGames = new Dictionary<long, CampaignTrigger>();
                        }
                        // The join is requested first and the trigger recorded after, so
                        // AwardPrizesForGame can later match this GameId.
                        coreController.JoinGame(campaign.GameId, (GameFormat.GetGameFormat(GameCategory.CinimeOndemand)));
                        // Entries are only ever set here and never removed in this class. A
                        // repeat trigger for the same GameId replaces the earlier entry.
                        joinedGames[campaign.GameId] = trigger;
                    }
                    else {
                        CoreLogger.LogError(this, "Game Campaign doesn't have a Game Id. Cannot start the game.");
                        // Unlike the other failure cases here, a GAME campaign without a GameId
                        // raises NoGameException to the caller instead of returning.
                        throw new NoGameException("Game Campaign doesn't have a Game Id");
                    }
                }
                else {
                    // Campaigns whose Contents is null are skipped silently by the check above.
                    basketController.UnlockBasketItemsForCampaign(campaign, trigger, triggerTime);
                }
            }
        }

        /// <summary>
        /// Returns null when the id is not cached.
        /// </summary>
        public Campaign GetCampaignById(long campaignId) {
            Campaign campaign = null;
            campaigns.TryGetValue(campaignId, out campaign);
            return campaign;
        }

        /// <summary>
        /// An empty cache removes the stored entry rather than saving an empty dictionary, so the
        /// next Initialize keeps its fresh empty one.
        /// </summary>
        private void PersistCampaigns() {
            CoreLogger.LogDebug(this, "Trying to Store Campaigns");
            if (campaigns.Count == 0) {
                CoreLogger.LogDebug(this, "Campaings Cache is empty. Clearing the Storage just in case");
                ClearCampaignsCacheStore();
            }
            else {
                storageController.SetValue(STORAGE_KEY_CAMPAIGNS_CACHE, campaigns);
            }
        }

        /// <summary>
        /// Returns the stored dictionary only if it is exactly this dictionary type; anything else
        /// is treated as no cache.
        /// </summary>
        private ConcurrentDictionary<long, Campaign> LoadCampignsCacheFromStore() {
            object cachedCampaigns = storageController.GetValue(STORAGE_KEY_CAMPAIGNS_CACHE);
            if (cachedCampaigns != null && cachedCampaigns is ConcurrentDictionary<long, Campaign>) {
                return(ConcurrentDictionary<long, Campaign>)cachedCampaigns;
            }
            return null;
        }

        /// <summary>
        /// Removes only the campaigns entry from storage.
        /// </summary>
        private void ClearCampaignsCacheStore() {
            CoreLogger.LogDebug(this, "Trying to Remove Campaign Cache from Storage");
            storageController.RemoveValue(STORAGE_KEY_CAMPAIGNS_CACHE);
        }

        /// <summary>
        /// Scheduled unit that runs SynchCampaigns on a new thread and tracks whether a sync is
        /// still owed. It listens for network events so a sync missed while offline runs when the
        /// connection returns.
        /// </summary>
        private class CampaignsSynchTask : INetworkEventListener, ITask {
            /// <summary>
            /// Static, so the pending state is shared by every task instance. Execute sets it, and
            /// a successful sync clears it.
            /// </summary>
            public static bool synchPending = false;

            private readonly ICommandListener commandListener;

            private CampaignsController campaignsController;

            /// <summary>
            /// Per instance, so runs of one task are serialized, but separate task instances do not
            /// wait on each other.
            /// </summary>
            private object _padLock = new object();

            /// <summary>
            /// Captures the listener, resolves the controller through the repository, and
            /// subscribes to network events for the life of the task.
            /// </summary>
            public CampaignsSynchTask(ICommandListener commandListener) {
                this.commandListener = commandListener;
                campaignsController = ControllerRepository.GetCampaignsControllerInstance();
                NetworkEventHandler.GetNetworkEventHandlerInstance().AddNetworkEventListener(this);
            }

            /// <summary>
            /// Static connectivity flag updated by the network callbacks; it starts true, so the
            /// first run tries to sync.
            /// </summary>
            public static bool connectedToInternet = true;

            /// <summary>
            /// Marks a sync as owed and starts it on a new thread. It returns true at once, before
            /// the sync finishes.
            /// </summary>
            public bool Execute() {
                synchPending = true;
                SynchCampaigns(commandListener);
                return true;
            }

            private void SynchCampaigns(ICommandListener commandListener) {
                new Thread(() => _SynchCampaigns(commandListener)).Start();
            }

            /// <summary>
            /// Rechecks the flag under the lock, so a queued thread whose sync was already
            /// completed returns without syncing again. While offline the sync stays pending. For
            /// example, a tick while offline leaves it true, and the next connect event starts a
            /// thread whose successful sync clears it.
            /// </summary>
            private void _SynchCampaigns(ICommandListener commandListener) {
                lock (_padLock) {
                    if (!synchPending) {
                        return;
                    }
                    if (connectedToInternet) {
                        synchPending = !campaignsController.SynchCampaigns(commandListener);
                    }
                    else {
                        synchPending = true;
                    }
                }
            }

            /// <summary>
            /// Records the connection and, if a sync is owed, starts one on a new thread.
            /// </summary>
            public void OnInternetConnect(NetworkEvent networkEvent) {
                connectedToInternet = true;
                if (synchPending) {
                    SynchCampaigns(commandListener);
                }
            }

            /// <summary>
            /// Only records the disconnect; a sync already running is not stopped.
            /// </summary>
            public void OnInternetDisconnect(NetworkEvent networkEvent) {
                connectedToInternet = false;
            }
        }

    }
}

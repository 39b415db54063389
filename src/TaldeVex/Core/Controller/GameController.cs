/*
 * Manages the game instances that the other controllers read, keeping them in an in-memory cache
 * that is saved to storage under one key and reloaded on initialization. GetGameInstance is the
 * hub of the controller. On a cache miss it either builds a local practice game (negative ids or
 * practice formats) or downloads the game through the data controller. It then caches the game,
 * fetches its prize and picture assets and persists the cache. Nearly every accessor resolves its
 * game through GetGameInstance. A scheduled cleaner task removes games whose server end time,
 * shifted by the player's server offset, has passed. Server times are converted to client time
 * with that same offset.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Task;
using TaldeVex.Domain.Exception;

namespace TaldeVex.Core.Controller {
    public class GameController : BaseController {
		
		/// <summary>
		/// Practice games carry negative ids, because IsPracticeGame treats any GameId below zero
		/// as practice. The config id of every locally built practice game is set to this value.
		/// </summary>
		public const long PRACTICE_GAME_CONFIG_ID = -1;
    	/// <summary>
    	/// There are three fixed practice ids, one per practice format. CreatePracticeGameInstance
    	/// stamps one of them on each practice game it builds, so each format has at most one cache
    	/// entry.
    	/// </summary>
    	public static readonly GameInstanceId SCHEDULED_PRACTICE_GAME_INSTANCE_ID = new GameInstanceId(-100L, GameType.SCHEDULED);
    	public static readonly GameInstanceId ASYMMETRIC_PRACTICE_GAME_INSTANCE_ID = new GameInstanceId(-200L, GameType.ONDEMAND);
    	public static readonly GameInstanceId SYMMETRIC_PRACTICE_GAME_INSTANCE_ID = new GameInstanceId(-300L, GameType.ONDEMAND);

		private const string CONFIG_KEY_GAME_GROUP_ID = "GameController.GameGroupId";
		private const string CONFIG_KEY_GAME_GET_READY_OFFSET_DURATION = "GameController.GameGetReadyOffsetDuration";

        private const string STORAGE_KEY_GAME_INSTANCE_CACHE = "GameController.GameInstanceCache";
		
		/// <summary>
		/// The delay in milliseconds between caching a practice game and its start time, which is
		/// set from DateTime.Now.
		/// </summary>
		private const double PRACTICE_GAME_START_OFFSET = 100.0;
		public const double SYMMETRIC_GAME_START_OFFSET = 1000.0;
		
		/// <summary>
		/// These milliseconds are added at the end of every non-practice game length to leave time
		/// for the winning screen.
		/// </summary>
		private const long GAMEINSTANCE_WINNING_SCREEN_BUFFER_TIME = 1000;
		
		private long gameGroupId;
        /// <summary>
        /// The cache is keyed by GameInstanceId, so a game id with a scheduled type and the same id
        /// with an on-demand type are separate entries. Initialize may replace this instance with
        /// the one loaded from storage.
        /// </summary>
        private ConcurrentDictionary<GameInstanceId, GameInstance> gameInstanceCache = new ConcurrentDictionary<GameInstanceId, GameInstance>();
        
		/*
         * Initialize the controller.
         * This function is run at the controller initialization stage.
         * 
         * The game instance cache is loaded from persistent storage
         */
        public override void Initialize() {
            CoreLogger.LogInfo(this, "Initializing");
			// The group id is read from configuration once and then served by GetGameGroupId.
			// Downloads instead use the player controller's group id.
			gameGroupId = ControllerRepository.GetConfigControllerInstance().GetConfigValueLong(CONFIG_KEY_GAME_GROUP_ID);
			
            ConcurrentDictionary<GameInstanceId, GameInstance> loadedCache = LoadGameInstanceCacheFromStorage();
            // If storage holds nothing usable, the empty dictionary created by the field
            // initializer stays in place.
            if (loadedCache != null) { //else empty
                gameInstanceCache = loadedCache;
            }

            //invalidate preloaded practice games
            RemoveGameInstanceFromCache(SCHEDULED_PRACTICE_GAME_INSTANCE_ID);
            // Practice games are always rebuilt fresh, so any stored copies are dropped. Each
            // removal that actually finds an entry persists the cache again.
            RemoveGameInstanceFromCache(ASYMMETRIC_PRACTICE_GAME_INSTANCE_ID);
            RemoveGameInstanceFromCache(SYMMETRIC_PRACTICE_GAME_INSTANCE_ID);
            
            //Schedule a clean up process to remove expired games every ten minutes
            ScheduleController scheduleController = ControllerRepository.GetScheduleControllerInstance();
            // The period is 10 * 60 * 1000 = 600000 ms. The task reaches this controller through
            // ControllerRepository rather than holding a reference.
            scheduleController.ScheduleTaskAtFixedRate(new GameCleanerWorkerTask(), "GameCleanerWorkerTask", 10 * 60 * 1000);
        }

        ~GameController() {
            // The finalizer writes the cache to storage one last time, through the same path as
            // every other save.
            PersistGameInstanceCache();
        }

        /*
         * A helper that calculates the "next game instance" id from the configuration in the Player Controller and
         * delegates the work to GetGameInstance()
         */
        public GameInstance GetNextGameInstance() {
        	PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
        	// If the player controller reports no next game, the result is null and no lookup
        	// happens.
        	if (playerController.GetNextGameAvailable()) {
        		return GetGameInstance(playerController.GetGameInstanceId(), GameFormat.Default);
        	} else {
        		return null;
        	}
        }
        
        public GameInstance GetGameInstanceByGameId(long? gameId, GameFormat gameFormat) {

        	//if there is no game id, short circuit to the default rest service
        	if (!gameId.HasValue) {
        		// With no game id, the lookup relies entirely on the format. A null format here
        		// makes GetGameInstance return null immediately.
        		return GetGameInstance(null, gameFormat);
        	}
        	
        	//if the game format is null we need to use the scheduled type, otherwise use the type given
        	if (gameFormat == null) {
        		return GetGameInstance(new GameInstanceId(gameId.Value, GameType.SCHEDULED), null);
        	} else {
        		// The format's GameType decides the cache key. For example, id 42 with an
        		// on-demand format looks up (42, ONDEMAND), not (42, SCHEDULED).
        		return GetGameInstance(new GameInstanceId(gameId.Value, gameFormat.GameType), null);
        	}
        }
        
		//Accessor functions
        public GameInstance GetGameInstance(GameInstanceId gameInstanceId) {
            return GetGameInstance(gameInstanceId, null);
        }

        /**
         * Get the Game Details as a composite type
         * This type is utilized by all other controllers
         * 
         * This function also caches the assets corresponding to the newly cached game instance.
         * See: GetQuestionPictureAssets and GetQuestionPrizeAssets.
         */
        public GameInstance GetGameInstance(GameInstanceId gameInstanceId, GameFormat gameFormat) {

            // At least an id or a format is needed. A null id with a format skips the cache lookup
            // and always builds or downloads a game.
            if (gameInstanceId == null && gameFormat == null) {
                return null;
            }
            
            //try to retrive the data from the cache first
            GameInstance gameInstance = null;
            bool gameInstanceIsLoaded = false;
            if (gameInstanceId != null) {
                // A cache hit returns the stored object at once. Nothing below runs, so no new
                // assets are fetched and no start time is reset.
                gameInstanceIsLoaded = gameInstanceCache.TryGetValue(gameInstanceId, out gameInstance);
            }
            
            if (!gameInstanceIsLoaded) { // not cached
            	// A negative id, or either practice format, builds a local practice game. A null
            	// format takes the practice format matching the id, else the scheduled one.
            	if (IsPracticeGame(gameInstanceId) || gameFormat == GameFormat.SymmetricPracticeGame || gameFormat == GameFormat.AsymmetricPracticeGame) {
            		GameFormat practiceFormat = gameFormat;
            		// A negative id that matches neither the symmetric nor the asymmetric constant
            		// leaves the format null. That builds a scheduled practice game, which is
            		// cached under the fixed scheduled practice id rather than under the id that
            		// was asked for.
            		if (practiceFormat == null && gameInstanceId != null) {
            			if (gameInstanceId.Equals(ASYMMETRIC_PRACTICE_GAME_INSTANCE_ID)) {
            				practiceFormat = GameFormat.AsymmetricPracticeGame;
            			} else if (gameInstanceId.Equals(SYMMETRIC_PRACTICE_GAME_INSTANCE_ID)) {
            				practiceFormat = GameFormat.SymmetricPracticeGame;
            			}
            		}
        			gameInstance = CreatePracticeGameInstance(practiceFormat);
        		} else {
        			//Not cached, so we go to the network to download it...
            		PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
            		// Download parameters come from the player controller, not from this
            		// controller's own gameGroupId field.
            		gameInstance = DownloadGameInstance(playerController.GetApplicationId(), playerController.GetGameGroupId(), playerController.GetGameConfigId(), gameInstanceId, gameFormat);
            	}
            	
                if (gameInstance != null) {
                    //cache
                    gameInstanceCache.AddOrReplace(gameInstance.GameInstanceId, gameInstance);
                    CoreLogger.LogDebug(this, "Game [gameInstanceId=" + gameInstance.GameInstanceId + "] added to cache");

                    //cache assets
                    try {
                      // The returned asset arrays are not kept. Only an ApplicationException is
                      // caught here, so any other exception escapes after the game has been cached
                      // but before the cache is persisted.
                      GetQuestionPrizeAssets(gameInstance.GameInstanceId);
                      GetQuestionPictureAssets(gameInstance.GameInstanceId);
                    } catch (ApplicationException ae) {
                      CoreLogger.LogWarning(this, "Error In Downloading Assets. Exception is [" + ae + "]");
                    }
                    
                    // The cached object is changed in place, so the cache entry also gets the
                    // local start time of now plus 100 ms. The decryption start time is set to the
                    // same value.
                    if (gameInstance != null && IsPracticeGame(gameInstance.GameId)) {
                    	gameInstance.GameStartTime = DateTime.Now.AddMilliseconds(PRACTICE_GAME_START_OFFSET);
						gameInstance.GameStartTimeForDecryption = gameInstance.GameStartTime;
                    }
                    
                    PersistGameInstanceCache();
                }
            }
            
            return gameInstance;
        }

        /*
         * Download the game question block from the server and load it into the client
         */
        private GameInstance DownloadGameInstance(string applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, GameFormat gameFormat) {
            CoreLogger.LogDebug(this, "Downloading game [id=" + gameInstanceId + "]...");

            DataController dataController = ControllerRepository.GetDataControllerInstance();
            GameInstance gameInstance = null;
            
			// A download is attempted only for a nonzero game id or an on-demand format. For
			// example, id 0 with a scheduled format skips the request and returns null.
			if ((gameInstanceId != null && gameInstanceId.GameId != 0) || (gameFormat != null && gameFormat.GameType == GameType.ONDEMAND)) {
				try {
					gameInstance = dataController.DownloadGameInstance(applicationId, gameGroupId, gameConfigId, gameInstanceId, gameFormat);
				} catch (Exception e) {
					CoreLogger.LogWarning(this, e.ToString());
					return null;
				}
			}

			if (gameInstance == null) {
				return null;
			}

            CoreLogger.LogDebug(this, "Game [gameInstanceId=" + gameInstance.GameInstanceId + "] downloaded successfully");

            return gameInstance;
        }

        /*
         * Practice game creation (no nid)
         */
		private GameInstance CreatePracticeGameInstance(GameFormat gameFormat) {
			CoreLogger.LogDebug(this, "Loading practice game");

			// The format passed in may be null, which the final else below maps to the scheduled
			// practice id.
			GameInstance gameInstance = ControllerRepository.GetDataControllerInstance().LoadPracticeGame(gameFormat);
			if (gameFormat == GameFormat.AsymmetricPracticeGame) {
				gameInstance.GameInstanceId = ASYMMETRIC_PRACTICE_GAME_INSTANCE_ID;
			} else if (gameFormat == GameFormat.SymmetricPracticeGame) {
				gameInstance.GameInstanceId = SYMMETRIC_PRACTICE_GAME_INSTANCE_ID;
			} else {
				gameInstance.GameInstanceId = SCHEDULED_PRACTICE_GAME_INSTANCE_ID;
			}
			gameInstance.GameConfigId = PRACTICE_GAME_CONFIG_ID;
			// The group id is taken from the player controller, matching the id used for
			// downloads.
			gameInstance.GameGroupId = ControllerRepository.GetPlayerControllerInstance().GetGameGroupId();
			
			//set instance game ids
			if (gameInstance.Questions != null && gameInstance.Questions.Length > 0) {
				foreach (Question question in gameInstance.Questions) {
					// Each question gets the game's fixed practice id, so question lookups keyed
					// by this id line up with the cache key.
					question.GameInstanceId = gameInstance.GameInstanceId;
				}
			}
			return gameInstance;
		}
		
		/**
		 * Get the time of endgame sequence
		 * Answered by: Endgame controller
		 */
		public DateTime GetEndgameSequenceStartTime(GameInstanceId gameInstanceId) {
			// These accessors require that the id resolves to a cached or fetchable game. A null
			// result from GetGameInstance makes the member access throw.
			return GetGameInstance(gameInstanceId).Endgame.EndgameStartTime;
		}

		/**
		 * Get the winning pyramid
		 * Answered by: Endgame controller
		 */
		public int GetWinningPyramid(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).Endgame.WinningPyramid;
		}
		
		/**
		 * Is the current game a practice game
		 * Answered by: Game controller
		 */
		public bool IsPracticeGame(GameInstanceId gameInstanceId) {
			if (gameInstanceId == null) {
				return false;
			}
			
			// The rule is the same one used by the long overload below: only the sign of GameId
			// counts, and the GameType is ignored.
			return gameInstanceId.GameId < 0;
		}
		
		public bool IsPracticeGame(long gameId) {
    		return gameId < 0;
    	}
		
		/**
		 * Get the currently set game group id
		 * Answered by: GameController
		 */
		public long GetGameGroupId() {
			return gameGroupId;
		}
		
		/**
		 * Is the current game encrypted
		 * Answered by: Game controller
		 */
		public bool? GetEncrypted(GameInstanceId gameInstanceId) {
			// Unlike most accessors, a game that cannot be resolved gives null here instead of an
			// exception.
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			if (gameInstance == null) {
				return null;
			} else {
				return gameInstance.Encrypted;
			}
		}

		/**
		 * Gets a current game config id
		 * Answered by: Game controller
		 */
		public long GetGameConfigId(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).GameConfigId;
		}

		/**
		 * Gets the free game status
		 */
		public bool GetGameFree(GameInstanceId gameInstanceId) {
			// Practice games count as free without any lookup, so this never triggers a download
			// for them.
			if (IsPracticeGame(gameInstanceId)) {
				return true;
			}
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			return gameInstance.FreeGame;
		}

		/**
		 * Gets The time needed between game selection and game join
		 * Answered by: (Any controller)
		 */
		public long GetJoinGameDuration(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).JoinGameDuration;
		}

		/**
		 * Has Endgame sequence
		 * Answered by: Endgame controller
		 */
		public bool GetHasEndgameSequence(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).HasEndgameSequence;
		}

		/**
		 * Number of questions in game
		 * Answered by: Question controller
		 */
		public int GetQuestionCount(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).Questions.Length;
		}

		/**
		 * Answered by: Question controller
		 */
		public GameType GetGameType(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).GameType;
		}
		
		public bool GetSymmetric(GameInstanceId gameInstanceId) {
			return GetGameInstance(gameInstanceId).Symmetric;
		}

		public bool GetGamePaid(GameInstanceId gameInstanceId) {
			// For real games the answer does not depend on the game itself. It is true only when
			// the player's balance is above zero.
			if (IsPracticeGame(gameInstanceId)) {
				return true;
			}
			
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			return playerController.PlayerBalance > 0;
		}

		/**
		 * Checks to see if player registered for free game
		 */
		public bool RegisteredForFreeGame(GameInstanceId gameInstanceId) {
			// A real game counts only when it is marked free and the player controller reports a
			// free-game registration. A game that is not free always gives false.
			if (IsPracticeGame(gameInstanceId)) {
				return true;
			}
			
			PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
			GameInstance game = GetGameInstance(gameInstanceId);
			if (game.FreeGame) {
				if (playerController.PlayerRegisteredForFreeGame) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}
		
		public void ResetGameCache() {
			CoreLogger.LogWarning(this, "Resetting the Game Cache all the stored game intances will be lost");
			// Both the memory and the stored copy are cleared, so nothing comes back at the next
			// Initialize.
			gameInstanceCache.Clear();
			ClearGameInstanceCacheStore();
		}
		
		public void RemoveGameInstanceFromCache(GameInstanceId gameInstanceId) {
			// Storage is rewritten only when an entry was actually removed. Removing a missing id
			// does nothing.
			if (gameInstanceCache.Remove(gameInstanceId)) {
				CoreLogger.LogDebug(this, "Game Instance [gameInstanceId=" + gameInstanceId + "] has been removed from gameInstanceCache");
				PersistGameInstanceCache();
			}
		}
		
		private bool InvalidateGameCache() {
        	CoreLogger.LogInfo(this, "GameInstance Invalidation Process Starting.......");
        	PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
        	
            // Without a server offset no expiry can be judged. The pass then removes nothing and
            // returns false.
            long? timeOffset = playerController.GetServerOffset();
            
            if (timeOffset != null) {
                //Iterate and nuke all the expired GameInstances
                List<GameInstanceId> gameInstancesToBeRemoved = new List<GameInstanceId>();
                foreach(KeyValuePair<GameInstanceId, GameInstance> entry in gameInstanceCache) {
                    GameInstanceId key = entry.Key;
                    GameInstance value = entry.Value;

                    DateTime realGameEndTime = value.GameEndTime;

                    //Given a valid time sync offset compare the time to the actual local time
                    if (realGameEndTime.AddMilliseconds(-1 * timeOffset.Value).CompareTo(DateTime.Now) < 0) {
                        gameInstancesToBeRemoved.Add(key);
                    }
                }
                
                // Keys are collected first and removed afterwards, so the cache isn't changed
                // while it is being enumerated. Every removal persists the cache separately.
                foreach(GameInstanceId instanceToRemove in gameInstancesToBeRemoved) {
                    RemoveGameInstanceFromCache(instanceToRemove);
                }
                
                return true;                
            }
                 
            return false;
        }
		
		
		/*
		 * Cache loading functions
		 */ 
        private void ClearGameInstanceCacheStore() {
        	CoreLogger.LogDebug(this, "Trying to Remove Game Instance Cache from Storage");
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();

            storageController.RemoveValue(STORAGE_KEY_GAME_INSTANCE_CACHE);
        }
        
        public void PersistGameInstanceCache() {
        	CoreLogger.LogDebug(this, "Trying to Store Game Instance Cache");
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();

            // An empty cache removes the storage key instead of writing an empty dictionary. As a
            // result, loading finds nothing and keeps the fresh dictionary.
            if (gameInstanceCache.Count == 0) {
				CoreLogger.LogDebug(this, "Game Instance Cache is empty. Clearing the Storage just in case");
				ClearGameInstanceCacheStore();
			} else {
				storageController.SetValue(STORAGE_KEY_GAME_INSTANCE_CACHE, gameInstanceCache);
			}
        }

        private ConcurrentDictionary<GameInstanceId, GameInstance> LoadGameInstanceCacheFromStorage() {
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();

            object ht = storageController.GetValue(STORAGE_KEY_GAME_INSTANCE_CACHE);
            // Any stored value of another type is ignored and treated the same as no value.
            if (ht != null && ht is ConcurrentDictionary<GameInstanceId, GameInstance>) {
                return (ConcurrentDictionary<GameInstanceId, GameInstance>)ht;
            } else {
                return null;
            }
        }

        /// <summary>
        /// The task is nested in the controller, so it can call the private InvalidateGameCache.
        /// Its return value reports whether an offset was available.
        /// </summary>
        private class GameCleanerWorkerTask : ITask {
            //executed by the ScheduleTaskAtFixedRate schedule
            public bool Execute() {
                return ControllerRepository.GetGameControllerInstance().InvalidateGameCache();
            }
        }
        
        public DateTime ConvertToClientTime(DateTime serverTime) {
        	CoreLogger.LogDebug(this, "ConvertToClientTime called with serverTime [" + serverTime.ToString() + "]");
        	PlayerController playerController = ControllerRepository.GetPlayerControllerInstance();
            long? timeOffset = playerController.GetServerOffset();
            if (timeOffset != null) {
                // The offset is subtracted. For example, a server time of 12:00:00 with an offset
                // of 2000 ms gives 11:59:58 on the client.
                return serverTime.AddMilliseconds((double)-timeOffset.Value);
            } else {
            	string msg = "Time Sync Error";
            	CoreLogger.LogError(this, msg);
            	
                // Without a time sync every caller that converts a non-practice time gets this
                // exception, including GetGameStartTime and GetGameEndTime.
                throw new TimeSyncException(msg);
            }
        }
        
        public long GameGetReadyOffsetDuration(GameInstanceId gameInstanceId) {
        	if (IsPracticeGame(gameInstanceId)) {
        		// Practice games start with no get-ready delay. Real games read the delay from
        		// configuration on each call.
        		return 0;
        	}
        	return ControllerRepository.GetConfigControllerInstance().GetConfigValueLong(CONFIG_KEY_GAME_GET_READY_OFFSET_DURATION);
        }
        
        public DateTime GetGameStartTime(GameInstanceId gameInstanceId) {
			if (IsPracticeGame(gameInstanceId)) {
				// A practice start time is already local, because it was set from DateTime.Now
				// when the game was cached. Only server times go through the offset.
				return GetGameInstance(gameInstanceId).GameStartTime;
			} else {
				return ConvertToClientTime(GetGameInstance(gameInstanceId).GameStartTime);
			}
        }
        
        //For Questions Decrpytion as offset is not added here
        public DateTime GetGameStartTimeForDecryption(GameInstanceId gameInstanceId) {
    		// The stored value is returned unconverted. For downloaded games it stays in server
    		// time, while for practice games it equals the local start time set at cache time.
    		return GetGameInstance(gameInstanceId).GameStartTimeForDecryption;
    	}
    	
        
       
        /**
         * This function takes into account the full game length to generate a correct length even with leadins for non
         * practice games
         */
        public DateTime GetGameEndTime(GameInstanceId gameInstanceId) {
			GameInstance gameInstance = GetGameInstance(gameInstanceId);
			
			if (IsPracticeGame(gameInstanceId)) {
            	// A practice game ends at its local start plus its length, which GetGameLength
            	// takes from the stored end minus the stored start.
            	return gameInstance.GameStartTime.AddMilliseconds((double)GetGameLength(gameInstanceId));
			} else {
				// Real games use the server end time shifted to client time. GetGameLength is not
				// used here.
				return ConvertToClientTime(gameInstance.GameEndTime);
			}
        }
        
        /**
         * The length in milliseconds for the complete game (join game leadin to the game end)
         */
        public long? GetGameLength(GameInstanceId gameInstanceId) {
        	GameInstance gameInstance = GetGameInstance(gameInstanceId);
        	if (gameInstance == null) {
        		CoreLogger.LogWarning(this, "GameInstance Is null. Cannot Calculate the length.");
        		return null;
        	}

			if (IsPracticeGame(gameInstanceId)) {
				// For practice games the length is the stored end time minus the stored start
				// time, truncated to whole milliseconds.
				return (long)gameInstance.GameEndTime.Subtract(gameInstance.GameStartTime).TotalMilliseconds;
			}
				
        	CoreLogger.LogDebug(this, "Calculating length for " + gameInstance);
        	
        	long gameLength = 0;
        	
        	// Real game length is the join lead-in plus every question's length, plus the
        	// endgame's two durations when it exists, plus the winning buffer. For example, 5000
        	// join, three questions of 10000, and an endgame of 8000 + 2000 give 5000 + 30000 +
        	// 10000 + 1000 = 46000 ms.
        	gameLength += gameInstance.JoinGameDuration;
        	foreach (Question question in gameInstance.Questions) {
        		gameLength += QuestionController.GetQuestionLength(question);
        	}
        	// The endgame durations count only when the flag is set and the Endgame object is
        	// present. Either one missing adds nothing.
        	if (gameInstance.HasEndgameSequence && gameInstance.Endgame != null) {
                gameLength += gameInstance.Endgame.EndgameDuration;
                gameLength += gameInstance.Endgame.EndgameFinalPageDuration;
        	}
        	//Show the Winning Screen for 1 second
        	gameLength += GAMEINSTANCE_WINNING_SCREEN_BUFFER_TIME;
        	
        	return gameLength;
        }
        
        /**
         * The assets for picture questions
         */
        private Asset[] GetQuestionPictureAssets(GameInstanceId gameInstanceId) {
        	CoreLogger.LogDebug(this, "Loading Picture Assets for game with id [" + gameInstanceId + "]");
        	
        	// This normally hits the cache, because GetGameInstance adds the game before calling
        	// here.
        	GameInstance gameInstance = GetGameInstance(gameInstanceId);
        	if (gameInstance == null) {
        		CoreLogger.LogError(this, "GameInstance is null cannot load assets");
        		return null;
        	}

        	CoreLogger.LogDebug(this, "Loading Assets for " + gameInstance);
        	
        	Question[] questions = gameInstance.Questions;
        	if (questions == null || questions.Length == 0) {
        		CoreLogger.LogDebug(this, "No questions found in  " + gameInstance + ". Aborting..");
        		return null;
        	}
        	
        	List<Asset> assets = new List<Asset>();
        	
        	foreach (Question question in questions) {
        		//filter only picture question assets
        		if (question.QuestionType != QuestionType.Picture && question.QuestionType != QuestionType.Picture2) {
        			continue;
        		}
        		
        		// Assets are requested by the question's sequence number within this game. A null
        		// asset is skipped silently.
        		Asset asset = ControllerRepository.GetQuestionControllerInstance().GetQuestionPictureAsset(gameInstanceId, question.QuestionSequenceNumber);
        		if (asset != null) {
        			assets.Add(asset);
        		}
        	}
        	
        	// An empty result is returned as null rather than as an empty array, here and in the
        	// prize variant below.
        	if (assets.Count > 0) {
        		return assets.ToArray();
        	} else {
        		return null;
        	}
        }
        
        private Asset[] GetQuestionPrizeAssets(GameInstanceId gameInstanceId) {
        	CoreLogger.LogDebug(this, "Loading Prize Assets for game with id [" + gameInstanceId + "]");

        	// Practice games are rejected before any lookup, so building a practice game never
        	// triggers prize requests.
        	if (IsPracticeGame(gameInstanceId)) {
        		CoreLogger.LogInfo(this, "No Prizes for practice game");
        		return null;
        	}
        	GameInstance gameInstance = GetGameInstance(gameInstanceId);
        	if (gameInstance == null) {
        		CoreLogger.LogError(this, "GameInstance is null cannot load assets");
        		return null;
        	}

        	CoreLogger.LogDebug(this, "Loading Assets for " + gameInstance);
        	
        	Question[] questions = gameInstance.Questions;
        	if (questions == null || questions.Length == 0) {
        		CoreLogger.LogDebug(this, "No questions found in  " + gameInstance + ". Aborting..");
        		return null;
        	}
        	
        	List<Asset> assets = new List<Asset>();
        	
        	foreach (Question question in questions) {
        		// A question is skipped when it has no prize, or when its prize has no URL at any
        		// of the low, mid or high levels. One URL is enough to request the asset.
        		if (question.Prize == null || (question.Prize.PrizeAssetLowUrl == null && question.Prize.PrizeAssetMidUrl == null && question.Prize.PrizeAssetHighUrl == null)) {
        			continue;
        		}
        		Asset asset = ControllerRepository.GetQuestionControllerInstance().GetQuestionPrizeAsset(gameInstanceId, question.QuestionSequenceNumber);
        		if (asset != null) {
        			assets.Add(asset);
        		}
        	}
        	
        	if (assets.Count > 0) {
        		return assets.ToArray();
        	} else {
        		return null;
        	}
        }
	}
}

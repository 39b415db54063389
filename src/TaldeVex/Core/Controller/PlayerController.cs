/*
 * Keeps one cached Player record for the app, loads it from storage, writes it back, and keeps it
 * in step with the server. Initialize reads config and the stored player. The first
 * GetPlayerInstance call then bootstraps once under a static lock: it sends personal details,
 * posts unsent answers and syncs client state, and it can throw an UpdateException. Most public
 * getters go through GetPlayerInstance, while several setters and getters read the player field
 * directly and so rely on Initialize having run. Answers are cached per question under string keys
 * and later posted in bulk, grouped by game instance and start time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Model;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Task;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Controller
{
	/// <summary>
	/// Controller for the local player. Changing the Player object alone only changes memory; a
	/// change survives a restart only after PersistPlayer writes the whole object to storage.
	/// </summary>
	public class PlayerController : BaseController
	{
		/// <summary>
		/// Storage keys: one for the ApplicationIds object, read by GetApplicationIds, and one for
		/// the whole Player, read by Initialize and written by PersistPlayer.
		/// </summary>
		private const string STORAGE_KEY_APPLICATIONID = "PlayerController.application_id";
		private const string STORAGE_KEY_PLAYER = "PlayerController.player";
		/// <summary>
		/// Initialize compares these texts with config values case-insensitively; any other value
		/// keeps the enum defaults below.
		/// </summary>
		private const string CLIENT_STATUS_TEXT = "ClientStatus";
		private const string SMS_TEXT = "Sms";
		private const string ACTIVATION_RETRY_COUNT_KEY = "PlayerController.MaxActivationRetries";
		private const string CLIENT_SYNC_API_KEY = "PlayerController.ClientSyncAPI";
		private const string ACTIVATION_TYPE_KEY = "PlayerController.ActivationType";
		private const string MIN_AGE_LIMIT = "PlayerController.MinAgeLimit";
		/// <summary>
		/// Format of the client timestamp sent by GetClientStatus; H is the hour without padding,
		/// so nine o'clock prints as 9, not 09, and fff adds milliseconds.
		/// </summary>
		private const string DATE_TIME_FORMAT = "yyyy-MM-ddTH:mm:ss.fff";
		/// <summary>
		/// Default used until Initialize overwrites it from config; compared with
		/// activationRetryCount in GetActivationRetryLimitReached.
		/// </summary>
		private int maxActivationRetryCount = 4;
		private enum ClientSyncType {
			CLIENT_STATUS, CLIENT_SYNC
		};
		private enum ActivationType {
			SMS, USER_DETAILS
		};
		/// <summary>
		/// Defaults kept when the matching config text is empty or unmatched: full client sync, and
		/// activation from user details.
		/// </summary>
		private ClientSyncType clientSyncType = ClientSyncType.CLIENT_SYNC;
		private ActivationType activationType = ActivationType.USER_DETAILS;
		/// <summary>
		/// Lower bound for ValidateAge, replaced from config in Initialize.
		/// </summary>
		private int minAgeLimit = 12;

		// *********************************************************************
		// ******
		// * PUBLIC METHODS
		// ******
		// *********************************************************************

		private Player player;
		/// <summary>
		/// Counts ActivateBySms calls over this controller's lifetime; nothing here resets it.
		/// </summary>
		private int activationRetryCount;
		/// <summary>
		/// Cleared by ReSyncWithServer and ResetPlayer so that the next GetPlayerInstance
		/// bootstraps again.
		/// </summary>
		private bool hasBootStrapped;
		/// <summary>
		/// Not stored, so it starts false in each run and the first BootStrap sends the details
		/// again. OnSendPersonalDetailsDone sets it; UpdatePersonalData clears it.
		/// </summary>
		private bool _hasSentPersonalDetails;

		public PlayerController ()
		{
		}

		/// <summary>
		/// Grouping key for bulk posting: answers that share a game instance id and a start time go
		/// into one request. Equals and GetHashCode use only these two values, so it works as a
		/// Dictionary key.
		/// </summary>
		private class AnswerKey
		{
			private GameInstanceId gameInstanceId;
			private DateTime gameStartTime;

			public AnswerKey ()
			{
			}

			public GameInstanceId GameInstanceId {
				get {
					return gameInstanceId;
				}
				set {
					gameInstanceId = value;
				}
			}

			public DateTime GameStartTime {
				get {
					return gameStartTime;
				}
				set {
					gameStartTime = value;
				}
			}

			public override bool Equals(object obj)
			{
				if (obj == null) {
					return false;
				}
				if (ReferenceEquals (this, obj)) {
					return true;
				}
				// Requires the exact type, so an instance of a subclass never compares equal.
				if (obj.GetType() != typeof(AnswerKey)) {
					return false;
				}

				AnswerKey other = (AnswerKey) obj;
				// The static object.Equals treats two null ids as equal, and a null id as unequal
				// to a non-null one.
				return Equals(gameInstanceId, other.gameInstanceId) && gameStartTime == other.gameStartTime;
			}

			public override int GetHashCode() {
				unchecked {
					// Equal keys give equal hashes because both parts come from the same fields
					// Equals compares; a null id counts as 0.
					return ((gameInstanceId != null ? gameInstanceId.GetHashCode () : 0) ^ gameStartTime.GetHashCode ());
				}
			}

			public override string ToString ()
			{
				return string.Format ("[AnswerKey: gameInstanceId={0}, gameStartTime={1}]", gameInstanceId, gameStartTime);
			}

		}

		/// <summary>
		/// Posts cached answers that are unposted and not from practice games, one bulk request per
		/// AnswerKey. Answers that are posted or belong to practice games are dropped from the
		/// cache instead. A group that posts successfully is removed and the player persisted; a
		/// failed or throwing post leaves its group cached for the next call.
		/// </summary>
		public void PostPersistedPlayerAnswers()
		{
			CoreLogger.LogDebug (this, "PostPersistedPlayerAnswers");

			GameController gameController = ControllerRepository.GetGameControllerInstance ();
			DataController dataController = ControllerRepository.GetDataControllerInstance ();
			// When called from BootStrap, GetPlayerInstance returns at once because
			// hasBootStrapped is already set.
			Player cachedPlayer = GetPlayerInstance ();

			if (cachedPlayer == null)
				return;

			// categorize by AnswerKey
			Dictionary<AnswerKey, List<Answer>> answerStore = new Dictionary<AnswerKey, List<Answer>>();
			AnswerKey answerKey;
			// Values are copied into a list first, so removing entries from PlayerAnswers inside
			// the loop doesn't alter what is being enumerated.
			List<Answer> playerAnswers =  new List<Answer>(cachedPlayer.PlayerAnswers.Values);

			foreach (Answer playerAnswer in playerAnswers) {
				// Questions 0, 1 and 2 of the same game run share one key and become a single
				// request of three answers.
				if (!gameController.IsPracticeGame(playerAnswer.GameInstanceId) && !playerAnswer.Posted) {
					answerKey = new AnswerKey ();
					answerKey.GameInstanceId = playerAnswer.GameInstanceId;
					answerKey.GameStartTime = playerAnswer.GameStartTime;

					List<Answer> answers;
					if (!answerStore.TryGetValue(answerKey, out answers)) {
						answers = new List<Answer>();
						answerStore.Add(answerKey, answers);
					}

					answers.Add (playerAnswer);
				}
				else
				{
					// Player could have manually removed the practice streaks (thus cleaning up the GameInstances)
					// hence removing the joined game instances dependency explicitly,
					// otherwise unposted answers related to practice games would always remain in the cache
					string removeAnswerKey = CreateAnswerKey(playerAnswer.GameInstanceId, playerAnswer.QuestionSequenceNumber, playerAnswer.GameStartTime);
					// These removals reach storage only when a later PersistPlayer runs, such as
					// after a successful post below.
					cachedPlayer.PlayerAnswers.Remove(removeAnswerKey);
				}
			}

			// post by AnswerKey
			foreach (KeyValuePair<AnswerKey, List<Answer>> answerEntry in answerStore) {
				List<Answer> answers = answerEntry.Value;
				GameInstanceId gameInstanceId = answerEntry.Key.GameInstanceId;
				// Group and config ids are read from the first answer only. A group is never
				// empty, because it is created together with the answer that opened it.
				long gameGroupId = answers [0].GameGroupId;
				long gameConfigId = answers [0].GameConfigId;

				CoreLogger.LogInfo (this, "Posting " + answers.Count + " answers as bulk post answer [gameInstanceId=" + gameInstanceId + "]");

				bool success = false;
				try {
					// A false return and an ApplicationException end the same way: nothing is
					// removed. Other exception types propagate to the caller.
					success = dataController.TryPostBulkAnswers (GetApplicationId (), gameGroupId, gameConfigId, gameInstanceId, answers.ToArray ());
				} catch (ApplicationException e) {
					CoreLogger.LogWarning (this, "Bulk answer post failed. Exception: " + e);
				}
				if (success) {
					foreach (Answer answer in answers) {
						string removeAnswerKey = CreateAnswerKey(answer.GameInstanceId, answer.QuestionSequenceNumber, answer.GameStartTime);
						cachedPlayer.PlayerAnswers.Remove (removeAnswerKey);
					}

					PersistPlayer (cachedPlayer);
				}
			}
		}
		// *********************************************************************
		// ******
		// * BASE CONTROLLER API 
		// ******
		// *********************************************************************

		public override void Initialize()
		{
			// Reads config and the stored player without contacting the server; server work waits
			// for the first GetPlayerInstance.
			CoreLogger.LogInfo (this, "Initializing");

			maxActivationRetryCount = ControllerRepository.GetConfigControllerInstance ().
				GetConfigValueInt (ACTIVATION_RETRY_COUNT_KEY);

			minAgeLimit = ControllerRepository.GetConfigControllerInstance ().
				GetConfigValueInt (MIN_AGE_LIMIT);

			string clientSyncAPIStr = ControllerRepository.GetConfigControllerInstance ().
				GetConfigValueText (CLIENT_SYNC_API_KEY);

			string activationTypeStr = ControllerRepository.GetConfigControllerInstance ().
				GetConfigValueText (ACTIVATION_TYPE_KEY);

			// Both sides are lowercased, so "SMS" and "sms" both select SMS activation.
			if (!String.IsNullOrEmpty(activationTypeStr) && SMS_TEXT.ToLower().Equals(activationTypeStr.ToLower())) {
				activationType = ActivationType.SMS;
			}

			if (!String.IsNullOrEmpty(clientSyncAPIStr) && CLIENT_STATUS_TEXT.ToLower().Equals (clientSyncAPIStr.ToLower ())) {
				clientSyncType = ClientSyncType.CLIENT_STATUS;
			}
			StorageController storageController = ControllerRepository.GetStorageControllerInstance();
			try {
				CoreLogger.LogDebug (this, "Trying to load Player info from storage");
				// Only a stored object of type Player is used; anything else leaves player null,
				// and a fresh one is made below.
				object o = storageController.GetValue (STORAGE_KEY_PLAYER);
				if (o != null && o is Player) {
					player = (Player)o;
					CoreLogger.LogDebug (this, "Player " + player + " loaded from storage");
				}

			} catch (ApplicationException e) {
				String message = "Error Reading File From Storage. Cleaning up the Storage";
				CoreLogger.LogError (this, message, e);
				// A read that throws ApplicationException deletes the stored player so the next
				// start doesn't fail the same way.
				storageController.RemoveValue (STORAGE_KEY_PLAYER);
			}

			if(player == null) {
				player = new Player ();
			}

			// GameGroupId always comes from the game controller, overwriting any stored value.
			player.GameGroupId = ControllerRepository.GetGameControllerInstance().GetGameGroupId();
		}

		/// <summary>
		/// Runs its steps in a fixed order: schedule personal details, post answers, sync, act on
		/// the sync result, then start analytics. If the sync reports an update, UpdateException is
		/// thrown before time sync, next game and analytics, and the flag stays set, so later calls
		/// skip bootstrapping until it is cleared.
		/// </summary>
		private void BootStrap()
		{
			if (hasBootStrapped) {
				return;
			}

			CoreLogger.LogInfo (this, "Bootstraping");
			// Must come before the calls below: PostPersistedPlayerAnswers and GetClientSync call
			// GetPlayerInstance, which calls back into this method and would otherwise recurse.
			hasBootStrapped = true;

			if (player != null && !_hasSentPersonalDetails) {
				ControllerRepository.GetScheduleControllerInstance ().ScheduleTask (new SendPersonalDetailsTask (player.Dob, player.Gender, this.OnSendPersonalDetailsDone), "SendPersonalDetailsTask");
			}

			if (player != null) {
				PostPersistedPlayerAnswers ();
			}

			// False when no application id is known or the server returned nothing; then the
			// update, time sync and next-game steps are skipped, and only analytics runs.
			bool fetched = GetClientSync ();
			if (fetched) {
				if (player.GameClientUpdated != ClientUpdateState.NONE) {
					String message = "New Version of application available. Update ....";
					CoreLogger.LogDebug (this, message);
					throw new UpdateException (
						new UpdateMessage (player.GameClientUpdated, player.GameClientUpdateMessage, player.GameClientUrl),
						message
					);
				}

				if (player.TimeSyncRequired) {
					PerformTimeSync (player);
				}

				if (player.NextGameAvailable) {
					ControllerRepository.GetCoreControllerInstance ().InitNextGame ();
				}
			}

			ControllerRepository.GetAnalyticsControllerInstance ().InitAnalytics ();
		}

		/// <summary>
		/// Forces a full bootstrap again; exceptions from BootStrap, such as UpdateException, reach
		/// the caller.
		/// </summary>
		private void ReSyncWithServer()
		{
			hasBootStrapped = false;
			BootStrap ();
		}

		/// <summary>
		/// Static, so all PlayerController instances share one lock. Monitor locks are reentrant,
		/// so the nested GetPlayerInstance calls that BootStrap makes on the same thread don't
		/// deadlock.
		/// </summary>
		private static readonly System.Object padlock = new System.Object ();

		/// <summary>
		/// Makes sure bootstrap ran before returning the cached player; other threads wait on the
		/// lock while one thread bootstraps.
		/// </summary>
		private Player GetPlayerInstance ()
		{
			lock (padlock) {
				BootStrap ();
				return player;
			}
		}

		// ********************************************************************
		// ********************************************************************
		// ********************************************************************
		// Client Sync/Status Methods
		// ********************************************************************
		// ********************************************************************
		// ********************************************************************

		private bool GetClientSync()
		{
			// The API is chosen by clientSyncType, and the player is persisted only when the sync
			// succeeded.
			bool synced = false;
			if (clientSyncType == ClientSyncType.CLIENT_STATUS) {
				synced = GetClientStatus (GetPlayerInstance ());
			} else {
				synced = GetClientSync (GetPlayerInstance ());
			}

			if (synced) {
				PersistPlayer (GetPlayerInstance ());
			}

			return synced;
		}

		/// <summary>
		/// Merges a client sync reply: copies the update fields, URLs and server offset, clears
		/// TimeSyncRequired and sets SyncWithServer. Activation only moves from false to true here,
		/// never back.
		/// </summary>
		private bool GetClientSync (Player player)
		{
			CoreLogger.LogDebug (this, "Get Client Sync Called");
			CoreController coreController = ControllerRepository.GetCoreControllerInstance ();
			
			ApplicationIds applicationIds = GetApplicationIds ();
			String clientType = coreController.GetClientType ();
			String clientVersion = coreController.GetClientVersion ();
			long clientTimespan = DateTimeUtils.EpochCurrentMillis ();

			if (applicationIds == null || applicationIds.ApplicationId == null) {
				return false;
			}
			String appId = applicationIds.ApplicationId;
			
			DataController dataController = ControllerRepository.GetDataControllerInstance ();

			// Cleared before the call, so a null reply leaves the player marked unsynced, which
			// GetServerTime reports as OLD_OFFSET_BASED.
			player.SyncWithServer = false;
			Player serverPlayer = dataController.GetClientSync (appId, clientType, clientVersion, clientTimespan);
			
			if (serverPlayer != null) {
				if (!player.Activated && serverPlayer.Activated) {
					player.Activated = serverPlayer.Activated;
				}

				player.GameClientUpdated = serverPlayer.GameClientUpdated;
				player.ApplicationUrl = serverPlayer.ApplicationUrl;
				player.ServerOffset = serverPlayer.ServerOffset;
				player.GameClientUpdateMessage = serverPlayer.GameClientUpdateMessage;
				player.GameClientUrl = serverPlayer.GameClientUrl;
				player.TimeSyncRequired = false;
				player.SyncWithServer = true;

                // -1 from the server means no age was given. previousAge is captured before the
                // field changes, so the campaign thread gets the old and the new value, for
                // example 17 and then 18.
                if (serverPlayer.Age != -1 && player.Age != serverPlayer.Age)
                {
                    int previousAge = player.Age;
                    new Thread(delegate()
                    {
                        // filter available campaigns based on the new age
                        ControllerRepository.GetCampaignsControllerInstance ().HandleCampaignsFilteringAfterActivation (previousAge, serverPlayer.Age);
                    }).Start();

                    player.Age = serverPlayer.Age;
                }

				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Merges a status reply, which carries many more fields than client sync: balance,
		/// activation in both directions, SMS data, game ids, and TimeSyncRequired taken exactly as
		/// the server sends it.
		/// </summary>
		private bool GetClientStatus(Player player)
		{			
			CoreLogger.LogDebug (this, "Get Client Status Called");
			CoreController coreController = ControllerRepository.GetCoreControllerInstance ();
			
			ApplicationIds applicationIds = GetApplicationIds ();
			long gameGroupId = player.GameGroupId;
			String clientType = coreController.GetClientType ();
			String clientVersion = coreController.GetClientVersion ();
			// Local wall-clock time, sent together with the last known server offset.
			String clientTimestamp = DateTime.Now.ToString (DATE_TIME_FORMAT);
			long serverOffset = player.ServerOffset;
			
			if (applicationIds == null || applicationIds.ApplicationId == null) {
				return false;
			}
			String appId = applicationIds.ApplicationId;
			
			DataController dataController = ControllerRepository.GetDataControllerInstance ();

			player.SyncWithServer = false;

			try {
								
				Player serverPlayer = dataController.GetClientStatus (appId, gameGroupId, clientType, 
				                                                      clientVersion, clientTimestamp, serverOffset);
				if (serverPlayer != null) {
					player.Balance = serverPlayer.Balance;
					player.RegisteredForFreeGame = serverPlayer.RegisteredForFreeGame;
					player.Activated = serverPlayer.Activated;
					player.SmsShortCode = serverPlayer.SmsShortCode;
					player.SmsKeyword = serverPlayer.SmsKeyword;
					player.SmsMessageBody = serverPlayer.SmsMessageBody;
					player.NextGameAvailable = serverPlayer.NextGameAvailable;
					player.GameConfigId = serverPlayer.GameConfigId;
					player.CurrentGameId = serverPlayer.CurrentGameId;
					player.TimeSyncRequired = serverPlayer.TimeSyncRequired;
					player.SyncHttpTimeoutInMillis = serverPlayer.SyncHttpTimeoutInMillis;
					player.MaxNetworkLatencyInMillis = serverPlayer.MaxNetworkLatencyInMillis;
					player.GameClientUpdated = serverPlayer.GameClientUpdated;
					player.GameClientUpdateMessage = serverPlayer.GameClientUpdateMessage;
					player.GameClientUrl = serverPlayer.GameClientUrl;
					player.ApplicationUrl = serverPlayer.ApplicationUrl;
					player.CheckSuccessPercent = serverPlayer.CheckSuccessPercent;
					player.PostAnswerPercent = serverPlayer.PostAnswerPercent;
					player.RandomValue = serverPlayer.RandomValue;
					player.InSample = serverPlayer.InSample;
					player.JoinGameEnd = serverPlayer.JoinGameEnd;
					player.SyncWithServer = true;
					return true;
				}
			} catch (BlackoutException blackoutException) {
				// Records the blackout end from the data controller on the player before
				// rethrowing.
				player.BlackoutEnd = dataController.BlackoutEnd;
				throw blackoutException;
			}
			
			return false;
		}
		
		/// <summary>
		/// Looks in memory, then in storage, then on the server, in that order.
		/// </summary>
		private ApplicationIds GetApplicationIds()
		{
			return GetApplicationIds(GetPlayerInstance(), STORAGE_KEY_APPLICATIONID);
		}
		
		/// <summary>
		/// Returns the first ApplicationIds found, caching it on the player; a server result is
		/// also written to storage. A storage read error is reported to core and the entry deleted
		/// before trying the server. ServerErrorException leads to a null result; BlackoutException
		/// records its end and is rethrown.
		/// </summary>
		private ApplicationIds GetApplicationIds(Player player, String storagePath)
		{			
			CoreLogger.LogDebug (this, "Get ApplicationId Called");
			ApplicationIds applicationIds = null;
			if(player != null && player.ApplicationIds != null) {
				applicationIds = player.ApplicationIds;
				CoreLogger.LogDebug (this, "Application Id " + applicationIds + " found in the memory");
				return applicationIds;
			}
			
			StorageController storageController = ControllerRepository.GetStorageControllerInstance ();
			CoreController coreController = ControllerRepository.GetCoreControllerInstance ();
			try {

				CoreLogger.LogDebug (this, "Trying load Application Id from storage");
				object o = storageController.GetValue (storagePath);
				if (o != null && o is ApplicationIds) {
					applicationIds = (ApplicationIds)o;
					CoreLogger.LogDebug (this, "Application Id " + applicationIds + " found in the storage");
					// Cached on the player so that the next call returns from memory.
					player.ApplicationIds = applicationIds;
					return applicationIds;
				}
			} catch (ApplicationException e) {
				String message = "Error Reading File From Storage. Cleaning up the Storage";
				CoreLogger.LogError (this, message, e);
				coreController.SendError (message, false);
				storageController.RemoveValue (storagePath);
			}
			
			DataController dataController = ControllerRepository.GetDataControllerInstance ();
			
			try {
				CoreLogger.LogDebug (this, "Trying to download Application Id from server");
				applicationIds = dataController.GetApplicationIdsFromServer (player.GameGroupId, ControllerRepository.GetCoreControllerInstance ().UniqueDeviceId, ControllerRepository.GetCoreControllerInstance ().SiteGroupKey);
			
				if (applicationIds != null) {
					player.ApplicationIds = applicationIds;
					storageController.SetValue (storagePath, applicationIds);
				}
			} catch (BlackoutException blackoutException) {
				player.BlackoutEnd = dataController.BlackoutEnd;
				throw blackoutException;
			} catch (ServerErrorException) {
				CoreLogger.LogError (this, "found server exception. Could not download application id from the server");
			}
			
			return applicationIds;
		}
		
		private void PersistPlayer(Player player)
		{
			CoreLogger.LogDebug (this, "Trying to Store " + player);
			StorageController storageController = ControllerRepository.GetStorageControllerInstance ();
			storageController.SetValue (STORAGE_KEY_PLAYER, player);
		}
		
		/// <summary>
		/// On success, stores and persists the email, then resyncs and syncs the basket on separate
		/// threads the caller doesn't wait for. An UpdateException or BlackoutException that stops
		/// the resync is only logged.
		/// </summary>
		public bool RegisterWithEmail(String emailAddress, String password, bool? optIn, bool isSigningIn)
		{			
			DataController dataController = ControllerRepository.GetDataControllerInstance ();
			bool succeeded = dataController.Register (GetApplicationId(), emailAddress, 
			                                          password, RegistrationType.EMAIL, optIn, isSigningIn);
			if (succeeded) {	
				player.EmailAddress = emailAddress;
				PersistPlayer (player);

				new Thread(delegate() {
					try {
						ReSyncWithServer();
					} catch (UpdateException e) {
						CoreLogger.LogError (this, "Resync after registration stopped by a client update: " + e);
					} catch (BlackoutException e) {
						CoreLogger.LogError (this, "Resync after registration stopped by a blackout: " + e);
					}
				}).Start();
				new Thread(delegate() {
					ControllerRepository.GetBasketControllerInstance().SynchBasket();
				}).Start();
			}
			return succeeded;
		}
		
		/// <summary>
		/// Registered means a non-empty stored email address.
		/// </summary>
		public bool IsRegistered()
		{
			return !String.IsNullOrEmpty (player.EmailAddress);
		}
		
		public String GetEmailAddress()
		{
			return player.EmailAddress;
		}

		/// <summary>
		/// Whole years against server-adjusted now: the span's ticks become a DateTime counted from
		/// year 1, so Year - 1 is the years elapsed. For example, a span of 20 years and a few
		/// months gives year 21 and returns 20. A dob later than now gives negative ticks, which
		/// the DateTime constructor rejects with ArgumentOutOfRangeException.
		/// </summary>
		public int CalculateAge(DateTime dob)
		{
			long age = DateTime.Now.AddMilliseconds (player.ServerOffset).Subtract (dob).Ticks;
			DateTime aged = new DateTime (age);
			return aged.Year - 1;
		}
		
		public bool ValidateAge(int age)
		{
			// The limit itself passes: with a limit of 12, age 12 is valid and 11 is not.
			if (age < minAgeLimit) {
				CoreLogger.LogWarning (this, "Player doesnt meet the minimum age limit");
				return false;
			}
			return true;
		}

		public Player.GenderChoice GetPlayerGender ()
		{
			return player.Gender;
		}
		
		public bool ValidateGenderChoice(Player.GenderChoice gender)
		{
			if (gender == Player.GenderChoice.UNSET) {				
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Applies dob, gender and activation in that order, each only when given, and returns
		/// false at the first invalid value. A dob already applied stays in memory, unpersisted,
		/// when the gender then fails. On success it persists, reschedules the personal-details
		/// post and refilters campaigns on a new thread, passing null as the previous age.
		/// </summary>
		public bool UpdatePersonalData(PlayerCom.UpdatePersonalDataArgs args)
		{
			if (args.Dob.HasValue) {
				DateTime dob = args.Dob.GetValueOrDefault ();
                int age = CalculateAge (dob);
				if (!ValidateAge (age)) {
					return false;
				}
				player.Dob = dob;
                player.Age = age;
			}
            
			if (args.Gender.HasValue) {
				Player.GenderChoice gender = args.Gender.GetValueOrDefault();
				if (!ValidateGenderChoice (gender)) {
					return false;
				}

				player.Gender = gender;
			}
			
			if (args.IsActivated.HasValue) {
				player.Activated = args.IsActivated.GetValueOrDefault();
			}

			PersistPlayer (player);
			// Cleared before scheduling, so that only the task's callback marks the details as
			// sent.
			_hasSentPersonalDetails = false;
			ControllerRepository.GetScheduleControllerInstance ().ScheduleTask (new SendPersonalDetailsTask (player.Dob, player.Gender, this.OnSendPersonalDetailsDone), "SendPersonalDetailsTask");

            new Thread(delegate()
            {
                // filter available campaigns based on the new age
                ControllerRepository.GetCampaignsControllerInstance().HandleCampaignsFilteringAfterActivation(null, player.Age);
            }).Start();

			return true;
		}

		/// <summary>
		/// Called by SendPersonalDetailsTask only after the server accepted the details.
		/// </summary>
		public void OnSendPersonalDetailsDone(object args) {
			_hasSentPersonalDetails = true;
			PersistPlayer (player);
		}
		
		/// <summary>
		/// After this, GetUpdateMessage returns null and bootstrap no longer throws UpdateException
		/// until a sync sets the state again.
		/// </summary>
		public void UpdateClient()
		{
			player.GameClientUpdated = ClientUpdateState.NONE;
			PersistPlayer (player);
		}
		
		
		/// <summary>
		/// Scheduled task that sends the activation SMS; when sending throws SendSmsException, it
		/// reports the error and returns false.
		/// </summary>
		private class SendActivationSmsTask:ITask
		{
			private readonly SmsInfo activationSmsInfo;

			public SendActivationSmsTask (SmsInfo activationSmsInfo)
			{
				this.activationSmsInfo = activationSmsInfo;
			}

			public bool Execute()
			{
				SmsController smsController = ControllerRepository.GetSmsControllerInstance ();
				try {
					CoreLogger.LogInfo (this, "Sending activation sms [" + activationSmsInfo + "]");

					smsController.SendSms (activationSmsInfo.SmsShortCode, activationSmsInfo.SmsMessageBody, null);
					return true;
				} catch (SendSmsException e) {
					String message = "Could not send activation sms [" + activationSmsInfo + "]. Exception: " + e;
					CoreLogger.LogError (this, message, e);					
					ControllerRepository.GetCoreControllerInstance().SendError (message, false);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Scheduled task that posts the dob and gender. Gender becomes text only for MALE and
		/// FEMALE; any other choice leaves it null. Execute returns true whenever no
		/// ApplicationException is thrown, even if the server call returned false, and calls onDone
		/// only when that call returned true.
		/// </summary>
		private class SendPersonalDetailsTask:ITask
		{
			private const string MALE = "Male";
			private const string FEMALE = "Female";
			private readonly DateTime dob;
			private readonly String gender;
			private Action<object> _onDone;

			public SendPersonalDetailsTask (DateTime dob, Player.GenderChoice gender, Action<object> onDone)
			{
				this.dob = dob;
				
				if (gender == Player.GenderChoice.MALE) {
					this.gender = MALE;
				} else if (gender == Player.GenderChoice.FEMALE) {
					this.gender = FEMALE;
				}

				_onDone = onDone;
			}

			
			public bool Execute()
			{
				DataController dataController = ControllerRepository.GetDataControllerInstance ();
				PlayerController playerController = ControllerRepository.GetPlayerControllerInstance ();
				try {
					CoreLogger.LogInfo (this, "Sending personal details to server with dob [" + dob + "]");

					bool success = dataController.UpdatePersonalDetails (playerController.GetApplicationId (), DateTimeUtils.ShortDateFormat (dob), gender);

					if (success && _onDone != null) {
						_onDone ( null );
					}

					return true;
				} catch (ApplicationException e) {
					String message = "Could not update server with personal details. Exception: " + e;
					CoreLogger.LogError (this, message, e);					
					ControllerRepository.GetCoreControllerInstance ().SendError (message, false);
					return false;
				}
			}
		}
		
		public void ActivateBySms(bool autoActivation, SmsInfo activationSmsInfo)
		{
			// When autoActivation is false, nothing is queued or sent.
			if (autoActivation) {
				// Queue sms to be sent out (particular activation sms in this case) via the scheduler
				ControllerRepository.GetScheduleControllerInstance ().ScheduleTask (new SendActivationSmsTask (activationSmsInfo), "SendActivationSmsTask");
			}
		}
		
		public void ActivateBySms()
		{		
			CoreLogger.LogDebug (this, "Called Activation");
			// Counted before queuing, so GetActivationRetryLimitReached includes this attempt;
			// whether the SMS controller can send becomes the auto flag.
			activationRetryCount++;
			ActivateBySms (ControllerRepository.GetSmsControllerInstance ().CanSendSms, GetActivationSmsInfo ());
		}

		public void InitActivation (ICommandListener commandListener)
		{
			// The path is chosen by the ActivationType config read in Initialize.
			if (activationType == ActivationType.SMS) {
				InitActivationBySms (commandListener);
			} else {
				InitActivationByUserDetails (commandListener);
			}
		}

		private void InitActivationByUserDetails (ICommandListener commandListener)
		{
			CoreLogger.LogInfo (this, "InitActivation");
			// Uses only the local activation flag, with no server call.
			bool activated = IsActivatedOnClient ();

			AgeBasedActivationCommand activationCommand = new AgeBasedActivationCommand (this, activated);
			commandListener.Process (activationCommand);
		}

		private void InitActivationBySms (ICommandListener commandListener)
		{
			CoreLogger.LogInfo (this, "InitActivation");
			ApplicationException serverException = null;
			SmsInfo smsInfo = null;
			bool activated = false;
			bool canSendSms = false;

			// An ApplicationException is attached to the command instead of propagating; values
			// not yet read keep their defaults (false, false, null).
			try {
				activated = GetPlayerActivated ();
				SmsController smsController = ControllerRepository.GetSmsControllerInstance ();
				canSendSms = smsController.CanSendSms;
				smsInfo = GetActivationSmsInfo ();
			} catch (ApplicationException e) {
				serverException = e;
				CoreLogger.LogError (this, "ActivationException: " + e);				
			}

			SMSBasedActivationCommand smsActivationCommand = new SMSBasedActivationCommand (this, activated, canSendSms, smsInfo);
			smsActivationCommand.Exception = serverException;
			commandListener.Process (smsActivationCommand);
		}
		
		public UpdateMessage GetUpdateMessage()
		{
			// Same condition as the UpdateException in BootStrap, but this returns the message
			// instead of throwing.
			if (player.GameClientUpdated != ClientUpdateState.NONE) {
				String message = "New Version of application available. Update ....";
				CoreLogger.LogDebug (this, message);
				return new UpdateMessage (player.GameClientUpdated, player.GameClientUpdateMessage, player.GameClientUrl);
			}
			return null;
		}
		
		public bool IsActivatedOnClient()
		{
			CoreLogger.LogDebug (this,"Checking whether the player is activated on the client side");
			return player.Activated;
		}

		public bool GetPlayerActivated()
		{
			CoreLogger.LogDebug (this, "Player GetActivated Called");
			
			Player player  = GetPlayerInstance ();
			bool activated = player.Activated;
			// Throws NoGameException when no next game is available, whatever the activation
			// state.
			if (!player.NextGameAvailable) {
				String message = "No Game Scheduled";
				CoreLogger.LogDebug (this, message);
				throw new NoGameException(message);
			}
			CoreLogger.LogDebug (this, "Player Activated [" + activated + "]");
			return activated;
		}

		public void SetPlayerActivated (bool activated)
		{
			Player playerInstance = GetPlayerInstance ();
			if (playerInstance != null) {
				// Changes memory only; nothing is persisted here.
				playerInstance.Activated = activated;
			}
		}

		public bool GetActivationRetryLimitReached {
			get {
				// With the default maximum of 4, the fourth ActivateBySms call reaches the limit.
				return maxActivationRetryCount <= activationRetryCount;
			}
		}

		private string CreateAnswerKey(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
			// The start time uses DateTime's default ToString, so times that differ only below a
			// second give the same key, and keys match only when built under the same culture.
			return "[" + gameInstanceId.GameId + "][" + gameInstanceId.GameType + "][" + questionSequenceNumber + "][" + gameStartTime + "]";
		}

		public void PersistPlayerAnswer(Answer answer)
		{
			CoreLogger.LogDebug (this, "Persisting player's answer [" + answer + "]");
			Player player = GetPlayerInstance();
			String answerKey = CreateAnswerKey(answer.GameInstanceId, answer.QuestionSequenceNumber, answer.GameStartTime);
			// Replaces any earlier answer to the same question of the same game run, then
			// persists.
			player.PlayerAnswers.AddOrReplace(answerKey, answer);
			PersistPlayer(player);
		}

		public void RemovePersistedPlayerAnswers(GameInstanceId gameInstanceId, DateTime gameStartTime)
		{
			CoreLogger.LogDebug (this, "Removing persisted player answers [gameInstanceId=" + gameInstanceId + "]");
			Player player = GetPlayerInstance ();

			// Removes keys for sequence numbers 0 through 99 only; answers with higher numbers
			// stay cached.
			for (int i = 0; i < 100; i++) {
				String answerKey = CreateAnswerKey (gameInstanceId, i, gameStartTime);
				player.PlayerAnswers.Remove (answerKey);
			}
			PersistPlayer (player);
		}

		public Answer GetPlayerAnswer(GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
			Player player = GetPlayerInstance();
			String answerKey = CreateAnswerKey(gameInstanceId, questionSequenceNumber, gameStartTime);
			Answer answer;

			if (!player.PlayerAnswers.TryGetValue(answerKey, out answer))
			    return null;

			return answer;
		}

		public SmsInfo GetActivationSmsInfo()
		{
			Player player = GetPlayerInstance();

			// Built fresh from the player's SMS fields, which only GetClientStatus updates; under
			// client sync they keep their stored values.
			SmsInfo activationSmsInfo = new SmsInfo ();
			activationSmsInfo.SmsKeyword = player.SmsKeyword;
			activationSmsInfo.SmsMessageBody = player.SmsMessageBody;
			activationSmsInfo.SmsShortCode = player.SmsShortCode;

			CoreLogger.LogDebug (this, "GetActivationSmsInfo [" + activationSmsInfo + "]");

			return activationSmsInfo;
		}
		
		private void PerformTimeSync(Player player)
		{
			TimeSyncController timeSyncController = ControllerRepository.GetTimeSyncControllerInstance ();
			bool synced;
			long offset = timeSyncController.TryPerformTimeSync (player, out synced);

			// On failure, TimeSyncRequired stays set, so GetServerOffset keeps returning null.
			if (synced) {
				player.TimeSyncRequired = false;
				player.ServerOffset = offset;
			}
		}
		
		public long? GetServerOffset ()
		{
			CoreLogger.LogDebug (this,"Get Server offset Called.");
			Player player = GetPlayerInstance ();
			// Null while a time sync is still required.
			if (player.TimeSyncRequired) {
				CoreLogger.LogDebug (this,"Player is not in sync with server");
				return null;
			}
		
			return player.ServerOffset;
		}

		public int PlayerBalance {
			get {
				return GetPlayerInstance ().Balance;
			}
			set {
				GetPlayerInstance().Balance = value;
			}
		}

		public bool PlayerRegisteredForFreeGame {
			get {
				return GetPlayerInstance().RegisteredForFreeGame;
			}
			set {
				GetPlayerInstance().RegisteredForFreeGame = value;
			}
		}

		public long GetGameGroupId()
		{
			return GetPlayerInstance().GameGroupId;
		}

		public long GetGameConfigId()
		{
			return GetPlayerInstance().GameConfigId;
		}
		
		public GameInstanceId GetGameInstanceId()
		{
			// Always the SCHEDULED type, with the current game id from the last status sync.
			return new GameInstanceId(GetPlayerInstance().CurrentGameId, GameType.SCHEDULED);
		}
				
		public string GetApplicationId()
		{
			// Fast path from memory; otherwise GetApplicationIds tries storage and then the
			// server, and null means all of them failed.
			Player p = GetPlayerInstance ();
			if (p != null && p.ApplicationIds != null) {
				return p.ApplicationIds.ApplicationId;
			}
			ApplicationIds ids = GetApplicationIds ();
			if (ids == null) {
				return null;
			}
			return ids.ApplicationId;
		}

		public bool GetNextGameAvailable ()
		{
			return GetPlayerInstance ().NextGameAvailable;
		}

		public void ResetPlayer ()
		{
			// Clears only the bootstrap flag; the next GetPlayerInstance runs BootStrap again on
			// the same cached player.
			hasBootStrapped = false;
		}

		public long GetCurrentGameId() {
			return GetPlayerInstance ().CurrentGameId;
		}

		public bool? DataMigrated {
			get {
				return player.DataMigrated;
			}

			set {
				// A null value is ignored; a non-null one is stored and persisted.
				if (player != null && value.HasValue) {
					player.DataMigrated = value.Value;
					PersistPlayer (player);
				}
			}
		}

		public string MigrationData {
			get {
				return player.MigrationData;
			}

			set {
				player.MigrationData = value;
				PersistPlayer (player);
			}
		}

		public bool NewPlayer {
			get {
				return player.NewPlayer;
			}

			set {
				player.NewPlayer = value;
				PersistPlayer (player);
			}
		}

		public int? Age {
			get {
				// Age = 0 indicates an error in deriving the age from/to the server
				if (player.Age < 1 || !player.Activated)
					return null;

				return player.Age;
			}
		}

		/// <summary>
		/// Uses clientTime, or now when it is null. With no player, no offset is applied and CLIENT
		/// is returned. Otherwise ServerOffset is added in both remaining cases; only the returned
		/// format shows whether the last sync succeeded.
		/// </summary>
		public ServerTimeFormat GetServerTime(DateTime? clientTime, out DateTime serverTime)
		{
			// First, update the actual time value
			if (!clientTime.HasValue)
				serverTime = DateTime.Now;
			else
				serverTime = clientTime.Value;

			// Second, adjust with the proper offset
			// No player? Default to client time
			if (player == null)
				return ServerTimeFormat.CLIENT;

			// Both time are fine
			if (player.SyncWithServer) {			
				serverTime = serverTime.AddMilliseconds(player.ServerOffset);
				return ServerTimeFormat.WITH_CURRENT_OFFSET;
			}

			// Client unsynced, adjust with the last known offset
			serverTime = serverTime.AddMilliseconds(player.ServerOffset);
			return ServerTimeFormat.OLD_OFFSET_BASED;
		}
	}
}

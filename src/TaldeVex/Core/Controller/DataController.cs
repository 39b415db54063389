/*
 * Wraps the game engine's HTTP query API: most public calls check their application id, build a
 * relative query URL from the path and parameter constants, and send it through GetDataFromServer.
 * That method picks the host, adds the protocol, reports analytics and hands off to
 * InnerGetDataFromServer, which does the blackout check, download, unmarshalling and return-code
 * screening. Callers then map the typed response to domain objects, or turn other codes into
 * exceptions, false results or payment states. Initialize must run first. A RETRY response moves
 * the shared blackout end forward, and later requests on that path fail until it passes. Time sync
 * and asset downloads call HttpConnector directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Response;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;

namespace TaldeVex.Core.Controller
{
    // class for interacting with the server through data calls
    public class DataController : BaseController
    {
        #region ConfigurationKeys

        // config key for game endgine url
        private const String CONFIG_KEY_GAME_ENGINE_URL = "DataController.GameEngineUrl";
        // config key for connection protocol
        private const String CONFIG_KEY_CONNECTION_PROTOCOL = "DataController.ConnectionProtocol";
        // config key for retry count
        private const String CONFIG_KEY_CALL_RETRIES_COUNT = "DataController.CallRetriesCount";
        // config key for call timeout
        private const String CONFIG_KEY_CALL_TIMEOUT = "DataController.CallTimeout";
        // config key for asset retry count
        private const String CONFIG_KEY_ASSET_CALL_RETRIES_COUNT = "DataController.AssetCallRetriesCount";
        // config key for asset time out
        private const String CONFIG_KEY_ASSET_CALL_TIMEOUT = "DataController.AssetCallTimeout";
        // config key for cms url
        private const String CONFIG_KEY_CMS_URL = "DataController.CMSUrl";

        #endregion ConfigurationKeys

        // html extension for get requests
        private const String HTML_EXTENSION = ".html";
        // url path to get on demand game
        private const String ONDEMAND_URL_PATH = "ondemandgame/";
        // url path to the gameclient resource
        private const String GAME_CLIENT_URL_PATH = "gameclient/";
        // url path to the campaign resource
        private const String CAMPAIGN_URL_PATH = "campaign/";
        // url path to the basket resource
        private const String BASKET_URL_PATH = "basket/";
        // url path to the player resource
        private const String PLAYER_URL_PATH = "player/";

        // url for call to get application id
        private const String GET_APPLICATION_ID_URL = GAME_CLIENT_URL_PATH + "getApplicationId" + HTML_EXTENSION;
        // url for call to get client status
        private const String GET_CLIENT_STATE_URL = GAME_CLIENT_URL_PATH + "getClientStatus" + HTML_EXTENSION;
        // url for call to sync server
        private const String SYNC_URL = GAME_CLIENT_URL_PATH + "sync" + HTML_EXTENSION;
        // url for call to get game
        private const String GET_GAME_URL = "game/getNextGame" + HTML_EXTENSION;
        // path for post answer
        private const String POST_ANSWER_URL = "postAnswer";
        // path for check success
        private const String CHECK_SUCCESS_URL = "postAnswer";
        // path for get question
        private const String GET_QUESTION_URL = "getQuestion";
        // path for post bulk answers
        private const String POST_BULK_ANSWERS_URL = "postBulkAnswers";
        // path for get get payment options
        private const String GET_PAYMENT_OPTIONS_URL = "gameclient/getPaymentOptions" + HTML_EXTENSION;
        // path for pay
        private const String PAYMENT_URL = "gameclient/pay" + HTML_EXTENSION;
        // path for topup
        private const String TOPUP_URL = "gameclient/topUp" + HTML_EXTENSION;
        // path for get psms payment option
        private const String PAYMENT_INFO_URL = "gameclient/getPaymentInfo" + HTML_EXTENSION;
        // path for join game
        private const String JOIN_GAME_URL = "join";
        // path for get campaigns update
        private const String GET_CAMPAIGNS_UPDATE_URL = "getCampaignsUpdate";
        // path for basket sync
        private const String BASKET_SYNC_URL = "sync";
        // path for redeem coupon
        private const String REDEEM_COUPON_URL = "redeemcoupon";
        // url for call to update personal details
        private const String UPDATE_PERSONAL_DETAILS_URL = "updatePersonalDetails";
        // path for draw entry
        private const String DRAW_ENTRY_URL = "drawEntry";
        // path for activate player
        private const String ACTIVATE_URL = "activate";
        // path for client sync
        private const String CLIENT_SYNC_URL = "clientSync";
        // game group id parameter in the url
        private const String GAME_GROUP_ID_KEY = "gameGroupId";
        // game config id parameter in the url
        private const String GAME_CONFIG_ID_KEY = "gameConfigId";
        // game id parameter in the url
        private const String GAME_ID_KEY = "gameId";
        // application id parameter in the url
        private const String APPLICATION_ID_KEY = "applicationId";
        // client type parameter in the url
        private const String CLIENT_TYPE_KEY = "clientType";
        // client version parameter in the url
        private const String CLIENT_VERSION_KEY = "clientVersion";
        // current Offset parameter in the url
        private const String CURRENT_OFFSET_KEY = "currentOffset";
        // formatted current time parameter in the url
        private const String FORMATTED_CURRENT_TIME_KEY = "formattedCurrentTime";
        // question number parameter in the url
        private const String QUESTION_NUMBER_KEY = "questionNumber";
        // question numbers parameter in the url
        private const String QUESTION_NUMBERS_KEY = "questionNumbers";
        // user answer parameter in the url
        private const String USER_ANSWER_KEY = "userAnswer";
        // user answers parameter in the url
        private const String USER_ANSWERS_KEY = "userAnswers";
        // time taken parameter in the url
        private const String TIME_TAKEN_KEY = "timeTaken";
        // check success parameter in the url
        private const String CHECK_SUCCESS_KEY = "checkSuccess";
        // num games parameter in the url
        private const String NUM_GAMES_KEY = "numGames";
        // pay type parameter in the url
        private const String PAY_TYPE_KEY = "payType";
        // topup type parameter in the url
        private const String TOPUP_TYPE_KEY = "topUpType";
        // card number parameter in the url
        private const String CARD_NUMBER_KEY = "cardNumber";
        // card pin parameter in the url
        private const String CARD_PIN_KEY = "cardPin";
        // card amount parameter in the url
        private const String CARD_AMOUNT_KEY = "cardAmount";
        // game type parameter in the url
        private const String GAME_TYPE_KEY = "gameType";
        // game mode parameter in the url
        private const String GAME_MODE_KEY = "gameMode";
        // game category parameter in the url
        private const String GAME_CATEGORY_KEY = "gameCategory";
        // is safe parameter in the url
        private const String IS_SAFE_KEY = "isSafe";
        // campaign id parameter in the url
        private const String CAMPAIGN_ID_KEY = "campaignId";
        // version key parameter in the url
        private const String VERSION_KEY = "version";
        // client items key parameter in the url
        private const String CLIENT_ITEMS_KEY = "clientItems";
        // gender key parameter in the url
        private const String GENDER_KEY = "gender";
        // dob key parameter in the url
        private const String DOB_KEY = "dob";        
        // apptype
        private const String APP_TYPE_KEY = "appType";
        // client time
        private const String CLIENT_TIME_KEY = "clientTime";
        // net id
        private const String NET_ID_KEY = "netId";
        // net uid
        private const String NET_UID_KEY = "netUID";
        // reg type
        private const String REG_TYPE_KEY = "regType";
        // opt in required
        private const String OPT_IN_KEY = "optin";
        // sign in
        private const String SIGN_IN_KEY = "isLogin";
        // site group
        private const String SITE_GROUP_KEY = "siteGroup";
        // udid key parameter in the url
        private const String UDID_KEY = "udid";
        // email key parameter in the url
        private const String EMAIL_ADDRESS_KEY = "emailAddress";
        // server start time response header param
        public const String SERVER_START_TIME_HEADER_PARAM = "ct-server-start-time";
        // server end time response header param
        public const String SERVER_END_TIME_HEADER_PARAM = "ct-server-end-time";
        // token key parameter in the url
        private const String TOKEN_KEY = "token";
        // return code indicating success
        private const String RETURN_CODE_SUCCESS = "SUCCESS";
        // return code indicating that the client should retry after some time
        private const String RETURN_CODE_RETRY = "RETRY";
        // return code indicating a server error
        private const String RETURN_CODE_SYSTEM_ERROR = "SYSTEM_ERROR";
        // return code indicating that the applicationId was not found on the server
        private const String RETURN_CODE_APPLICATION_ID_NOT_FOUND = "APPLICATION_ID_NOT_FOUND";
        // return code indicating that the client requested post answer or check success outside of the application time window
        private const String RETURN_CODE_OUTSIDE_TIME_WINDOW = "OUTSIDE_TIME_WINDOW";  
        // asymmetric practice game key
        private const String STORAGE_KEY_ASYMMETRIC_PRACTICE_GAME = "AsymmetricPracticeGameCTXml";
        // symmetric practice game key
        private const String STORAGE_KEY_SYMMETRIC_PRACTICE_GAME = "BANDJPracticeGameCTXml";
        // max value for retry period
        private const long MAX_RETRY_PERIOD_LIMIT = 3600000;
        // min value for retry period
        private const long MIN_RETRY_PERIOD_LIMIT = 0;

        // game engine url
        private string gameEngineUrl;
        // cms url
        private string cmsUrl;
        // connection protocol
        private string connectionProtocol;
        // call retries count
        private int callRetriesCount;
        // call timeout
        private int callTimeout;
        // asset call retries count
        private int assetCallRetriesCount;
        // asset call timeout
        private int assetCallTimeOut;
        // end of the server blackout
        private DateTime blackoutEnd = DateTime.Now;
        // instance of random
        private System.Random random = new System.Random();
        // analytics controller instance
        private AnalyticsController analyticsController;

        // initializes the Data controller
        public override void Initialize()
        {
            // Reads the configuration into the fields that the server calls depend on, so this
            // must run before any other method. Until then the protocol and URLs are null, the
            // retry and timeout counts are zero, and analyticsController, which GetDataFromServer
            // dereferences, is null.
            CoreLogger.LogInfo(this, "Initializing Datacontroller");

            // Read all the configuration values
            connectionProtocol = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CONFIG_KEY_CONNECTION_PROTOCOL);
            // gameEngineUrl is stored without the protocol, and connectionProtocol is prefixed per
            // request. cmsUrl on the next line is stored already prefixed and handed on as it is
            // to the campaign converters and to RedeemCoupon callers.
            gameEngineUrl = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CONFIG_KEY_GAME_ENGINE_URL);
			cmsUrl = connectionProtocol + ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CONFIG_KEY_CMS_URL);
            // The call retry count and timeout feed HttpConnector.GetData for query calls. The
            // asset pair on the following lines feeds HttpConnector.GetAsset in GetAssetFromServer
            // instead.
            callRetriesCount = ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(CONFIG_KEY_CALL_RETRIES_COUNT);
            callTimeout = ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(CONFIG_KEY_CALL_TIMEOUT);
            assetCallRetriesCount = ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(CONFIG_KEY_ASSET_CALL_RETRIES_COUNT);
            assetCallTimeOut = ControllerRepository.GetConfigControllerInstance().GetConfigValueInt(CONFIG_KEY_ASSET_CALL_TIMEOUT);
            analyticsController = ControllerRepository.GetAnalyticsControllerInstance();
        }

        // get blackout end time
        public DateTime BlackoutEnd
        {
            // Read by ThrowBlackoutException for its message and exposed so callers can see the
            // current blackout end. Its starting value is the instant this object was constructed.
            get { return blackoutEnd; }
        }

        // gets whether we are in a blackout or now
        private Boolean IsInBlackout()
        {
            // Blackout holds while the current time is at or before blackoutEnd, and only strictly
            // later times end it. Because blackoutEnd starts at construction time, a fresh
            // controller is out of blackout once that instant has passed, unless a RETRY response
            // has pushed the end forward.
            if (DateTime.Now.CompareTo(blackoutEnd) > 0)
            {
                return false;
            }
            return true;
        }

        // updates the server blackout
        // @param retryPeriodInMillis (in milli second)
        private void UpdateBlackout(String strRetryPeriodInMillis)
        {
            // RetryPeriod arrives from the server as text. A missing or empty value leaves the
            // current blackout untouched, and the caller still throws BlackoutException.
            if (String.IsNullOrEmpty(strRetryPeriodInMillis))
            {
                return;
            }

            var retryPeriodInMillis = new long();
            // A non-numeric value fails TryParse and is ignored in the same way as an empty one.
            Boolean successfullyConverted = long.TryParse(strRetryPeriodInMillis, out retryPeriodInMillis);
            if (!successfullyConverted)
            {
                return;
            }
            // Both bounds are exclusive, so a period must be more than 0 and less than 3600000 ms,
            // which is one hour. For "5000", blackoutEnd becomes now plus five seconds, while "0",
            // "-10" or "3600000" leave it unchanged. An accepted value replaces the old end even
            // if the new end is earlier.
            if ((retryPeriodInMillis > MIN_RETRY_PERIOD_LIMIT) && (retryPeriodInMillis < MAX_RETRY_PERIOD_LIMIT))
            {
                blackoutEnd = DateTime.Now.AddMilliseconds(retryPeriodInMillis);
            }
        }

        // load practice game
        public GameInstance LoadPracticeGame(GameFormat gameFormat)
        {
            // Load practice game from resources
            CoreLogger.LogDebug(this, "Trying to load game from resources");
            // Only GameFormat.AsymmetricPracticeGame selects the asymmetric resource; any other
            // format gets the symmetric practice game XML.
            String ctXml = null;
            if (gameFormat == GameFormat.AsymmetricPracticeGame)
            {
                ctXml = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(STORAGE_KEY_ASYMMETRIC_PRACTICE_GAME).AsString();
            }
            else
            {
                ctXml = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(STORAGE_KEY_SYMMETRIC_PRACTICE_GAME).AsString();
            }
            CoreLogger.LogDebug(this, "Successfully Loaded practice Game [" + ctXml + "] from resources ");
            // The practice XML has the same GetNextGameResponse shape as a server download. It
            // goes through the same unmarshaller and GameDataConverter.TransferAllData path as
            // DownloadGameInstance, so both produce a GameInstance the same way.
            if (!String.IsNullOrEmpty(ctXml))
            {
                // Convert the practice game xml into a game Object
                GetNextGameResponse game = (GetNextGameResponse)ObjectMarshaller.Unmarshal(typeof(GetNextGameResponse), ctXml);
                return GameDataConverter.TransferAllData(game.GlobalGameConfig, game.GlobalGameConfig.Endgame, game.Wakeups, game.Themes, game.Questions);
            }
            // Empty resource content is reported as NullReferenceException, not as a server
            // exception, so handlers for ServerErrorException will not catch this case.
            String errorMessage = "Couldnot read practice CTXML";
            CoreLogger.LogError(this, errorMessage);
            throw new NullReferenceException(errorMessage);
        }

        // load assets from resources
        public Asset GetAssetFromResources(String uri)
        {
            // Load asset from resources
            CoreLogger.LogDebug(this, "Trying to load asset from resources using uri [" + uri + "]");
            // The uri is mapped to a resource name by ResourcesController, and the asset comes
            // from local resources. No network call and no blackout check is involved.
            ResourcesController resourcesController = ControllerRepository.GetResourcesControllerInstance();
            String resourceName = resourcesController.ConvertUriStringToResourceName(uri);
            return resourcesController.GetResourceAsset(resourceName);
        }

        // downloads the games from cms
        public GameInstance DownloadGameInstance(String applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, GameFormat gameFormat)
        {
            // An empty application id returns null without a request. Every failure after the
            // request is sent throws, so callers must handle both a null result and exceptions.
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot download game");
                return null;
            }
            CoreLogger.LogDebug(this, ("Trying to download game from server. Using GameGroupId [" + gameGroupId + "] applicationId [" + applicationId + "]  gameConfigId [" + gameConfigId + "] gameInstanceId [" + gameInstanceId + "]")
                + (gameFormat == null ? String.Empty : " gameFormat [" + gameFormat + "]"));
            // set default game type
            GameType gameType = GameType.SCHEDULED;
            // The game type sent to the server defaults to SCHEDULED, and an explicit
            // gameInstanceId takes precedence over gameFormat. For example, with gameInstanceId
            // null and a gameFormat whose GameType is ONDEMAND, that type is sent together with
            // the format's gameCategory and gameMode.
            if (gameInstanceId != null)
            {
                // override game type
                gameType = gameInstanceId.GameType;
            }
            else if (gameFormat != null)
            {
                // override game type
                gameType = gameFormat.GameType;
            }
            // Optional parts are added only when their source is present: gameId needs
            // gameInstanceId, and gameCategory and gameMode need gameFormat. The relative path
            // game/getNextGame.html is later joined to the protocol and the game engine URL.
            String url =
            GET_GAME_URL
            + "?" + APPLICATION_ID_KEY + "=" + applicationId
            + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
            + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
            + (gameInstanceId == null ? String.Empty : "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId)
            + "&" + GAME_TYPE_KEY + "=" + gameType
            + (gameFormat == null ? String.Empty : "&" + GAME_CATEGORY_KEY + "=" + gameFormat.GameCategory)
            + (gameFormat == null ? String.Empty : "&" + GAME_MODE_KEY + "=" + gameFormat.GameMode);

            // A null server address routes this request to the configured game engine URL.
            GetNextGameResponse nextGame = (GetNextGameResponse)GetDataFromServer(null, url, typeof(GetNextGameResponse), false);
            // All four parts must be present before the return code is even checked. A response
            // lacking the global config or the question list goes to ServerErrorException,
            // whatever its code.
            if (nextGame != null && nextGame.Status != null && nextGame.GlobalGameConfig != null && nextGame.Questions != null)
            {
                // A response that parsed fully but carries any code other than SUCCESS is read as
                // no game being scheduled. It is raised as NoGameException rather than as a server
                // error.
                if (RETURN_CODE_SUCCESS.Equals(nextGame.Status.ReturnCode))
                {
                    CoreLogger.LogDebug(this, "GameInstance " + nextGame.ToString() + " retrieved successfully.");
                    return GameDataConverter.TransferAllData(nextGame.GlobalGameConfig, nextGame.GlobalGameConfig.Endgame, nextGame.Wakeups, nextGame.Themes, nextGame.Questions);
                }
                else
                {
                    String errorMessage = "No Game Scheduled";
                    CoreLogger.LogDebug(this, errorMessage);
                    throw new NoGameException(errorMessage);
                }
            }
            else
            {
                String errorMessage = "Error In Retreiving Data from server ";
                CoreLogger.LogDebug(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // gets the time sync data from the server
        public TimeSyncToken GetSyncDataFromServer(String applicationId, long gameGroupId, int timeout, int retries)
        {
            // As with the other public calls, an empty application id returns null without
            // touching the network.
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot get sync data");
                return null;
            }
            CoreLogger.LogDebug(this, "Trying to get time Sync Data from server. Using GameGroupId [" + gameGroupId + "] applicationId [" + applicationId + "]  timeout [" + timeout + "] retries [" + retries + "]");
            // This URL is absolute, built from the protocol plus the game engine URL, because the
            // private overload calls HttpConnector directly. Time sync therefore gets no blackout
            // check, no analytics event and no return-code handling. The random token makes each
            // sync URL differ.
            String requestUrl = connectionProtocol + gameEngineUrl
                + SYNC_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId + "&" + TOKEN_KEY + "=" + random.Next();
            return GetSyncDataFromServer(requestUrl, timeout, retries);
        }

        // gets the time sync data from the server
        private TimeSyncToken GetSyncDataFromServer(String url, int timeout, int retries)
        {
            // Reads response headers, not a body. The server's start and end times come from the
            // ct-server-start-time and ct-server-end-time headers. They are bracketed by a client
            // time taken just before the request and another taken after the headers are parsed.
            CoreLogger.LogDebug(this, "Getting timeSync data from server using url " + url);
            var timeSyncToken = new TimeSyncToken();
            NameValueCollection response = null;
            String serverStart = null;
            String serverEnd = null;
            // As a do-while, the loop makes at least one attempt. A null header collection or a
            // ServerErrorException uses up one retry; other exceptions are not caught here. With
            // retries 3 there are at most three attempts, and with 0 or a negative value exactly
            // one. Running out returns null instead of throwing.
            do
            {
                try
                {
                    // ClientStartTime is reset on every attempt, so a retried request measures
                    // only its own round trip.
                    timeSyncToken.ClientStartTime = DateTime.Now;
                    response = HttpConnector.GetWebHeaderCollection(url, timeout);
                    if (response != null)
                    {
                        serverStart = response.Get(SERVER_START_TIME_HEADER_PARAM);
                        serverEnd = response.Get(SERVER_END_TIME_HEADER_PARAM);
                        timeSyncToken.ServerStartTime = DateTime.Parse(serverStart);
                        timeSyncToken.ServerEndTime = DateTime.Parse(serverEnd);
                        timeSyncToken.ClientEndTime = DateTime.Now;
                        CoreLogger.LogDebug(this, "TimeSync Token " + timeSyncToken + " successfully received from server.");
                    }
                    else
                    {
                        // continue in a do-while jumps to the while test, so the remaining count
                        // is checked before another attempt.
                        retries--;
                        continue;
                    }
                    return timeSyncToken;
                }
                catch (ServerErrorException)
                {
                    retries--;
                }
            }
            while (retries > 0);
            return null;
        }

        // tries joining a game on the server
        public Boolean TryJoinGame(String applicationId, long gameGroupId, GameInstanceId gameInstanceId, out JoinGameData joinGameData)
        {
            // joinGameData is assigned first because out parameters must be set on every returning
            // path, including the early false return.
            joinGameData = null;
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot join game");
                return false;
            }
            CoreLogger.LogDebug(this, "Trying to join game. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] gameInstanceId [" + gameInstanceId + "]");
            // Join uses path segments rather than query parameters. With applicationId "a1" and
            // GameId 42 the path is ondemandgame/join/a1/42/ followed by the game type's string
            // form. gameInstanceId is dereferenced without a check, so it must be non-null.
            String url = ONDEMAND_URL_PATH + JOIN_GAME_URL + "/" + applicationId + "/" + gameInstanceId.GameId + "/" + gameInstanceId.GameType;

            JoinGameResponse joinGameResponse = (JoinGameResponse)GetDataFromServer(url, typeof(JoinGameResponse), false);
            // Only a SUCCESS code returns true, and any other response throws
            // ServerErrorException. false comes back only for an empty application id.
            if (joinGameResponse != null && joinGameResponse.Status != null && RETURN_CODE_SUCCESS.Equals(joinGameResponse.Status.ReturnCode))
            {
                joinGameData = new JoinGameData();
                joinGameData.ServerAddress = joinGameResponse.ServerAddress;
                joinGameData.GameStartTime = DateTimeUtils.ConvertToDateTimeNullable(joinGameResponse.GameStartTime);
                return true;
            }
            else
            {
                String errorMessage = "Error In Joining Game.";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // gets psms payment information
        public PaymentResponseState TryGetPSMSPaymentInfo(String applicationId, long gameGroupId, out SmsInfo smsInfo)
        {
            // smsInfo is filled only for SUCCESS, but a mapped payment state is returned for every
            // code the server sends. Callers must check the returned state before using smsInfo.
            smsInfo = null;
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot make payment");
                return PaymentResponseState.CSystemError;
            }
            CoreLogger.LogDebug(this, "Trying to get psms payment info. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] ");
            // Sent with encodeAnalytics true, so the analytics events receive the page path plus a
            // hash instead of the readable query.
            String url = PAYMENT_INFO_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId;

            GetPsmsInfoResponse getPaymentInfoResponse = (GetPsmsInfoResponse)GetDataFromServer(url, typeof(GetPsmsInfoResponse), true);
            if (getPaymentInfoResponse != null && getPaymentInfoResponse.Status != null)
            {
                if (RETURN_CODE_SUCCESS.Equals(getPaymentInfoResponse.Status.ReturnCode))
                {
                    smsInfo = new SmsInfo();
                    smsInfo.SmsKeyword = getPaymentInfoResponse.SmsKeyword;
                    smsInfo.SmsMessageBody = getPaymentInfoResponse.SmsMessageBody;
                    smsInfo.SmsShortCode = getPaymentInfoResponse.SmsShortCode;
                }
                // PaymentDataConverter turns the raw return code into a PaymentResponseState, so
                // non-success codes become states rather than exceptions. Only a missing response
                // or status throws.
                return PaymentDataConverter.GetPaymentState(getPaymentInfoResponse.Status.ReturnCode);
            }
            else
            {
                String errorMessage = "Error In getting PSMS payment info.";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // does a topup payment
        public PaymentResponseState Topup(String applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, TopupType topupType, String cardNumber, String cardPin, String cardAmount, long numberOfGames, out PaymentInfo paymentInfo)
        {
            // An empty application id is reported as CSystemError without sending a request.
            paymentInfo = null;
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot topup");
                return PaymentResponseState.CSystemError;
            }
            // The log replaces the card number and pin with ***, while the other values are logged
            // as given.
            CoreLogger.LogDebug(this, "Trying to topup. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] gameConfigId [" + gameConfigId + "] gameInstanceId [" + gameInstanceId + "] topupType [" + topupType + "] cardNumber [***] cardPin [***] cardAmount [" + cardAmount + "] numberOfGames [" + numberOfGames + "] ");
            // gameInstanceId must be non-null because its id and type are read without a check.
            // cardNumber is always sent, and null becomes an empty value through concatenation.
            // cardAmount and cardPin are added only when non-empty. The topup type is converted by
            // PaymentDataConverter.parseTopupType.
            String url = TOPUP_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
                + "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId
                + "&" + GAME_TYPE_KEY + "=" + gameInstanceId.GameType
                + "&" + NUM_GAMES_KEY + "=" + numberOfGames
                + "&" + TOPUP_TYPE_KEY + "=" + PaymentDataConverter.parseTopupType(topupType)
                + "&" + CARD_NUMBER_KEY + "=" + cardNumber
                + (String.IsNullOrEmpty(cardAmount) ? String.Empty : "&" + CARD_AMOUNT_KEY + "=" + cardAmount)
                + (String.IsNullOrEmpty(cardPin) ? String.Empty : "&" + CARD_PIN_KEY + "=" + cardPin);

            // Topup is answered with the same PayResponse shape as Pay. On SUCCESS, both copy the
            // new balance and the free-game registration into a new PaymentInfo.
            PayResponse topupResponse = (PayResponse)GetDataFromServer(url, typeof(PayResponse), true);
            if (topupResponse != null && topupResponse.Status != null)
            {
                if (RETURN_CODE_SUCCESS.Equals(topupResponse.Status.ReturnCode))
                {
                    paymentInfo = new PaymentInfo();
                    paymentInfo.Balance = topupResponse.Balance;
                    paymentInfo.RegisteredForFreeGame = topupResponse.RegisteredForFreeGame;
                }
                return PaymentDataConverter.GetPaymentState(topupResponse.Status.ReturnCode);
            }
            else
            {
                String errorMessage = "Error in posting topup request to server ";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }

        }

        // pays for a game
        public PaymentResponseState Pay(String applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, PaymentType paymentType, long numberOfGames, out PaymentInfo paymentInfo)
        {
            // Same contract as Topup: paymentInfo is set only on SUCCESS, while the payment state
            // is returned for every code the server sends.
            paymentInfo = null;
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot make payment");
                return PaymentResponseState.CSystemError;
            }
            CoreLogger.LogDebug(this, "Trying to pay for game. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] gameConfigId [" + gameConfigId + "] gameInstanceId [" + gameInstanceId + "] paymentOptionType [" + paymentType + "] numberOfGames [" + numberOfGames + "] ");
            // numGames and payType are sent alongside the usual game identifiers, and the payment
            // type is converted by PaymentDataConverter.parsePaymentType.
            String url = PAYMENT_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
                + "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId
                + "&" + GAME_TYPE_KEY + "=" + gameInstanceId.GameType
                + "&" + NUM_GAMES_KEY + "=" + numberOfGames
                + "&" + PAY_TYPE_KEY + "=" + PaymentDataConverter.parsePaymentType(paymentType);

            // Uses hashed analytics, as do the PSMS info and topup calls; TryGetPaymentOptions
            // sends its query readable.
            PayResponse payResponse = (PayResponse)GetDataFromServer(url, typeof(PayResponse), true);
            if (payResponse != null && payResponse.Status != null)
            {
                if (RETURN_CODE_SUCCESS.Equals(payResponse.Status.ReturnCode))
                {
                    paymentInfo = new PaymentInfo();
                    paymentInfo.Balance = payResponse.Balance;
                    paymentInfo.RegisteredForFreeGame = payResponse.RegisteredForFreeGame;
                }
                return PaymentDataConverter.GetPaymentState(payResponse.Status.ReturnCode);
            }
            else
            {
                String errorMessage = "Error In posting paymwnt to server ";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }

        }

        // gets the payment options from server
        public PaymentResponseState TryGetPaymentOptions(String applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, out PaymentOptions paymentOptions)
        {
            // Unlike the other payment calls, this one passes encodeAnalytics false, so its full
            // query appears in the analytics events.
            paymentOptions = null;
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot get payment option");
                return PaymentResponseState.CSystemError;
            }
            CoreLogger.LogDebug(this, "Trying to get payment option. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] gameConfigId [" + gameConfigId + "] gameInstanceId [" + gameInstanceId + "] ");
            String url = GET_PAYMENT_OPTIONS_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
                + "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId
                + "&" + GAME_TYPE_KEY + "=" + gameInstanceId.GameType;

            // On SUCCESS, every option flag, price and product id is copied field by field into a
            // new PaymentOptions. A non-success code leaves paymentOptions null but still returns
            // the mapped state.
            GetPaymentOptionsResponse getPaymentOptionsResponse = (GetPaymentOptionsResponse)GetDataFromServer(url, typeof(GetPaymentOptionsResponse), false);
            if (getPaymentOptionsResponse != null && getPaymentOptionsResponse.Status != null)
            {
                if (RETURN_CODE_SUCCESS.Equals(getPaymentOptionsResponse.Status.ReturnCode))
                {
                    paymentOptions = new PaymentOptions();
                    paymentOptions.CouponEnabled = getPaymentOptionsResponse.CouponEnabled;
                    paymentOptions.CouponsBalance = getPaymentOptionsResponse.CouponsBalance;
                    paymentOptions.UleCardEnabled = getPaymentOptionsResponse.UleCardEnabled;
                    paymentOptions.UleCardPrice = getPaymentOptionsResponse.UleCardPrice;
                    paymentOptions.EWalletEnabled = getPaymentOptionsResponse.EWalletEnabled;
                    paymentOptions.EWalletPrice = getPaymentOptionsResponse.EWalletPrice;
                    paymentOptions.SmsEnabled = getPaymentOptionsResponse.SmsEnabled;
                    paymentOptions.SmsPrice = getPaymentOptionsResponse.SmsPrice;
                    paymentOptions.InAppPurchaseEnabled = getPaymentOptionsResponse.InAppPurchaseEnabled;
                    paymentOptions.InAppPurchaseProductID = getPaymentOptionsResponse.InAppPurchaseProductID;
                }
                return PaymentDataConverter.GetPaymentState(getPaymentOptionsResponse.Status.ReturnCode);
            }
            else
            {
                String errorMessage = "Error In getting payment option from server ";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }


        // posts bulk answers to answers
        public Boolean TryPostBulkAnswers(String applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, Answer[] answers)
        {
            // Returns false without a request for an empty application id, and, after a warning,
            // for a null or empty answer array. Once the request is sent, anything but SUCCESS
            // throws ServerErrorException.
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot post bulk answer");
                return false;
            }
            CoreLogger.LogDebug(this, "Trying to post bulk answer to server. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] gameConfigId [" + gameConfigId + "] gameInstanceId [" + gameInstanceId + "] number of answers posted [" + (answers == null ? 0 : answers.Length) + "]");
            if (answers == null || answers.Length == 0)
            {
                CoreLogger.LogWarning(this, "No answers found. Stopping post bulk answer ");
                return false;
            }

            String url = null;
            // Scheduled and on-demand games post to different endpoints with different parameter
            // layouts. The choice comes from gameInstanceId's game type, so gameInstanceId must be
            // non-null.
            if (!gameInstanceId.GameType.Equals(GameType.ONDEMAND))
            {
                url = GAME_CLIENT_URL_PATH + POST_BULK_ANSWERS_URL + HTML_EXTENSION + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
                    + "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + gameInstanceId.GameType;
                foreach (Answer answer in answers)
                {
                    // In the scheduled layout the question number is folded into the key name,
                    // while the userAnswer and timeTaken keys repeat unchanged once per answer.
                    // Answers to questions 3 and 4 append
                    // &questionNumber3=3&userAnswer=..&timeTaken=..&questionNumber4=4&userAnswer=..&timeTaken=...
                    url += "&" + QUESTION_NUMBER_KEY + answer.QuestionSequenceNumber
                    + "=" + answer.QuestionSequenceNumber
                    + "&" + USER_ANSWER_KEY
                    + "=" + GameDataConverter.ConvertPlayersAnswer(answer)
                    + "&" + TIME_TAKEN_KEY + "=" + answer.TimeTaken;
                }
            }
            else
            {
                // The on-demand endpoint path has no .html suffix.
                url = ONDEMAND_URL_PATH + POST_BULK_ANSWERS_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
                    + "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + gameInstanceId.GameType;
                foreach (Answer answer in answers)
                {
                    // On-demand answers repeat the plain questionNumbers and userAnswers keys once
                    // per answer and send no time taken. Questions 3 and 4 append
                    // &questionNumbers=3&userAnswers=..&questionNumbers=4&userAnswers=...
                    url += "&" + QUESTION_NUMBERS_KEY
                    + "=" + answer.QuestionSequenceNumber
                    + "&" + USER_ANSWERS_KEY
                    + "=" + GameDataConverter.ConvertPlayersAnswer(answer);
                }
            }

            // A null server address sends the bulk post to the configured game engine URL.
            PostAnswerResponse postAnswerResponse = (PostAnswerResponse)GetDataFromServer(null, url, typeof(PostAnswerResponse), false);
            if (postAnswerResponse != null && postAnswerResponse.Status != null && RETURN_CODE_SUCCESS.Equals(postAnswerResponse.Status.ReturnCode))
            {
                return true;
            }
            else
            {
                String errorMessage = "Error In Posting Data to server ";
                CoreLogger.LogDebug(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // posts the answer (whether success/safe/wrong)
        public Boolean TryPostAnswer(String applicationId, Answer answer, String serverAddress)
        {
            // An empty application id returns false. Every other outcome is either true on SUCCESS
            // or an exception, so callers tell failures apart by exception type.
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot post answer");
                return false;
            }
            CoreLogger.LogDebug(this, "Trying to post answer to server. Using applicationId [" + applicationId + "] answer [" + (answer == null ? string.Empty : answer.ToString()) + "] ");
            // A null answer throws NullReferenceException before any URL is built, because the
            // answer's game identifiers are read below.
            if (answer == null || String.IsNullOrEmpty(applicationId))
            {
                String errorMessage = "Answer or Application Id cannot be null";
                CoreLogger.LogError(this, errorMessage);
                throw new NullReferenceException(errorMessage);
            }

            String url = null;
            // Both branches send the same parameter set. They differ only in the base path:
            // gameclient/postAnswer.html for non-on-demand games and ondemandgame/postAnswer for
            // on-demand ones.
            if (!answer.GameInstanceId.GameType.Equals(GameType.ONDEMAND))
            {
                url = GAME_CLIENT_URL_PATH + POST_ANSWER_URL + HTML_EXTENSION + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + answer.GameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + answer.GameConfigId
                    + "&" + GAME_ID_KEY + "=" + answer.GameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + answer.GameInstanceId.GameType
                    + "&" + QUESTION_NUMBER_KEY + "=" + answer.QuestionSequenceNumber
                    + "&" + USER_ANSWER_KEY
                    + "=" + GameDataConverter.ConvertPlayersAnswer(answer)
                    + "&" + TIME_TAKEN_KEY + "=" + answer.TimeTaken;
            }
            else
            {
                url = ONDEMAND_URL_PATH + POST_ANSWER_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + answer.GameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + answer.GameConfigId
                    + "&" + GAME_ID_KEY + "=" + answer.GameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + answer.GameInstanceId.GameType
                    + "&" + QUESTION_NUMBER_KEY + "=" + answer.QuestionSequenceNumber
                    + "&" + USER_ANSWER_KEY
                    + "=" + GameDataConverter.ConvertPlayersAnswer(answer)
                    + "&" + TIME_TAKEN_KEY + "=" + answer.TimeTaken;
            }

            // A non-empty serverAddress replaces the game engine host for this request, and null
            // or empty falls back to the configured engine URL. The protocol is prefixed either
            // way.
            PostAnswerResponse postAnswerResponse = (PostAnswerResponse)GetDataFromServer(serverAddress, url, typeof(PostAnswerResponse), false);
            if (postAnswerResponse != null && postAnswerResponse.Status != null)
            {
                // OUTSIDE_TIME_WINDOW is checked before SUCCESS and raised as
                // OutsideTimeWindowException, which is distinct from the ServerErrorException
                // below.
                if (RETURN_CODE_OUTSIDE_TIME_WINDOW.Equals(postAnswerResponse.Status.ReturnCode))
                {
                    String errorMessage = "Post Answer Requested outside of allowed time window";
                    CoreLogger.LogError(this, errorMessage);
                    throw new OutsideTimeWindowException(errorMessage);
                }
                if (RETURN_CODE_SUCCESS.Equals(postAnswerResponse.Status.ReturnCode))
                {
                    return true;
                }
            }
            {
                // Reached for a missing response or status, and for any code other than SUCCESS or
                // OUTSIDE_TIME_WINDOW.
                String errorMessage = "Error In Retreiving Data from server ";
                CoreLogger.LogDebug(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // posts the answer second time and gets whether the answer is correct/safe/wrong
        public Boolean TryCheckSuccess(String applicationId, Answer userAnswer, out Answer correctAnswer, out Question nextQuestion, String serverAddress, Boolean isSafe)
        {
            // Both out parameters are assigned first, so they hold null on the early false return.
            nextQuestion = null;
            correctAnswer = null;
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot check answer");
                return false;
            }
            CoreLogger.LogDebug(this, "Trying to post answer second time to server. Using applicationId [" + applicationId + "] userAnswer [" + (userAnswer == null ? string.Empty : userAnswer.ToString()) + "] ");
            if (userAnswer == null || String.IsNullOrEmpty(applicationId))
            {
                String errorMessage = "Answer or Application Id cannot be null";
                CoreLogger.LogError(this, errorMessage);
                throw new NullReferenceException(errorMessage);
            }

            String url = null;
            // The query matches TryPostAnswer's and goes to the same postAnswer path, with
            // checkSuccess=true and the isSafe flag appended. Those two parameters are what set
            // this request apart. The flag is written in bool's string form, True or False.
            if (!userAnswer.GameInstanceId.GameType.Equals(GameType.ONDEMAND))
            {
                url = GAME_CLIENT_URL_PATH + CHECK_SUCCESS_URL + HTML_EXTENSION + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + userAnswer.GameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + userAnswer.GameConfigId
                    + "&" + GAME_ID_KEY + "=" + userAnswer.GameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + userAnswer.GameInstanceId.GameType
                    + "&" + QUESTION_NUMBER_KEY + "=" + userAnswer.QuestionSequenceNumber
                    + "&" + USER_ANSWER_KEY
                    + "=" + GameDataConverter.ConvertPlayersAnswer(userAnswer)
                    + "&" + TIME_TAKEN_KEY + "=" + userAnswer.TimeTaken
                    + "&" + CHECK_SUCCESS_KEY + "=" + "true"
                    + "&" + IS_SAFE_KEY + "=" + isSafe;
            }
            else
            {
                url = ONDEMAND_URL_PATH + CHECK_SUCCESS_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + userAnswer.GameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + userAnswer.GameConfigId
                    + "&" + GAME_ID_KEY + "=" + userAnswer.GameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + userAnswer.GameInstanceId.GameType
                    + "&" + QUESTION_NUMBER_KEY + "=" + userAnswer.QuestionSequenceNumber
                    + "&" + USER_ANSWER_KEY
                    + "=" + GameDataConverter.ConvertPlayersAnswer(userAnswer)
                    + "&" + TIME_TAKEN_KEY + "=" + userAnswer.TimeTaken
                    + "&" + CHECK_SUCCESS_KEY + "=" + "true"
                    + "&" + IS_SAFE_KEY + "=" + isSafe;
            }

            // As in TryPostAnswer, a non-empty serverAddress sends this call to that host instead
            // of the configured game engine.
            CheckSuccessResponse postAnswerResponse = (CheckSuccessResponse)GetDataFromServer(serverAddress, url, typeof(CheckSuccessResponse), false);
            if (postAnswerResponse != null && postAnswerResponse.Status != null)
            {
                if (RETURN_CODE_OUTSIDE_TIME_WINDOW.Equals(postAnswerResponse.Status.ReturnCode))
                {
                    String errorMessage = "Check Success Requested outside of allowed time window";
                    CoreLogger.LogError(this, errorMessage);
                    throw new OutsideTimeWindowException(errorMessage);
                }
                // On SUCCESS, the correct answer is built as a new Answer that carries the user's
                // game group, config, instance and question sequence identifiers.
                if (RETURN_CODE_SUCCESS.Equals(postAnswerResponse.Status.ReturnCode))
                {
                    correctAnswer = new Answer();
                    correctAnswer.GameGroupId = userAnswer.GameGroupId;
                    correctAnswer.GameConfigId = userAnswer.GameConfigId;
                    correctAnswer.GameInstanceId = userAnswer.GameInstanceId;
                    correctAnswer.QuestionSequenceNumber = userAnswer.QuestionSequenceNumber;
                    // The source of the correctness flags depends on the response: with no Answer
                    // element they are read from Status, otherwise from Answer.
                    if (postAnswerResponse.Answer == null)
                    {
                        // asymmetric
                        correctAnswer.Answer1Correct = postAnswerResponse.Status.Answer1Correct;
                        correctAnswer.Answer2Correct = postAnswerResponse.Status.Answer2Correct;
                        correctAnswer.Answer3Correct = postAnswerResponse.Status.Answer3Correct;
                        // This writes to the caller's userAnswer object: Success records whether
                        // the submitted answer was right.
                        userAnswer.Success = postAnswerResponse.Status.AnswerCorrect;
                        correctAnswer.EliminatorAnswer = postAnswerResponse.Status.CorrectAnswer;
                    }
                    else
                    {
                        // symmetric
                        correctAnswer.Answer1Correct = postAnswerResponse.Answer.Answer1Correct;
                        correctAnswer.Answer2Correct = postAnswerResponse.Answer.Answer2Correct;
                        correctAnswer.Answer3Correct = postAnswerResponse.Answer.Answer3Correct;
                        userAnswer.Success = postAnswerResponse.Answer.AnswerCorrect;
                        correctAnswer.EliminatorAnswer = postAnswerResponse.Answer.CorrectAnswer;
                    }
                    // userAnswer is also marked Posted, so the caller's object shows that the
                    // check went through.
                    userAnswer.Posted = true;
                    // The response may carry a next question. nextQuestion stays null when
                    // ParseQuestion yields null, and true is returned either way.
                    Question question = GameDataConverter.ParseQuestion(postAnswerResponse.Question
                        , userAnswer.GameGroupId, userAnswer.GameConfigId, userAnswer.GameInstanceId);
                    if (question != null)
                    {
                        nextQuestion = question;
                    }
                    return true;
                }
            }
            {

                // Reached when the response or status is missing, or when the code is neither
                // SUCCESS nor OUTSIDE_TIME_WINDOW.
                String errorMessage = "Error In Retreiving Data from server ";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // gets a question from the server
        public Question GetQuestion(String applicationId, long gameGroupId, long gameConfigId, GameInstanceId gameInstanceId, int questionSequenceNumber, string serverAddress)
        {
            // Returns null for an empty application id, without a request.
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot get question");
                return null;
            }
            CoreLogger.LogDebug(this, "Trying to get question from server. Using applicationId [" + applicationId + "] gameGroupId [" + gameGroupId + "] gameConfigId [" + gameConfigId + "] gameInstanceId [" + gameInstanceId + "] QuestionSequenceNumber [" + questionSequenceNumber + "] ");
            String url = null;
            // Non-on-demand games pass the question request as query parameters, while on-demand
            // games use path segments.
            if (!gameInstanceId.GameType.Equals(GameType.ONDEMAND))
            {
                url = GAME_CLIENT_URL_PATH + GET_QUESTION_URL + HTML_EXTENSION + "?" + APPLICATION_ID_KEY + "=" + applicationId
                    + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                    + "&" + GAME_CONFIG_ID_KEY + "=" + gameConfigId
                    + "&" + GAME_ID_KEY + "=" + gameInstanceId.GameId
                    + "&" + GAME_TYPE_KEY + "=" + gameInstanceId.GameType
                    + "&" + QUESTION_NUMBER_KEY + "=" + questionSequenceNumber;
            }
            else
            {
                // With applicationId "a1", question 4 and GameId 77 the path is
                // ondemandgame/getQuestion/a1/4/77. The game group and config ids are not sent in
                // this form.
                url = ONDEMAND_URL_PATH + GET_QUESTION_URL + "/" + applicationId + "/" + questionSequenceNumber + "/" + gameInstanceId.GameId;
            }

            // The question is requested from serverAddress when it is given, otherwise from the
            // configured game engine.
            GetQuestionResponse getQuestionResponse = (GetQuestionResponse)GetDataFromServer(serverAddress, url, typeof(GetQuestionResponse), false);
            if (getQuestionResponse != null && getQuestionResponse.Status != null)
            {
                // Only OUTSIDE_TIME_WINDOW raises an exception here. Any other non-success code
                // falls through to a null result instead of throwing, unlike TryPostAnswer.
                if (RETURN_CODE_OUTSIDE_TIME_WINDOW.Equals(getQuestionResponse.Status.ReturnCode))
                {
                    String errorMessage = "Question Requested outside of allowed time window";
                    CoreLogger.LogError(this, errorMessage);
                    throw new OutsideTimeWindowException(errorMessage);
                }
                if (RETURN_CODE_SUCCESS.Equals(getQuestionResponse.Status.ReturnCode))
                {
                    // ParseQuestion receives the caller's group, config and instance ids along
                    // with the returned question data.
                    return GameDataConverter.ParseQuestion(getQuestionResponse.Question, gameGroupId, gameConfigId, gameInstanceId);
                }
            }
            return null;
        }

        // gets client status
        public Player GetClientStatus(String applicationId, long gameGroupId, String clientType, String clientVersion, String formattedCurrentTime, long serverOffset)
        {
            // Returns null for an empty application id, without a request.
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot get client status");
                return null;
            }
            CoreLogger.LogDebug(this, "Trying to get client status from server. Using GameGroupId [" + gameGroupId + "] applicationId [" + applicationId + "]  clientType [" + clientType + "] clientVersion [" + clientVersion + "]  formattedCurrentTime [" + formattedCurrentTime + "] serverOffset [" + serverOffset + "]");
            // Besides the identifiers, the client reports its type, version, formatted current
            // time and server offset. A random token makes each URL differ.
            String url = GET_CLIENT_STATE_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + "&" + GAME_GROUP_ID_KEY + "=" + gameGroupId
                + "&" + CLIENT_TYPE_KEY + "=" + clientType
                + "&" + CLIENT_VERSION_KEY + "=" + clientVersion
                + "&" + FORMATTED_CURRENT_TIME_KEY + "=" + formattedCurrentTime
                + "&" + TOKEN_KEY + "=" + random.Next()
                + "&" + CURRENT_OFFSET_KEY + "=" + serverOffset;

            GetClientStatusResponse getClientStatus = (GetClientStatusResponse)GetDataFromServer(url, typeof(GetClientStatusResponse), false);
            if (getClientStatus != null && getClientStatus.Status != null)
            {
                if (RETURN_CODE_SUCCESS.Equals(getClientStatus.Status.ReturnCode))
                {
                    // On SUCCESS, the response fields are copied one for one into a new Player.
                    // The one conversion is GameClientUpdated: only a true value maps to
                    // ClientUpdateState.UPDATE, and anything else maps to NONE.
                    CoreLogger.LogDebug(this, "Client Status " + getClientStatus.ToString() + " retrieved successfully.");
                    // Download successful, return the data
                    return new Player()
                    {
                        Balance = getClientStatus.Balance,
                        RegisteredForFreeGame = getClientStatus.RegisteredForFreeGame,
                        Activated = getClientStatus.Activated,
                        SmsShortCode = getClientStatus.SmsShortCode,
                        SmsKeyword = getClientStatus.SmsKeyword,
                        SmsMessageBody = getClientStatus.SmsMessageBody,
                        SmsIOSMessageBody = getClientStatus.SmsIOSMessageBody,
                        NextGameAvailable = getClientStatus.NextGameAvailable,
                        GameConfigId = getClientStatus.GameConfigId,
                        CurrentGameId = getClientStatus.CurrentGameId,
                        TimeSyncRequired = getClientStatus.TimeSyncRequired,
                        SyncHttpTimeoutInMillis = getClientStatus.SyncHttpTimeoutInMillis,
                        MaxNetworkLatencyInMillis = getClientStatus.MaxNetworkLatencyInMillis,
                        GameClientUpdated = getClientStatus.GameClientUpdated == true ? ClientUpdateState.UPDATE : ClientUpdateState.NONE,
                        GameClientUpdateMessage = getClientStatus.GameClientUpdateMessage,
                        GameClientUrl = getClientStatus.GameClientUrl,
                        ApplicationUrl = getClientStatus.ApplicationUrl,
                        CheckSuccessPercent = getClientStatus.CheckSuccessPercent,
                        PostAnswerPercent = getClientStatus.PostAnswerPercent,
                        RandomValue = getClientStatus.RandomValue,
                        InSample = getClientStatus.InSample,
                        JoinGameEnd = getClientStatus.JoinGameEnd
                    };
                }
                else if (RETURN_CODE_SYSTEM_ERROR.Equals(getClientStatus.Status.ReturnCode))
                {

                    // For client status, SYSTEM_ERROR is treated as no game being scheduled and
                    // raised as NoGameException. Other codes fall to the ServerErrorException
                    // below.
                    String errorMessage = "No Game Scheduled";
                    CoreLogger.LogDebug(this, errorMessage);
                    throw new NoGameException(errorMessage);
                }
            }
            // Handle errors
            {
                // Reached for a missing response or status, and for any code other than SUCCESS or
                // SYSTEM_ERROR.
                String errorMessage = "Error In Retreiving Data from server ";
                CoreLogger.LogDebug(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }

        // gets application id from the server for site group and udid
        public ApplicationIds GetApplicationIdsFromServer(long gameGroupId, String udid, String siteGroupKey)
        {
            // Takes no application id because this call obtains one. The request is keyed by game
            // group, udid and site group, with a random token so repeated requests differ.
            CoreLogger.LogDebug(this, "Trying to get application id from server. Using GameGroupId [" + gameGroupId + "], siteGroupKey [" + siteGroupKey + "], udid [" + udid + "]");
            String url = GET_APPLICATION_ID_URL + "?" + GAME_GROUP_ID_KEY + "=" + gameGroupId + "&" + UDID_KEY + "=" + udid + "&" + SITE_GROUP_KEY + "=" + siteGroupKey + "&" + TOKEN_KEY + "=" + random.Next();

            // Sent to the game engine with readable analytics. On SUCCESS, both the full and the
            // short application id are returned; any other code throws ServerErrorException.
            GetApplicationIdResponse getApplicationIdResponse = (GetApplicationIdResponse)GetDataFromServer(url, typeof(GetApplicationIdResponse), false);
            String errorMessage = null;
            if (getApplicationIdResponse != null && getApplicationIdResponse.Status != null && RETURN_CODE_SUCCESS.Equals(getApplicationIdResponse.Status.ReturnCode))
            {
                if (getApplicationIdResponse != null && getApplicationIdResponse.Status != null && RETURN_CODE_SUCCESS.Equals(getApplicationIdResponse.Status.ReturnCode))
                {
                    // Download successful, return the application id
                    return new ApplicationIds()
                    {
                        ApplicationId = getApplicationIdResponse.ApplicationId,
                        ShortApplicationId = getApplicationIdResponse.ShortApplicationId
                    };
                }
            }
            // Handle errors
            errorMessage = "Error In Retreiving Data from server ";
            CoreLogger.LogDebug(this, errorMessage);
            throw new ServerErrorException(errorMessage);
        }


        // method to get the data from server
        private BaseResponse GetDataFromServer(String queryString
            , Type type, Boolean encodeAnalytics)
        {
            // Shorthand for calls to the configured game engine. Passing gameEngineUrl explicitly
            // gives the same host as passing null to the four-argument overload.
            return GetDataFromServer(gameEngineUrl, queryString, type, encodeAnalytics);
        }
         
        // returns analytic string
        private String GetAnalyticString(String urlString, Boolean encodeAnalytics)
        {
            // Returns the string unchanged when it is empty or hashing is not requested. Otherwise
            // the query part is replaced by a hash of the entire string, path included. For
            // example, "gameclient/pay.html?applicationId=a1&numGames=1" becomes
            // "gameclient/pay.html?" followed by SecurityUtils.CalculateHash of that whole text.
            if (String.IsNullOrEmpty(urlString) || !encodeAnalytics)
            {
                return urlString;
            }
            // Only the first '?' splits the path from the query. A string with no '?' is hashed
            // whole, and no path is kept.
            int queryIndex = urlString.IndexOf("?");
            if (queryIndex > -1)
            {
                String pageSubPath = urlString.Substring(0, queryIndex);

                return pageSubPath + "?" + SecurityUtils.CalculateHash(urlString);
            }
            else
            {
                return SecurityUtils.CalculateHash(urlString);
            }
        }

        // method to get the data from server
        private BaseResponse GetDataFromServer(String serverAddress
            , String queryString, Type type, Boolean encodeAnalytics)
        {
            // The request event is sent before the network call, so a request is recorded in
            // analytics even when it later fails.
            String analyticString = GetAnalyticString(queryString, encodeAnalytics);
            analyticsController.SendRequestEvent(analyticString);
            DateTime startTime = DateTime.Now;
            BaseResponse response = null;
            // An empty serverAddress falls back to gameEngineUrl. The protocol is prefixed
            // afterwards, so both cases get it.
            String serverUrl = gameEngineUrl;
            if (!String.IsNullOrEmpty(serverAddress))
            {
                serverUrl = serverAddress;
            }
            serverUrl = connectionProtocol + serverUrl;
            try
            {
                response = InnerGetDataFromServer(serverUrl, queryString, type);
                // Elapsed time runs from just before the blackout check to after unmarshalling,
                // truncated to whole milliseconds. The response's return code is reported, or the
                // text "null" when no response came back.
                analyticsController.SendResponseEvent(analyticString, response != null ? response.Status.ReturnCode : "null", (int)(DateTime.Now - startTime).TotalMilliseconds);
            }
            catch (ApplicationException appException)
            {
                // Only ApplicationException failures get a response event, with the exception's
                // type name in place of a return code. The exception is then rethrown unchanged.
                // Other exception types propagate with no response event.
                analyticsController.SendResponseEvent(analyticString, appException.GetType().ToString(), (int)(DateTime.Now - startTime).TotalMilliseconds);
                throw;
            }
            return response;
        }

        // method to get the data from server
        private BaseResponse InnerGetDataFromServer(String serverUrl, String queryString
            , Type type)
        {
            // The debug log hashes the query through GetAnalyticString with true, whatever the
            // caller chose for encodeAnalytics.
            CoreLogger.LogDebug(this, "GetDataFromServer using serverUrl [" + serverUrl + "] and queryString [" + GetAnalyticString(queryString, true) + "]");
            // The blackout check comes before any network work. While a RETRY period lasts,
            // requests fail at once with BlackoutException and never reach the server.
            if (IsInBlackout())
            {
                ThrowBlackoutException();
            }

            // Server call return data
            String contentsOfTheFileDownloaded = null;
            // Create the game start query
            String executeUrl = serverUrl + queryString;
            String errorMessage = null;
            // executeUrl is the server URL and the relative query concatenated with no separator
            // added; an empty result is the only invalid case tested.
            if (String.IsNullOrEmpty(executeUrl))
            {
                errorMessage = "Server Url [" + executeUrl + "] is invalid";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
            try
            {
                CoreLogger.LogDebug(this, "Trying to getdata from server using url [" + serverUrl + GetAnalyticString(queryString, true) + "]");
                // HttpConnector.GetData receives the configured retry count and timeout, so
                // retries for query calls happen inside the connector rather than in this method.
                contentsOfTheFileDownloaded = HttpConnector.GetData(executeUrl, callRetriesCount, callTimeout, true);
                if (String.IsNullOrEmpty(contentsOfTheFileDownloaded))
                {
                    errorMessage = "Could not read data from server";
                    CoreLogger.LogError(this, errorMessage);
                    // An empty body is treated like a failed download and raised as
                    // ServerErrorException.
                    throw new ServerErrorException(errorMessage);
                }

                // Unmarshalling the xml
				BaseResponse serverResponse = (BaseResponse)ObjectMarshaller.Unmarshal(type, contentsOfTheFileDownloaded);

                // A response is returned only when it unmarshals with a Status. Otherwise control
                // falls through to the final ServerErrorException.
                if (serverResponse != null && serverResponse.Status != null)
                {
                    // Server is busy respond with a retry 
                    if (RETURN_CODE_RETRY.Equals(serverResponse.Status.ReturnCode))
                    {
                        CoreLogger.LogError(this, "Server is busy and in blackout. Requested with url [" + executeUrl + "]");
                        // RETRY extends the blackout only when the server sends a retry period;
                        // without one the current end stays. BlackoutException is thrown in both
                        // cases.
                        if (serverResponse.Status != null && !String.IsNullOrEmpty(serverResponse.Status.RetryPeriod))
                        {
                            UpdateBlackout(serverResponse.Status.RetryPeriod);
                        }
                        ThrowBlackoutException();
                    }
                    // Application is with invalid application id, ignoring this usage of the site
                    else if (RETURN_CODE_APPLICATION_ID_NOT_FOUND.Equals(serverResponse.Status.ReturnCode))
                    {
                        // An application id unknown to the server raises
                        // ApplicationIdNotFoundException.
                        errorMessage = "Application Id not found on the server";
                        CoreLogger.LogError(this, errorMessage);
                        throw new ApplicationIdNotFoundException(errorMessage);
                    }
                    // Success in parsing the response
                    else if (RETURN_CODE_SUCCESS.Equals(serverResponse.Status.ReturnCode))
                    {
                        CoreLogger.LogDebug(this, "Data Retrieved Successfully from Server.");
                        return serverResponse;
                    }
                    // Any other return code, such as SYSTEM_ERROR or OUTSIDE_TIME_WINDOW, is
                    // returned as it is for the calling method to interpret.
                    return serverResponse;
                }
            }
            catch (ServerErrorException sErr)
            {
                // ServerErrorException, ServerTimeoutException and BlackoutException are caught
                // ahead of the general ApplicationException handler and passed on, so their own
                // types reach the caller.
                throw sErr;
            }
            catch (ServerTimeoutException sTime)
            {
                throw sTime;
            }
            catch (BlackoutException bErr)
            {
                throw bErr;
            }
            // We are here because we couldnot complete the download for some reason
            catch (ApplicationException)
            {
                // Any other ApplicationException raised while downloading or unmarshalling is
                // replaced by a ServerErrorException whose message carries the URL.
                errorMessage = "Could not retrieve data from server. Url = [" + executeUrl + "]";
                CoreLogger.LogError(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
            // Reached when the unmarshalled response or its Status is null.
            errorMessage = "Could not retrieve data from server. Url = [" + executeUrl + "]";
            CoreLogger.LogError(this, errorMessage);
            throw new ServerErrorException(errorMessage);
        }

        // gets asset from server
        public Byte[] GetAssetFromServer(String url)
        {
            // The URL is used exactly as given: no protocol prefix, blackout check or analytics
            // events apply. The asset retry count and timeout are used instead of the query ones.
            CoreLogger.LogDebug(this, "GetAssetFromServer using url [" + url + "]");
            // A null or empty URL throws ServerErrorException before any download.
            if (String.IsNullOrEmpty(url))
            {
                String errorMessage = "Server Url [" + url + "] is invalid";
                CoreLogger.LogDebug(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
            return HttpConnector.GetAsset(url, assetCallRetriesCount, assetCallTimeOut);
        }

        // throws a blackout exception because we are still in the blackout
        private void ThrowBlackoutException()
        {
            // The message shows the current blackout end. When a RETRY response carried no usable
            // period, that end may be an earlier, already-passed time.
            String blackoutMessage = "Server in blackout try again after " + BlackoutEnd;
            CoreLogger.LogWarning(this, blackoutMessage);
            throw new BlackoutException(blackoutMessage);
        }

        // downloads the theme files from server
        public Byte[] DownloadThemeFile(String themeName)
        {
            throw new ThemeException("Cannot download theme [" + themeName + "] from server");
        }

        /// <summary>
        /// Sends the client's basket state and returns the server's basket as parsed by
        /// CampaignDataConverter.ParseBasketSynch with cmsUrl, keyed by BasketItemCacheId. Returns
        /// null for an empty application id; any non-success response throws ServerErrorException.
        /// </summary>
        public Dictionary<BasketItemCacheId, BasketItem> GetBasketSynchData(String applicationId, List<BasketItem> basketItemsToSynch)
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot sync basket");
                return null;
            }
            CoreLogger.LogDebug(this, ("Trying to get Basket Synch Update Using applicationId [" + applicationId + "]"));
            String url = BASKET_URL_PATH + BASKET_SYNC_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId;
            // A null list sends only the application id.
            if (basketItemsToSynch != null)
            {
                foreach (BasketItem basketItem in basketItemsToSynch)
                {
                    // Each item becomes one clientItems value of eight colon-separated fields:
                    // server id (-1 when 0), client id, content id (-1 without content), trigger
                    // id (-1 without trigger), entry time via DateTimeUtils.EpochCurrentMillis
                    // (empty for DateTime.MinValue), deleted flag, blocked and read. An item with
                    // server id 0, client id c1, content 12, no trigger, no timestamp and not
                    // deleted starts -1:c1:12:-1::False:.
                    url += "&" + CLIENT_ITEMS_KEY + "=" +
                    (basketItem.BasketItemId.ServerId == 0 ? "-1" : basketItem.BasketItemId.ServerId.ToString()) + ":" +
                    (String.IsNullOrEmpty(basketItem.BasketItemId.ClientId) ? String.Empty : basketItem.BasketItemId.ClientId) + ":" +
                    (basketItem.Content == null ? "-1" : basketItem.Content.Id.ToString()) + ":" +
                    (basketItem.Trigger == null ? "-1" : basketItem.Trigger.TriggerId.ToString()) + ":" +
                    (basketItem.EntryTimeStamp == DateTime.MinValue ? String.Empty : DateTimeUtils.EpochCurrentMillis(basketItem.EntryTimeStamp).ToString()) + ":" +
                    (basketItem.BasketItemStatus == BasketItemStatus.DELETED) + ":" +
                    basketItem.Blocked + ":" +
                    basketItem.Read;
                }
            }
            
            Dictionary<BasketItemCacheId, BasketItem> basket = null;
            // Sent to the configured game engine with readable analytics.
            GetBasketSynchResponse getBasketSynchResponse = (GetBasketSynchResponse)GetDataFromServer(url, typeof(GetBasketSynchResponse),false);
            if (getBasketSynchResponse != null && getBasketSynchResponse.Status != null && RETURN_CODE_SUCCESS.Equals(getBasketSynchResponse.Status.ReturnCode))
            {
                basket = CampaignDataConverter.ParseBasketSynch(getBasketSynchResponse.BasketItems, cmsUrl);
            }
            else
            {
                throw new ServerErrorException("Could not download basket sync from the server");
            }
            return basket;
        }

        /// <summary>
        /// Loads campaign XML from a local resource named by uri and parses it with a null CMS URL.
        /// Empty content yields null rather than an exception.
        /// </summary>
        public Campaign GetCampaign(String uri)
        {
            // Load campaign from resources
            CoreLogger.LogDebug(this, "Trying to load campaign using url [" + uri + "]");
            String ctXml = string.Empty;
			if (uri.Contains(":"))
            {
            }
            else
            {
                // The uri itself is used as the resource name here, unlike GetAssetFromResources,
                // which converts a uri first.
                ctXml = ControllerRepository.GetResourcesControllerInstance().GetResourceAsset(uri).AsString();
            }
            if (String.IsNullOrEmpty(ctXml))
            {
                return null;
            }
            // Convert the campaign xml into a campaign Object
            GetCampaignResponse getCampaignResponse = (GetCampaignResponse)ObjectMarshaller.Unmarshal(typeof(GetCampaignResponse), ctXml);
			// The campaign converter receives null here, where the sync methods pass cmsUrl.
			return CampaignDataConverter.ParseCampaign(getCampaignResponse.Campaign, null);
        }

        /// <summary>
        /// Reports each known campaign with its version and returns the server's update, parsed
        /// with cmsUrl, keyed by long. Returns null for an empty application id. currentCampaigns
        /// is enumerated without a check, so it must be non-null.
        /// </summary>
        public Dictionary<long, Campaign> GetCampaignsSynchData(String applicationId, List<Campaign> currentCampaigns)
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot sync campaigns");
                return null;
            }
            CoreLogger.LogDebug(this, ("Trying to get Campaigns Update Using applicationId [" + applicationId + "]"));
            // The query starts with '?', and each campaign appends campaignId and version followed
            // by '&'. Campaign 5 at version 2 and campaign 9 at version 1 give
            // campaign/getCampaignsUpdate/a1?campaignId=5&version=2&campaignId=9&version=1&. An
            // empty list leaves a bare '?'.
            String url = CAMPAIGN_URL_PATH + GET_CAMPAIGNS_UPDATE_URL + "/" + applicationId + "?";
            foreach (Campaign campaign in currentCampaigns)
            {
                url += CAMPAIGN_ID_KEY + "=" + campaign.CampaignId + "&" + VERSION_KEY + "=" + campaign.Version + "&";
            }
            Dictionary<long, Campaign> campaigns = null;
            GetCampaignsUpdateResponse getCampaignsUpdateResponse = (GetCampaignsUpdateResponse)GetDataFromServer(url, typeof(GetCampaignsUpdateResponse), false);
			if (getCampaignsUpdateResponse != null && getCampaignsUpdateResponse.Status != null && RETURN_CODE_SUCCESS.Equals(getCampaignsUpdateResponse.Status.ReturnCode))
            {
                // Only the CampaignInfos of the returned update are passed to the converter.
                campaigns = CampaignDataConverter.ParseCampaignsUpdate(getCampaignsUpdateResponse.CampaignsUpdate.CampaignInfos, cmsUrl);
            }
            else
            {
                throw new ServerErrorException("Could not download campaign updates from the server");
            }

            return campaigns;
        }

        /// <summary>
        /// Returns the raw RedeemCouponResponse without checking its return code, so callers must
        /// read the status themselves. The ref url is set to cmsUrl before the request is sent, so
        /// it already holds that value if the call throws.
        /// </summary>
        public RedeemCouponResponse RedeemCoupon(String applicationId, long campaignId, BasketItemCacheId basketItemId, String key, ref String url)
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot redeem coupon");
                    return null;;
            }
            CoreLogger.LogDebug(this, "Trying to Redeem coupon using applicationId [" + applicationId + "], campaignId [" + campaignId +"], basketItemCacheId [" + basketItemId + "], key ["+key+"]");
            // The path is basket/redeemcoupon/applicationId/campaignId/contentId/serverId.
            // basketItemId is dereferenced without a check, so it must be non-null.
            String RedeemUrl = BASKET_URL_PATH + REDEEM_COUPON_URL + "/" + applicationId + "/" + campaignId
                    + "/" + basketItemId.ContentId + "/" + basketItemId.ServerId;
            if (!String.IsNullOrEmpty(key))
            {
                // A non-empty key is passed through HTTP.HttpUtils.EncodeUriString and then
                // appended as a final path segment.
                RedeemUrl += "/" + HTTP.HttpUtils.EncodeUriString(key);
            }
            url = this.cmsUrl;
            return (RedeemCouponResponse)GetDataFromServer(RedeemUrl, typeof(RedeemCouponResponse),false);
            
        }

        /// <summary>
        /// Sends date of birth and gender, each only when non-empty, with hashed analytics. Returns
        /// true only on SUCCESS, and false for other codes or for an empty application id.
        /// </summary>
        public Boolean UpdatePersonalDetails(String applicationId, String dob, String gender)
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot update personal details");
                return false;
            }
            if (String.IsNullOrEmpty(dob) && String.IsNullOrEmpty(gender))
            {
                CoreLogger.LogDebug(this, "dob and gender are null no data to update. Quiting");
            }
            CoreLogger.LogDebug(this, "Trying to Update Personal Details using applicationId [" + applicationId + "], dob [" + dob + "], gender [" + gender + "]");
            // With dob set and gender empty, only the dob parameter follows the application id.
            // With both set, dob comes first, then gender.
            String url = PLAYER_URL_PATH + UPDATE_PERSONAL_DETAILS_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + (String.IsNullOrEmpty(dob) ? String.Empty : "&" + DOB_KEY + "=" + dob)
                + (String.IsNullOrEmpty(gender) ? String.Empty : "&" + GENDER_KEY + "=" + gender);
            Boolean postResult = false;

            // BaseResponse is the requested type because only the status is read from this reply.
            BaseResponse updatePersonalDetailsResponse = GetDataFromServer(url, typeof(BaseResponse), true);
            if (updatePersonalDetailsResponse != null && updatePersonalDetailsResponse.Status != null)
            {
                postResult = RETURN_CODE_SUCCESS.Equals(updatePersonalDetailsResponse.Status.ReturnCode);
            }
            else
            {
                throw new ServerErrorException("Couldnot update personal details");
            }
            return postResult;
        }

        /// <summary>
        /// An empty application id, an empty email or a content id of 0 returns false without a
        /// request. When a response arrives, the result is true only for SUCCESS.
        /// </summary>
        public Boolean EnterCompetition(String applicationId, long campaignId, string emailAddress, long contentId)
        {
            if (String.IsNullOrEmpty(applicationId) || String.IsNullOrEmpty(emailAddress)
                || contentId == 0)
            {
                CoreLogger.LogError(this, "application id or email address or campaign id or content id is empty cannot enter into the competition");
                return false;
            }
            CoreLogger.LogDebug(this, "Trying to Enter Competition using applicationId [" + applicationId + "], emailAddress [" + emailAddress + "]");
            // The path carries the application, campaign and content ids. The email is the only
            // query parameter and is passed through HTTP.HttpUtils.EncodeUriString.
            String url = BASKET_URL_PATH + DRAW_ENTRY_URL + "/" + applicationId
                + "/" + campaignId.ToString()
                + "/" + contentId.ToString()
                + "?" + EMAIL_ADDRESS_KEY + "=" + HTTP.HttpUtils.EncodeUriString(emailAddress);
            Boolean postResult = false;

            BaseResponse drawEntryResponse = GetDataFromServer(url, typeof(BaseResponse), true);
            if (drawEntryResponse != null && drawEntryResponse.Status != null)
            {
                postResult = RETURN_CODE_SUCCESS.Equals(drawEntryResponse.Status.ReturnCode);
            }
            else
            {
                throw new ServerErrorException("Couldnot update enter into competition");
            }

            return postResult;
        }

        /// <summary>
        /// Sends netId and netUID with the registration type and sign-in flag. Returns false
        /// without a request when either of them, or the application id, is empty.
        /// </summary>
        public Boolean Register(String applicationId, String netId, String netUID, RegistrationType regType, bool? optIn, bool isSignIn)
        {
            if (String.IsNullOrEmpty(applicationId) || String.IsNullOrEmpty(netId)
                || String.IsNullOrEmpty(netUID))
            {
                CoreLogger.LogError(this, "application id or email address or password is empty cannot Register with email");
                return false;
            }
            // The log shows netUID as ***, while the other values are logged as given.
            CoreLogger.LogDebug(this, "Trying to tion using applicationId [" + applicationId + "], emailAddress [" + netId + "], password [***] and optIn [" + optIn + "]");
            // netId and netUID go through HTTP.HttpUtils.EncodeUriString, and regType and isSignIn
            // are written with ToString. optin is added only when optIn has a value, so null omits
            // the parameter rather than sending false.
            String url = PLAYER_URL_PATH + ACTIVATE_URL
                + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + "&" + NET_ID_KEY + "=" + HTTP.HttpUtils.EncodeUriString(netId)
                + "&" + NET_UID_KEY + "=" + HTTP.HttpUtils.EncodeUriString(netUID)
                + "&" + REG_TYPE_KEY + "=" + regType.ToString()
                + "&" + SIGN_IN_KEY + "=" + isSignIn.ToString()
                + (!optIn.HasValue ? String.Empty : "&" + OPT_IN_KEY + "=" + optIn.Value.ToString());
            Boolean postResult = false;

            BaseResponse response = GetDataFromServer(url, typeof(BaseResponse), true);
            if (response != null && response.Status != null)
            {
                // SUCCESS gives true. SYSTEM_ERROR throws RegistrationException carrying the
                // server's description. Any other code returns false.
                postResult = RETURN_CODE_SUCCESS.Equals(response.Status.ReturnCode);
                if (RETURN_CODE_SYSTEM_ERROR.Equals(response.Status.ReturnCode))
                {
                    throw new RegistrationException("Couldnot register using emailAddress. Server Error [" + response.Status.Description + "]");
                }
            }
            else
            {
                throw new ServerErrorException("Couldnot register using emailAddress");
            }
            return postResult;
        }

        /// <summary>
        /// Sends the client type, version and client time, and builds a Player from the returned
        /// details, including ServerOffset. Returns null for an empty application id; anything but
        /// SUCCESS throws ServerErrorException.
        /// </summary>
        public Player GetClientSync(String applicationId, String clientType, String clientVersion, long epochClientTime)
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                CoreLogger.LogError(this, "application id is empty cannot get client status");
                return null;
            }
            CoreLogger.LogDebug(this, "Trying to sync with server. Using applicationId [" + applicationId + "]  clientType [" + clientType + "] clientVersion [" + clientVersion + "]  epochClientTime [" + epochClientTime + "]");
            // The parameter names differ from GetClientStatus: the client type goes as appType,
            // the version as version, and epochClientTime as clientTime, followed by a random
            // token.
            String url = PLAYER_URL_PATH + CLIENT_SYNC_URL + "?" + APPLICATION_ID_KEY + "=" + applicationId
                + "&" + APP_TYPE_KEY + "=" + clientType
                + "&" + VERSION_KEY + "=" + clientVersion
                + "&" + CLIENT_TIME_KEY + "=" + epochClientTime
                + "&" + TOKEN_KEY + "=" + random.Next();

            GetClientSyncResponse getClientStatusResponse = (GetClientSyncResponse)GetDataFromServer(url, typeof(GetClientSyncResponse), false);
            if (getClientStatusResponse != null && getClientStatusResponse.Status != null && RETURN_CODE_SUCCESS.Equals(getClientStatusResponse.Status.ReturnCode))
            {
                CoreLogger.LogDebug(this, "Client Sync " + getClientStatusResponse.ToString() + " retrieved successfully.");
                // Download successful, return the data
                Player player = new Player();
                // Details is read without a null check, so a SUCCESS response must include it.
                player.Activated = getClientStatusResponse.Details.Activated;
                player.Age = getClientStatusResponse.Details.Age;
                // The update state is mapped by ServerDataConverter.ParseClientUpdateState, rather
                // than by the true-or-false test used in GetClientStatus.
                player.GameClientUpdated = ServerDataConverter.ParseClientUpdateState(getClientStatusResponse.Details.Update);
                player.GameClientUrl = getClientStatusResponse.Details.UpdateUrl;
                player.GameClientUpdateMessage = getClientStatusResponse.Details.UpdateMessage;
                player.ServerOffset = getClientStatusResponse.Details.ServerTimeOffset;
                // Gender matching is exact and case-sensitive. "Male" and "Female" map to their
                // choices, and anything else, including "male" or null, becomes SKIPPED.
                switch (getClientStatusResponse.Details.Gender)
                {
                    case "Male": player.Gender = Player.GenderChoice.MALE; break;
                    case "Female": player.Gender = Player.GenderChoice.FEMALE; break;
                    default: player.Gender = Player.GenderChoice.SKIPPED; break;
                }

                return player;
            }
            {
                // Reached for a missing response or status, and for any code other than SUCCESS.
                string errorMessage = "Error In Retreiving Data from server ";
                CoreLogger.LogDebug(this, errorMessage);
                throw new ServerErrorException(errorMessage);
            }
        }
    }
}

/*
 * Works out which payment methods a player may use for the next game and sends payment and top-up
 * requests through the data layer. Payment options are cached in one field under a static lock and
 * cleared by a scheduled task, so a later request fetches them again. Each fetched set is first
 * trimmed to what the device supports, then to what configuration allows. Pay, Topup and PayBySms
 * turn server exceptions into PaymentResponseState values and update the player's activation,
 * balance and free-game registration from the result. Initialize must run before any other member,
 * because it resolves the other controllers and reads the config values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using UnityEngine;

using TaldeVex.Core.Task;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;
using System.Threading;
using TaldeVex.Core.Native.Sms;

namespace TaldeVex.Core.Controller
{
	public class PaymentController : BaseController
	{
        private const string CURRENCY_SYMBOL_KEY = "PaymentController.CurrencySymbol";
        private const string CURRENCY_SYMBOL_ALIGNMENT_KEY = "PaymentController.CurrencySymbolAlignment";
        private const string CACHE_TIMEOUT_KEY = "PaymentController.CacheTimeOutInMillis";
        private const string COUPON_ENABLED_KEY = "PaymentController.CouponEnabled";
        private const string ULECARD_ENABLED_KEY = "PaymentController.UleCardEnabled";
        private const string EWALLET_ENABLED_KEY = "PaymentController.EWalletEnabled";
        private const string PSMS_ENABLED_KEY = "PaymentController.PsmsEnabled";
        private const string INAPP_ENABLED_KEY = "PaymentController.InAppEnabled";
        /// <summary>
        /// Number of games paid for in each Pay and Topup call.
        /// </summary>
        private const long DEFAULT_NUMBER_OF_GAME_PAID = 1L;

        private string currencySymbol;
        private string currencySymbolAlignment;

        private DataController dataController;
        private PlayerController playerController;
        private GameController gameController;
        private ScheduleController scheduleController;
        private SmsController smsController;
        private ConfigController configController;

        private PaymentOptions paymentOptions;
        /// <summary>
        /// These defaults are true, but Initialize overwrites every one of them from configuration.
        /// </summary>
        private bool couponEnabled = true;
        private bool uleCardEnabled = true;
        private bool ewalletEnabled = true;
        private bool psmsEnabled = true;
        private bool inAppEnabled = true;

        /// <summary>
        /// In-app purchase counts as supported only on these four platforms; InAppPaymentSupported
        /// checks the client platform against this list.
        /// </summary>
        private readonly RuntimePlatform[] IN_APP_PAYMENT_SUPPORTED_PLATFORM = { RuntimePlatform.OSXPlayer, RuntimePlatform.IPhonePlayer, RuntimePlatform.OSXDashboardPlayer, RuntimePlatform.OSXWebPlayer };
        
		public PaymentController () {}

		/// <summary>
		/// Guards filling and clearing the cached paymentOptions field. It is static, so every
		/// instance shares this one lock.
		/// </summary>
		private static readonly object padlock = new object ();

		/// <summary>
		/// Scheduled job that clears the options cache through the controller from
		/// ControllerRepository, so the next TryGetPaymentOptions call fetches fresh options.
		/// </summary>
		private class PaymentOptionsCleanerWorkerTask : ITask
		{
			public PaymentOptionsCleanerWorkerTask ()
			{
			}

			public bool Execute()
			{
				PaymentController paymentController = ControllerRepository.GetPaymentControllerInstance();
				paymentController.InvalidatePaymentOptions();
				// Returns true on every run; the scheduler gets no failure signal from this task.
				return true;
			}
		}

		public override void Initialize ()
		{
			CoreLogger.LogInfo (this, "Initializing");
			dataController = ControllerRepository.GetDataControllerInstance();
			playerController = ControllerRepository.GetPlayerControllerInstance();
			gameController = ControllerRepository.GetGameControllerInstance();
			scheduleController = ControllerRepository.GetScheduleControllerInstance();
			smsController = ControllerRepository.GetSmsControllerInstance();
			configController = ControllerRepository.GetConfigControllerInstance();
			
			// One config value sets both the interval and the first run time. For example, 60000
			// first clears the cache one minute after Initialize, then once a minute.
			int cacheTimeout = configController.GetConfigValueInt(CACHE_TIMEOUT_KEY);
			currencySymbol = configController.GetConfigValueText(CURRENCY_SYMBOL_KEY);
			currencySymbolAlignment = configController.GetConfigValueText(CURRENCY_SYMBOL_ALIGNMENT_KEY);
			couponEnabled = configController.GetConfigValueBoolean(COUPON_ENABLED_KEY);
			uleCardEnabled = configController.GetConfigValueBoolean(ULECARD_ENABLED_KEY);
			ewalletEnabled = configController.GetConfigValueBoolean(EWALLET_ENABLED_KEY);
			psmsEnabled = configController.GetConfigValueBoolean(PSMS_ENABLED_KEY);
			inAppEnabled = configController.GetConfigValueBoolean(INAPP_ENABLED_KEY);
			
			scheduleController.ScheduleTaskAtFixedRate(new PaymentOptionsCleanerWorkerTask(), "PaymentOptionsCleanerWorkerTask", cacheTimeout, DateTime.Now.AddMilliseconds(cacheTimeout));
		}

		/// <summary>
		/// Builds a PaymentCommand for the next game and passes it straight to the listener on the
		/// calling thread. Only ApplicationException is caught; in that case the state stays
		/// SystemError, the options stay null and the exception rides on the command.
		/// </summary>
		public void InitPayment (ICommandListener commandListener) {
			CoreLogger.LogDebug(this, "InitPayment");
			PaymentOptions po = null;
			
			GameInstance gameInstance = gameController.GetNextGameInstance();
			ApplicationException error = null;
			
			PaymentResponseState paymentResponseState = PaymentResponseState.SystemError;
			try {
				paymentResponseState = TryGetPaymentOptions(out po);
			} catch (ApplicationException e) {
				// Exception occured
				CoreLogger.LogWarning(this, "Could not retreive payment options. Exception [" + e.Data + "]");
				error = e;
			}
			
			// With no next game the command carries a null game instance id, not an error.
			GameInstanceId ugameInstanceId = null;
			if (gameInstance != null) {
				ugameInstanceId = gameInstance.GameInstanceId;
			}
			PaymentCommand paymentCommand = new PaymentCommand(this, paymentResponseState, po, ugameInstanceId);
			paymentCommand.Exception = error;
			commandListener.Process (paymentCommand);
		}
		
		/// <summary>
		/// Double-checked cache: the outer null test skips the lock on a hit, and the inner test
		/// covers another thread that filled the field while this one waited. Callers get the
		/// result of Clone() instead of the cached field itself.
		/// </summary>
		private PaymentResponseState TryGetPaymentOptions(out PaymentOptions paymentOptionsInner) {
			CoreLogger.LogDebug(this, "Trying to get payment options");
			paymentOptionsInner = null;
			PaymentResponseState ret = PaymentResponseState.Success;
			if (paymentOptions == null) {
				lock (padlock) {
					if (paymentOptions != null) {
						paymentOptionsInner = paymentOptions.Clone();
						return PaymentResponseState.Success;
					}
					
					GameInstance gameInstance = gameController.GetNextGameInstance();
					if (gameInstance != null) {
						// The data controller writes straight into the cached field, so whatever
						// it assigns stays cached whatever state it returns.
						ret = dataController.TryGetPaymentOptions(playerController.GetApplicationId(), gameInstance.GameGroupId, gameInstance.GameConfigId, 
						gameInstance.GameInstanceId, out paymentOptions);
						// Order matters here. The first step sets the SMS and in-app flags from
						// device capability and may turn them on. The second step can only turn
						// flags off, so a config-disabled option stays off. Swapping the two steps
						// would let device capability undo the config switch.
						paymentOptions = RemoveUnSupportedPaymentOptions(paymentOptions);
						paymentOptions = RemoveDisabledPaymentOptions(paymentOptions);
						
					} else {
						CoreLogger.LogError(this, "No Game Error");
						// With no next game nothing is cached, so the next call tries again.
						ret = PaymentResponseState.CNoGameError;
						paymentOptions = null;
						paymentOptionsInner = null;
					}
				}
			}
			
			// This runs on both the cache-hit path and the freshly-filled path.
			if (paymentOptions != null) {
				paymentOptionsInner = paymentOptions.Clone();
			}
			
			return ret;
		}
		
		/// <summary>
		/// Replaces the SMS and in-app flags from the server with the device's own capability, not
		/// just clearing them. A null input is returned unchanged.
		/// </summary>
		public PaymentOptions RemoveUnSupportedPaymentOptions(PaymentOptions paymentOptions) {
            CoreLogger.LogDebug(this, "Trying Remove unsupported payment by client");
			if (paymentOptions != null) {
				paymentOptions.SmsEnabled = smsController.CanSendSmsInBackground();
				paymentOptions.InAppPurchaseEnabled = InAppPaymentSupported(DeviceInfo.GetClientPlatform());
			}
			return paymentOptions;
		}
		
		/// <summary>
		/// Each config switch can only clear a flag and never sets one; for example,
		/// PsmsEnabled=false forces SmsEnabled off whatever the server sent.
		/// </summary>
		public PaymentOptions RemoveDisabledPaymentOptions(PaymentOptions paymentOptions) {
            CoreLogger.LogDebug(this, "Removing disabled payment options");
			if (paymentOptions != null) {
				if (!couponEnabled) {
					paymentOptions.CouponEnabled = false;
				}
				if (!uleCardEnabled) {
					paymentOptions.UleCardEnabled = false;
				}
				if (!ewalletEnabled) {
					paymentOptions.EWalletEnabled = false;
				}
				if (!psmsEnabled) {
					paymentOptions.SmsEnabled = false;
				}
				if (!inAppEnabled) {
					paymentOptions.InAppPurchaseEnabled = false;
				}
			}
			return paymentOptions;
		}
		
		public PaymentResponseState RegisterFreeGame (GameInstanceId gameInstanceId)
		{
			return Pay(gameInstanceId, PaymentType.FreeGame);
		}

		public PaymentResponseState PayByCoupon (GameInstanceId gameInstanceId)
		{
			return Pay(gameInstanceId, PaymentType.Coupon);
		}

		public PaymentResponseState PayByUleCard (GameInstanceId gameInstanceId)
		{
			return Pay(gameInstanceId, PaymentType.UleCard);
		}
		
		public PaymentResponseState PayByEWallet (GameInstanceId gameInstanceId)
		{
			return Pay(gameInstanceId, PaymentType.EWallet);
		}
		
		/// <summary>
		/// Gets SMS payment data from the server and sends the SMS itself, not going through Pay.
		/// It checks background-SMS support on SmsManager directly before any server call.
		/// </summary>
		public PaymentResponseState PayBySms (GameInstanceId gameInstanceId)
		{
			if (gameInstanceId == null) {
				return PaymentResponseState.CNoGameError;
			}
			
			if (!SmsManager.GetInstance().CanSendSmsInBackground()) {
				return PaymentResponseState.CPsmsNotSupported;
			}
			
            CoreLogger.LogDebug(this, "Trying send Topup request");
			SmsInfo data = null;
			PaymentResponseState ret = PaymentResponseState.CSystemError;
			try {
				ret = dataController.TryGetPSMSPaymentInfo(playerController.GetApplicationId(), playerController.GetGameGroupId(), out data);
				if (ret == PaymentResponseState.Success) {
					// The player is marked active before the null-data check, so a Success with no
					// data still leaves them activated while the method returns CSystemError.
					playerController.SetPlayerActivated(true);
					if (data != null) {
						// The SMS goes to the short code and body the server supplied; the third
						// argument is null.
						smsController.SendSms(data.SmsShortCode, data.SmsMessageBody, null);
					} else {
						ret = PaymentResponseState.CSystemError;
					}
				}
			} catch (ServerTimeoutException e) {
				// Timeout exception occured
				CoreLogger.LogWarning(this, "Connection to server timed out when trying to get Psms Info. Exception [" + e.Data + "]");
				// Server timeouts and server errors both map to CServerTimeOutError here; any
				// other ApplicationException maps to CSystemError.
				ret = PaymentResponseState.CServerTimeOutError;
			} catch (ServerErrorException e) {
				// Server error exception occured
				CoreLogger.LogWarning(this, "Couldnot connect to server to get Psms Info. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CServerTimeOutError;
			} catch (ApplicationException e) {
				// Exception occured
				CoreLogger.LogWarning(this, "Error in retrieving Psms Info from server. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CSystemError;
			}
			return ret;
		}
		
		public PaymentResponseState PayByInApp (GameInstanceId gameInstanceId)
		{
			if (gameInstanceId == null) {
				return PaymentResponseState.CNoGameError;
			}
			
			return PaymentResponseState.SystemError;
		}

		/// <summary>
		/// Shared path for the free-game, coupon, UleCard and e-wallet methods, which differ only
		/// in the PaymentType passed. It needs a game instance id that GameController can resolve;
		/// otherwise it returns CNoGameError before any server call.
		/// </summary>
		private PaymentResponseState Pay (GameInstanceId gameInstanceId, PaymentType paymentType)
		{
			if (gameInstanceId == null) {
				return PaymentResponseState.CNoGameError;
			}
			
			Thread.Sleep(800);
			GameInstance gameInstance = gameController.GetGameInstance(gameInstanceId);
			if (gameInstance == null) {
				return PaymentResponseState.CNoGameError;
			}
			PaymentInfo paymentInfo = null;
			PaymentResponseState ret = PaymentResponseState.CSystemError;
			try {
				// The game instance is known here, since an unknown one returns CNoGameError
				// above.
				ret = dataController.Pay(playerController.GetApplicationId(), gameInstance.GameGroupId, gameInstance.GameConfigId, 
				                                gameInstance.GameInstanceId, paymentType, DEFAULT_NUMBER_OF_GAME_PAID, out paymentInfo);
				// On Success the balance and free-game registration are copied only when the
				// server sent payment info; otherwise the player's earlier values stay.
				if (ret == PaymentResponseState.Success) {
					playerController.SetPlayerActivated(true);
					if (paymentInfo != null) {
						playerController.PlayerBalance = paymentInfo.Balance;
						playerController.PlayerRegisteredForFreeGame = paymentInfo.RegisteredForFreeGame;
					}
				}
				// NotActive deactivates the player. Every other non-Success state leaves the
				// activation flag as it was.
				if (ret == PaymentResponseState.NotActive) {
					playerController.SetPlayerActivated(false);
				}
			} catch (ServerTimeoutException e) {
				// Timeout exception occured
				CoreLogger.LogWarning(this, "Connection to server timed out when trying to Pay. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CServerTimeOutError;
			} catch (ServerErrorException e) {
				// Server error exception occured
				CoreLogger.LogWarning(this, "Couldnot connect to server when trying to Pay. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CServerTimeOutError;
			} catch (ApplicationException e) {
				// Exception occured
				CoreLogger.LogWarning(this, "Error when trying to Pay. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CSystemError;
			}
			return ret;
		}

		/// <summary>
		/// Sends the card number, PIN and amount through to the data layer unchanged and updates
		/// the player state the same way Pay does. The two methods differ in that Topup also
		/// carries the top-up details.
		/// </summary>
		public PaymentResponseState Topup (GameInstanceId gameInstanceId, TopupType topupType, string cardNumber, string cardPin, string cardAmount)
		{
            CoreLogger.LogDebug(this, "Trying send Topup request");

			if (gameInstanceId == null) {
				return PaymentResponseState.CNoGameError;
			}
			
			GameInstance gameInstance = gameController.GetGameInstance(gameInstanceId);
			if (gameInstance == null) {
				return PaymentResponseState.CNoGameError;
			}
			PaymentInfo paymentInfo = null;
			PaymentResponseState ret = PaymentResponseState.CSystemError;
			try {
				ret = dataController.Topup(playerController.GetApplicationId(), gameInstance.GameGroupId, gameInstance.GameConfigId,
				                                     gameInstance.GameInstanceId, topupType, cardNumber, cardPin, cardAmount,
				                                     DEFAULT_NUMBER_OF_GAME_PAID, out paymentInfo);
				if (ret == PaymentResponseState.Success) {
					playerController.SetPlayerActivated(true);
					if (paymentInfo != null) {
						playerController.PlayerBalance = paymentInfo.Balance;
						playerController.PlayerRegisteredForFreeGame = paymentInfo.RegisteredForFreeGame;
					}
				}
				if (ret == PaymentResponseState.NotActive) {
					playerController.SetPlayerActivated(false);
				}
			} catch (ServerTimeoutException e) {
				// Timeout exception occured
				CoreLogger.LogWarning(this, "Connection to server timed out when trying to Topup. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CServerTimeOutError;
			} catch (ServerErrorException e) {
				// Server error exception occured
				CoreLogger.LogWarning(this, "Couldnot connect to server when trying to Topup. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CServerTimeOutError;
			} catch (ApplicationException e) {
				// Exception occured
				CoreLogger.LogWarning(this, "Error when trying to Topup. Exception [" + e.Data + "]");
				ret = PaymentResponseState.CSystemError;
			}
			return ret;
		}
		
		/// <summary>
		/// Returns true when at least one of the five method flags is set, and false for null or
		/// all flags off.
		/// </summary>
		public bool GetAnyPaymentOptionsAvailable(PaymentOptions paymentOptions) {
            CoreLogger.LogDebug(this, "Checking whether atleast one payment option enabled in " + paymentOptions);

			if (paymentOptions == null) {
				CoreLogger.LogError(this, "Payment Options is null");
				return false;
			}
			if (paymentOptions.UleCardEnabled || paymentOptions.SmsEnabled || paymentOptions.EWalletEnabled || 
				paymentOptions.CouponEnabled || paymentOptions.InAppPurchaseEnabled) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Takes the same lock as the fill in TryGetPaymentOptions, so a clear cannot land between
		/// the fetch and the trimming steps.
		/// </summary>
		private void InvalidatePaymentOptions() {
			lock (padlock) {
				paymentOptions = null;
			}
		}

		public string CurrencySymbol { get { return currencySymbol; } }

        /// <summary>
        /// Only the value "right", in any letter case, gives Right; every other config value gives
        /// Left.
        /// </summary>
        public Alignment CurrencySymbolAlignment
        {
            get
            {
                if (currencySymbolAlignment.ToLower().Equals("right"))
                {
                    return Alignment.Right;
                }
                return Alignment.Left;
            }
        }

		/// <summary>
		/// Linear scan of the supported list: IPhonePlayer returns true, and any platform not
		/// listed returns false.
		/// </summary>
		private bool InAppPaymentSupported(RuntimePlatform runtimePlatform) {
			foreach (RuntimePlatform iAPPlatform in IN_APP_PAYMENT_SUPPORTED_PLATFORM) {
				if (iAPPlatform == runtimePlatform) {
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * Translates payment service return codes into PaymentResponseState values, and turns PaymentType
 * and TopupType enum values into the strings the service expects. A static constructor fills one
 * dictionary that groups many return codes under fewer states. GetPaymentState looks a code up in
 * that dictionary and falls back to SystemError. The two parse methods are plain switches that log
 * and throw ApplicationException for any enum value they do not list.
 */
using System;
using System.Collections.Generic;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Tools
{
	public class PaymentDataConverter
	{
		/// <summary>
		/// Strings sent for each PaymentType; parsePaymentType is their only reader. The text
		/// ULECARD also appears as a top-up type below.
		/// </summary>
		private const string PAYMENT_TYPE_ULE_CARD = "ULECARD";
		private const string PAYMENT_TYPE_SMS = "SMS";
		private const string PAYMENT_TYPE_E_WALLET = "E-WALLET";
		private const string PAYMENT_TYPE_COUPON = "COUPON";
		private const string PAYMENT_TYPE_IN_APP = "INAPP";
		private const string PAYMENT_TYPE_FREE_GAME = "FREEGAME";

		/// <summary>
		/// Strings sent for each TopupType, returned by parseTopupType.
		/// </summary>
		private const string TOPUP_TYPE_ULE_CARD = "ULECARD";
		private const string TOPUP_TYPE_CHINA_MOBILE_CARD = "CMCARD";
		private const string TOPUP_TYPE_CHINA_UNICOM_CARD = "NUCARD";
		private const string TOPUP_TYPE_CHINA_TELECOM_CARD = "CTCARD";
		private const string TOPUP_TYPE_LIAONING_MOBILE_CARD = "LMCARD";
		private const string TOPUP_TYPE_FUJIAN_MOBILE_CARD = "FMCARD";
		private const string TOPUP_TYPE_ZHEJIANG_MOBILE_CARD = "ZMCARD";
		private const string TOPUP_TYPE_JIANGSU_MOBILE_CARD = "JMCARD";

		private static readonly string LOG_CLASSNAME = "PaymentDataConverter";

		/// <summary>
		/// Filled once by the static constructor and only read by GetPaymentState afterwards. Keys
		/// use the default ordinal comparer, so matching is case-sensitive: "success" is not found
		/// and becomes SystemError.
		/// </summary>
		private static Dictionary<string, PaymentResponseState> retrunCodeGroupingMap = new Dictionary<string, PaymentResponseState>();

		/// <summary>
		/// Dictionary.Add throws on a key that is already present, so adding a code twice would
		/// make the static constructor fail and leave the type unusable with a
		/// TypeInitializationException.
		/// </summary>
		static PaymentDataConverter()
		{
			// Request, configuration and server-side problems all collapse into SystemError, the
			// same state GetPaymentState returns for unknown codes.
			retrunCodeGroupingMap.Add ("INVALID_NUMBER_OF_GAMES", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("APPLICATION_ID_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("NUM_GAMES_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("GAME_CONFIG_ID_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("SYSTEM_ERROR", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("PAY_TYPE_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("GAME_ID_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("CARD_NUMBER_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("CARD_PASSWORD_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("TOP_UP_TYPE_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("GAME_GROUP_ID_NOT_FOUND", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("PAY_BY_PSMS_NOT_ENABLED", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("PAY_BY_ULE_CARD_NOT_ENABLED", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("PAYMENT_TYPE_NOT_SUPPORTED", PaymentResponseState.SystemError); //Payment TYPE NOT SUPPORT FOR APPLICATION
			retrunCodeGroupingMap.Add ("TOP_UP_RECHARGE_TYPE_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("TOP_UP_RECHARGE_AMOUNT_MISSING", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("INVALID_GAME_INFORMATION", PaymentResponseState.SystemError); //Invalid game information received in request parameters.
			retrunCodeGroupingMap.Add ("GAME_CONFIG_ID_NOT_FOUND", PaymentResponseState.SystemError);
			retrunCodeGroupingMap.Add ("FREE_PAYMENT_FOR_PAID_GAME", PaymentResponseState.SystemError); //Payment  TYPE  NOT ALLOWED FOR PAID GAME
			retrunCodeGroupingMap.Add ("UNABLE_TO_UPDATE_BALANCE", PaymentResponseState.SystemError);

			// Gateway and account problems, including a duplicate payment, are reported as
			// CommunicationError.
			retrunCodeGroupingMap.Add ("COMMUNICATION_ERROR", PaymentResponseState.CommunicationError);
			retrunCodeGroupingMap.Add ("ULE_ACCOUNT_NOT_ACTIVATED", PaymentResponseState.CommunicationError);
			retrunCodeGroupingMap.Add ("ULE_ACCOUNT_FROZEN", PaymentResponseState.CommunicationError);
			retrunCodeGroupingMap.Add ("ULE_FAILED_TO_PAY", PaymentResponseState.CommunicationError);
			retrunCodeGroupingMap.Add ("NO_GATEWAYS_DEFINED", PaymentResponseState.CommunicationError);
			retrunCodeGroupingMap.Add ("INVALID_GATEWAY", PaymentResponseState.CommunicationError);
			retrunCodeGroupingMap.Add ("DUPLICATE_PAYMENT", PaymentResponseState.CommunicationError);

			// Two codes share NotActive.
			retrunCodeGroupingMap.Add ("APPLICATION_ID_NOT_ACTIVATED", PaymentResponseState.NotActive);
			retrunCodeGroupingMap.Add ("NOT_ACTIVE", PaymentResponseState.NotActive);

			// Card number, password, balance, activation, expiry, face value, card type and
			// recharge failures all reach the caller as IncorrectCardDetails.
			retrunCodeGroupingMap.Add ("WRONG_CARD_NUMBER", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("WRONG_PASSWORD", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("CAN_NOT_PAID_BY_ZERO_BALANCE_ULE_CARD", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("ULE_CARD_NON_ACTIVATED", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("ULE_CARD_EXPIRED", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("ULE_CARD_INVALID_FACE_VALUE", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("ULE_CARD_WRONG_TYPE", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("ULE_CARD_INVALID_TYPE", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("FAILED_TO_RECHARGE", PaymentResponseState.IncorrectCardDetails);
			retrunCodeGroupingMap.Add ("INVALID_TOPUP_RECHARGE_AMOUNT", PaymentResponseState.IncorrectCardDetails);

			// From here most codes map one to one onto a state; only GameNotFound below takes
			// three codes.
			retrunCodeGroupingMap.Add ("FAILURE", PaymentResponseState.Failure);

			retrunCodeGroupingMap.Add ("LACK_OF_CARD_BALANCE", PaymentResponseState.LackOfCardBalance);

			retrunCodeGroupingMap.Add ("SUCCESS", PaymentResponseState.Success);

			retrunCodeGroupingMap.Add ("USER_NOT_REGISTERED_WITH_ULE", PaymentResponseState.UserNotRegisteredWithUle);

			retrunCodeGroupingMap.Add ("TOO_LATE_TO_PAY", PaymentResponseState.TooLateToPay);

			retrunCodeGroupingMap.Add ("MAX_ALLOWED_UNCONFIRMED_PAYMENT_REACHED", PaymentResponseState.MaxAllowedUnconfirmedPaymentReached);
			retrunCodeGroupingMap.Add ("REACHED_MAX_PAYMENT_ALLOWED", PaymentResponseState.ReachedMaxPaymentAllowed);

			retrunCodeGroupingMap.Add ("INVALID_GAME", PaymentResponseState.GameNotFound); //Game specified in the request parameters is not valid.
			retrunCodeGroupingMap.Add ("NEXT_GAME_NOT_AVAILABLE", PaymentResponseState.GameNotFound); //Next game specifid in request parameters is not found.
			retrunCodeGroupingMap.Add("GAME_ID_NOT_FOUND", PaymentResponseState.GameNotFound); //Game Config Id specified in the request parameters does not have any active game.

			// This key keeps a RETURN_CODE_ prefix that the other codes lack, so it only matches
			// when the service sends exactly that text.
			retrunCodeGroupingMap.Add("RETURN_CODE_RETRY", PaymentResponseState.Retry);

			retrunCodeGroupingMap.Add ("PAYMENT_OPTION_UNAVAILABLE", PaymentResponseState.PaymentOptionUnavailable);
		}

		/// <summary>
		/// A null or empty code and any unlisted code both give SystemError, so callers cannot tell
		/// a missing code from an unknown one. For example, "SUCCESS" gives Success and "TIMEOUT"
		/// gives SystemError.
		/// </summary>
		public static PaymentResponseState GetPaymentState (string returnCode)
		{
			if (string.IsNullOrEmpty (returnCode)) {
				return PaymentResponseState.SystemError;
			}

			PaymentResponseState state;
			bool isContainsCode = retrunCodeGroupingMap.TryGetValue (returnCode, out state);
			if (isContainsCode) {
				return state;
			}

			return PaymentResponseState.SystemError;
		}

		/// <summary>
		/// Maps each listed PaymentType to its wire string, for example EWallet to "E-WALLET". Any
		/// other value, such as an integer cast to the enum, is logged and raises
		/// ApplicationException.
		/// </summary>
		public static string parsePaymentType (TaldeVex.Domain.Model.PaymentType paymentType)
		{
			switch (paymentType) {
			case TaldeVex.Domain.Model.PaymentType.Coupon:
				return PAYMENT_TYPE_COUPON;
			case TaldeVex.Domain.Model.PaymentType.UleCard:
				return PAYMENT_TYPE_ULE_CARD;
			case TaldeVex.Domain.Model.PaymentType.EWallet:
				return PAYMENT_TYPE_E_WALLET;
			case TaldeVex.Domain.Model.PaymentType.Sms:
				return PAYMENT_TYPE_SMS;
			case TaldeVex.Domain.Model.PaymentType.InApp:
				return PAYMENT_TYPE_IN_APP;
			case TaldeVex.Domain.Model.PaymentType.FreeGame:
				return PAYMENT_TYPE_FREE_GAME;
			default:
				String retrnStr = "Unknown Pay Type";
				CoreLogger.LogError (LOG_CLASSNAME, retrnStr);
				throw new ApplicationException (retrnStr);
			}
		}

		/// <summary>
		/// Follows the same pattern for top-up types: UleCard gives "ULECARD", the same text as the
		/// UleCard payment type, and any unlisted value is logged and throws.
		/// </summary>
		public static string parseTopupType (TaldeVex.Domain.Model.TopupType topupType)
		{
			switch (topupType) {
			case TaldeVex.Domain.Model.TopupType.UleCard:
				return TOPUP_TYPE_ULE_CARD;
			case TaldeVex.Domain.Model.TopupType.CMCard:
				return TOPUP_TYPE_CHINA_MOBILE_CARD;
			case TaldeVex.Domain.Model.TopupType.NUCard:
				return TOPUP_TYPE_CHINA_UNICOM_CARD;
			case TaldeVex.Domain.Model.TopupType.CTCard:
				return TOPUP_TYPE_CHINA_TELECOM_CARD;
			case TaldeVex.Domain.Model.TopupType.LMCard:
				return TOPUP_TYPE_LIAONING_MOBILE_CARD;
			case TaldeVex.Domain.Model.TopupType.FMCard:
				return TOPUP_TYPE_FUJIAN_MOBILE_CARD;
			case TaldeVex.Domain.Model.TopupType.ZMCard:
				return TOPUP_TYPE_ZHEJIANG_MOBILE_CARD;
			case TaldeVex.Domain.Model.TopupType.JMCard:
				return TOPUP_TYPE_JIANGSU_MOBILE_CARD;
			default:
				String retrnStr = "Unknown Topup Type";
				CoreLogger.LogError (LOG_CLASSNAME, retrnStr);
				throw new ApplicationException (retrnStr);
			}
		}
	}
}

/*
 * Turns the outcome of a payment or top-up into a localized message, fetched by text key from
 * Global.textManager. The response state picks the branch, and within some branches the payment
 * type and request type choose a more specific key. The returned string serves for success and
 * error text alike. It starts as the miscellaneous error key, which is kept for any null input and
 * for any state that has no branch.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using LitJson;

namespace TaldeVex.Backend.Com
{
    public class PaymentResponseMessageHandler
    {
        /// <summary>
        /// Tells whether the message is for a payment or a top-up, since some keys apply to only
        /// one of them.
        /// </summary>
        public enum RequestType
        {
            Payment, Topup
        }

        public static string GetPaymentResponseMessage(PaymentResponseState? paymentResponseState, PaymentType? paymentType, RequestType? requestType)
        {
            TextManager textManager = Global.textManager;
            // Default result, kept when no branch below assigns a key; for example,
            // IncorrectCardDetails on a payment request keeps this text.
            string errorMessage = textManager.GetText("#PAYMENT_ERROR_MISC");

            // If any of the three inputs is null, the miscellaneous error is returned.
            if(paymentResponseState == null || requestType == null || paymentType == null)
            {
                errorMessage = textManager.GetText("#PAYMENT_ERROR_MISC");
            }
            else
            {
                if (paymentResponseState == PaymentResponseState.Success && paymentResponseState != null)
                {
                    // Success with EWallet gets the recharge text only for a top-up; for example,
                    // Success, EWallet, Payment falls through to the generic #PAYMENT_SUCCESS.
                    if (paymentType == PaymentType.EWallet && paymentType != null &&
                        requestType == RequestType.Topup && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_RECHARGE_SUCCESS");
                    }
                    else if (paymentType == PaymentType.Coupon && paymentType != null &&
                        requestType == RequestType.Payment && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_COUPON_SUCCESS");
                    }
                    else if (paymentType == PaymentType.Sms && paymentType != null &&
                        requestType == RequestType.Payment && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_SMS_SUCCESS");
                    }
                    else if (paymentType == PaymentType.UleCard && paymentType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_ULECARD_SUCCESS");
                    }
                    else
                    {
                        errorMessage = textManager.GetText("#PAYMENT_SUCCESS");
                    }
                }
                else if (paymentResponseState == PaymentResponseState.Failure && paymentResponseState != null)
                {
                    if (paymentType == PaymentType.Coupon && paymentType != null &&
                        requestType == RequestType.Payment && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_COUPON_FAILED");
                    }
                    else if (paymentType == PaymentType.Sms && paymentType != null &&
                        requestType == RequestType.Payment && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_SMS_FAILED");
                    }
                    else if (paymentType == PaymentType.UleCard && paymentType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_ULECARD_FAILED");
                    }
                    else
                    {
                        errorMessage = textManager.GetText("#PAYMENT_FAILED");
                    }
                }
                else if (paymentResponseState == PaymentResponseState.NotActive && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_USER_NOT_ACTIVATED");
                }
                else if (paymentResponseState == PaymentResponseState.LackOfCardBalance && paymentResponseState != null)
                {
                    if (paymentType == PaymentType.Coupon && paymentType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_COUPON_FAILED");
                    }
                    else
                    {
                        errorMessage = textManager.GetText("#PAYMENT_NO_BALANCE");
                    }
                }
                else if (paymentResponseState == PaymentResponseState.MaxAllowedUnconfirmedPaymentReached && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_UNCONFIRMED_PAYMENT_REACHED");
                }
                else if (paymentResponseState == PaymentResponseState.ReachedMaxPaymentAllowed && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_MAX_ALLOWED_PAYMENT_REACHED");
                }
                else if (paymentResponseState == PaymentResponseState.IncorrectCardDetails && paymentResponseState != null)
                {
                    // Only a top-up gets the card details text; a payment request keeps the
                    // miscellaneous error.
                    if (requestType == RequestType.Topup && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_CARD_DETAILS_INCORRECT");
                    }
                }
                else if (paymentResponseState == PaymentResponseState.CommunicationError && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_COMMUNICATION_ERROR");
                }
                else if (paymentResponseState == PaymentResponseState.SystemError && paymentResponseState != null)
                {
                    if (paymentType == PaymentType.Coupon && paymentType != null &&
                        requestType == RequestType.Payment && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_COUPON_FAILED");
                    }
                    else if (paymentType == PaymentType.Sms && paymentType != null &&
                        requestType == RequestType.Payment && requestType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_SMS_FAILED");
                    }
                    else if (paymentType == PaymentType.UleCard && paymentType != null)
                    {
                        errorMessage = textManager.GetText("#PAYMENT_ULECARD_FAILED");
                    }
                    else
                    {
                        errorMessage = textManager.GetText("#PAYMENT_SUPPORT_CONTACT");
                    }
                }
                else if (paymentResponseState == PaymentResponseState.CPsmsNotSupported && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_METHOD_NOT_SUPPORT");
                }
                else if (paymentResponseState == PaymentResponseState.CServerException && paymentResponseState != null ||
                    paymentResponseState == PaymentResponseState.CServerTimeOutError && paymentResponseState != null ||
                    paymentResponseState == PaymentResponseState.CSystemError && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_COMMUNICATION_ERROR");
                }
                else if (paymentResponseState == PaymentResponseState.Retry && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_ERROR_RETRY");
                }
                else if (paymentResponseState == PaymentResponseState.PaymentOptionUnavailable && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_METHOD_NOT_SUPPORT");
                }
                else if (paymentResponseState == PaymentResponseState.TooLateToPay && paymentResponseState != null)
                {
                    errorMessage = textManager.GetText("#PAYMENT_TOO_LATE_TO_PAY");
                }
            }

            // The result may be a success message despite the variable's name; for example,
            // Success, Sms, Payment returns the #PAYMENT_SMS_SUCCESS text.
            return errorMessage;
        }
    }
}

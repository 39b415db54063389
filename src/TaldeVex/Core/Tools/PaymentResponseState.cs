
/*
 * Payment outcome codes valued by declaration order from Success at zero, so inserting a member
 * shifts every later value.
 */
namespace TaldeVex.Core.Tools
{
	public enum PaymentResponseState
	{
		Success,
		Failure,
		SystemError, 
		CommunicationError,
		NotActive, 
		IncorrectCardDetails,
		LackOfCardBalance, 
		UserNotRegisteredWithUle,
		TooLateToPay,
		MaxAllowedUnconfirmedPaymentReached, 
		ReachedMaxPaymentAllowed, 
		GameNotFound, 
		PaymentOptionUnavailable, 
		Retry, 
		/// <summary>
		/// The C-prefixed members follow Retry at 13, starting at 14.
		/// </summary>
		CServerTimeOutError, 
		CServerException, 
		CSystemError, 
		CPsmsNotSupported, 
		CNoGameError,
	}
}

/*
 * Shared return code strings reported in a server response status. They are const so the request
 * classes can switch on them, and those classes derive from this one to add their own codes.
 */
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Exception;
using TaldeVex.Domain.Request;
using TaldeVex.Domain.Response;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;

namespace TaldeVex.Domain.Request
{
	#region RequestReturnCodes

	public class RequestReturnCodes
	{
		public const string Success = "SUCCESS";
		public const string Retry = "RETRY";
		public const string ServerError = "SERVER_ERROR";
		public const string SystemError = "SYSTEM_ERROR";
		public const string RequestError = "REQUEST_ERROR";
		public const string InvalidRequestParameters = "INVALID_REQUEST_PARAMETERS";
		public const string ApplicationIdNotFound = "APPLICATION_ID_NOT_FOUND";
		public const string Unknown = "UNKNOWN";
	}
	#endregion
}

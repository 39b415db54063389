/*
 * Maps the server's client-update status text to a ClientUpdateState value, and logs each input at
 * debug level before the lookup.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Tools
{
    public class ServerDataConverter
    {

        private static readonly string LOG_CLASSNAME = "ServerDataConverter";

		private const string CLIENT_UPDATE_STATE_NONE = "OK";
		private const string CLIENT_UPDATE_STATE_UPDATE = "UPDATE";
		private const string CLIENT_UPDATE_STATE_FORCE_UPDATE = "FORCE_UPDATE";

        /// <summary>
        /// Matching is exact and case-sensitive. "FORCE_UPDATE" and "UPDATE" map to their own
        /// states; any other text, including "OK", null or "update", falls to NONE.
        /// </summary>
        public static ClientUpdateState ParseClientUpdateState(string clientUpdateStateText)
        {
            CoreLogger.LogDebug(LOG_CLASSNAME, "Parsing ClientUpdateState for clientUpdateStateText[" + clientUpdateStateText + "]");
            switch (clientUpdateStateText)
            {
                case CLIENT_UPDATE_STATE_FORCE_UPDATE: return ClientUpdateState.FORCE_UPDATE;
                case CLIENT_UPDATE_STATE_UPDATE: return ClientUpdateState.UPDATE;
                default: return ClientUpdateState.NONE;
            }
        }
    }
}

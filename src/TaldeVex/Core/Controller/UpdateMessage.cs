/*
 * Immutable record of a client update check: the update state together with the message and the
 * link shown to the user. All three values are set once in the constructor and exposed through
 * read-only properties.
 */
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    public class UpdateMessage
    {
        private readonly ClientUpdateState clientUpdateState;
        private readonly string clientUpdateMessage;
        private readonly string clientUpdateUrl;

        /// <summary>
        /// Arguments are stored exactly as given with no null or format checks, so the caller
        /// decides whether the message or URL may be empty.
        /// </summary>
        public UpdateMessage(ClientUpdateState clientUpdateState, string clientUpdateMessage, string clientUpdateUrl)
        {
            this.clientUpdateState = clientUpdateState;
            this.clientUpdateMessage = clientUpdateMessage;
            this.clientUpdateUrl = clientUpdateUrl;
        }

        public ClientUpdateState ClientUpdateState
        {
            get
            {
                return clientUpdateState;
            }
        }

        public string ClientUpdateMessage
        {
            get
            {
                return clientUpdateMessage;
            }
        }

        public string ClientUpdateUrl
        {
            get
            {
                return clientUpdateUrl;
            }
        }
    }
}

/*
 * Exception that keeps the UpdateMessage involved in a failure next to the text message and
 * optional inner exception, storing it in a private read-only field set once at construction.
 */
using System;
using TaldeVex.Core.Controller;

namespace TaldeVex.Domain.Exception
{
    public class UpdateException : ApplicationException
    {
        private readonly UpdateMessage updateMessage;

        public UpdateException(UpdateMessage updateMessage, string message) : base(message)
        {
            this.updateMessage = updateMessage;
        }

        public UpdateException(UpdateMessage updateMessage, string message, System.Exception inner) : base(message, inner)
        {
            this.updateMessage = updateMessage;
        }
    }
}

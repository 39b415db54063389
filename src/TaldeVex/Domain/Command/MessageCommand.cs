/*
 * Carries a message together with its MessageType and a flag telling the receiver whether to force
 * an exit.
 */
namespace TaldeVex.Domain.Command
{
	public class MessageCommand : BaseCommand
	{
		protected readonly string message;
		protected readonly bool forceExit;
		protected readonly MessageType messageType;
		public MessageCommand(string message, MessageType messageType, bool forceExit)
		{
			this.forceExit = forceExit;
			this.messageType = messageType;
			this.message = message;
		}
		public bool ForceExit { get { return forceExit; } }
		public string Message { get { return message; } }
		public MessageType MessageType { get { return messageType; } }
		/// <summary>
		/// Lists all three fields; a null message shows as empty text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[MessageCommand: message={0}, forceExit={1}, messageType={2}]", message, forceExit, messageType);
		}
	}
}

using TaldeVex.Domain.Command;

namespace TaldeVex.Core
{
	/// <summary>
	/// Command listener.
	/// 
	/// Use this interface when you have a class what requires to be notified a new command is ready.
	/// 
	/// </summary>


	public interface ICommandListener
	{
		/// <summary>
		/// Called with each new command as soon as it is ready.
		/// </summary>
		void Process(BaseCommand command);
	}
}

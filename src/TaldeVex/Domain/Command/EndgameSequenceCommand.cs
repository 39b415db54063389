using System;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	/// <summary>
	/// This method is used to take the player to the endgame sequence.
	/// </summary>
	public class EndgameSequenceCommand : BaseCommand
	{
        /// <summary>
        /// Only the controller and game id are stored. Both properties are read from the controller
        /// each time they are accessed.
        /// </summary>
        protected readonly GameController gameController;
		protected readonly GameInstanceId gameId;
        public EndgameSequenceCommand(GameController gameController, GameInstanceId gameId)
		{
			this.gameController = gameController;
			this.gameId = gameId;
		}
		/// <summary>
		/// Gets the time when the endgame sequence began (i.e. the time the
		/// endgame sequence start animations/sounds start).
		/// </summary>
		/// <value>The endgame sequence start time.</value>
		public DateTime EndgameSequenceStartTime
		{
            get { return gameController.GetEndgameSequenceStartTime(gameId); }
		}
		/// <summary>
		/// Gets the index of the winning pyramid where the player ended one
		/// question short. If the player did not get one question short, this
		/// method returns -1.
		/// </summary>
		/// <value>The index of the winning pyramid if the player was one
		/// question short. If the player was not on a winning pyramid -1.
		/// </value>
		public int WinningPyramid
		{
            get { return gameController.GetWinningPyramid(gameId); }
		}
		public override string ToString()
		{
			return string.Format("[EndgameSequenceCommand: gameId={0}]", gameId);
		}
	}
}

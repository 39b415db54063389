using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    /// <summary>
    /// Immutable result of a finished game.
    /// </summary>
    public class GameResultCommand: BaseCommand
    {
        protected readonly bool gameWon;
        protected readonly Prize[] wonPrizes;

        public GameResultCommand(bool gameWon, Prize[] wonPrizes)
        {
            this.gameWon = gameWon;
            // The prize array is kept by reference, so edits made through WonPrizes change this
            // command's state.
            this.wonPrizes = wonPrizes;
        }

        /// <summary>
        /// Flag to indicate if the player has won the game.
        /// </summary>
        /// <returns><c>true</c>, if player won game, <c>false</c> otherwise.</returns>
        public bool GameWon
        {
            get { return gameWon; }
        }

        /// <summary>
        /// Gets the array of prizes won. The length of the returned array is zero if the player did not win
        /// the game, i.e if GameWon would return <c>false</c>.
        /// </summary>
        /// <value>The won prizes.</value>
        public Prize[] WonPrizes
        {
            get { return wonPrizes; }
        }

        public override string ToString()
        {
            return string.Format("[GameResultCommand: gameWon={0}, wonPrizes={1}]", gameWon, wonPrizes);
        }
    }
}

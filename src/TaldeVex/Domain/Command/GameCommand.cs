/*
 * Read-side view of one game instance. Apart from the instance id, every property is fetched from
 * the game controller on each read, with the id as key, so nothing is cached. The carousel comes
 * from a controller that ControllerRepository supplies at read time. The background goes through
 * the campaigns controller instead.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class GameCommand : BaseCommand
	{
        protected readonly GameController gameController;
		protected readonly CampaignsController campaignsController;
		/// <summary>
		/// The key for every game controller lookup and, through its GameId, for the campaign
		/// lookup.
		/// </summary>
		protected readonly GameInstanceId gameInstanceId;

        public GameCommand(GameController gameController, GameInstanceId gameInstanceId, CampaignsController campaignsController)
		{
			this.gameController = gameController;
			this.campaignsController = campaignsController;
			this.gameInstanceId = gameInstanceId;
		}
		/// <summary>
		/// Returns the stored id without a controller call.
		/// </summary>
		public GameInstanceId GameInstanceId { get { return gameInstanceId; } }
        /// <summary>
        /// Gets the game config identifier.
        /// </summary>
        /// <value>The game config identifier.</value>
        public long GameConfigId
        {
            get { return gameController.GetGameConfigId(gameInstanceId); }
        }
		/// <summary>
		/// Gets the game start time.
		/// </summary>
		/// <value>The time the game started.</value>
		public System.DateTime GameStartTime
		{
            get { return gameController.GetGameStartTime(gameInstanceId); }
		}
        public System.DateTime GameEndInTime
        {
            get { return gameController.GetGameEndTime(gameInstanceId); }
        }
        public bool GamePaid
        {
            get { return gameController.GetGamePaid(gameInstanceId); }
        }
        public bool RegisteredForFreeGame
        {
            get { return gameController.RegisteredForFreeGame(gameInstanceId); }
        }
        public bool FreeGame
        {
            get { return gameController.GetGameFree(gameInstanceId); }
        }
        public bool PracticeGame
        {
            get { return gameController.IsPracticeGame(gameInstanceId); }
        }
        /// <summary>
        /// JoinGameDuration and GameGetReadyOffsetDuration are longs passed through with no unit
        /// conversion.
        /// </summary>
        public long JoinGameDuration
        {
            get { return gameController.GetJoinGameDuration(gameInstanceId); }
        }
        public long GameGetReadyOffsetDuration
        {
            get { return gameController.GameGetReadyOffsetDuration(gameInstanceId); }
        }
		public bool HasEndGameSequence
		{
            get { return gameController.GetHasEndgameSequence(gameInstanceId); }
		}
		/// <summary>
		/// Asks ControllerRepository for the carousel controller on every read rather than keeping
		/// one.
		/// </summary>
		public Carousel GetMainMenuCarousel
		{
	        get { return ControllerRepository.GetCarouselControllerInstance().GetMainMenuCarousel(gameInstanceId); }
		}
		public int QuestionCount
		{
            get { return gameController.GetQuestionCount(gameInstanceId); }
		}
        public GameType GameType
        {
            get { return gameController.GetGameType(gameInstanceId); }
        }
        /// <summary>
        /// Read from the controller per instance; AsymmetricGameCommand builds on this class to add
        /// question requests.
        /// </summary>
        public bool Symmetric
        {
            get { return gameController.GetSymmetric(gameInstanceId); }
        }
		public Asset GameBackground
		{
            // Keyed by GameId, not by instance, so all instances of one game show the same
            // background; a game of no campaign (practice, scheduled) has none.
            get { Campaign campaign = campaignsController.GetCampaignForGameId(gameInstanceId.GameId); return campaign == null ? null : campaign.GameBackground; }
		}
		/// <summary>
		/// Shows only the instance id, so logging the command triggers no controller lookups.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[GameCommand: gameInstanceId={0}]", gameInstanceId);
		}
	}
}

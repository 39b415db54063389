/*
 * A game command that can also request questions one at a time. GetQuestion hands the stored
 * listener, the game instance and a sequence number to the asymmetric flow controller.
 */
using TaldeVex.Core;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
    public class AsymmetricGameCommand : GameCommand
	{
        /// <summary>
        /// The listener passed to the flow controller on every GetQuestion call.
        /// </summary>
        private readonly ICommandListener commandListener;
        private readonly AsymmetricGameFlowController asymmetricGameFlowController;

        public AsymmetricGameCommand(GameController gameController, GameInstanceId gameInstanceId, AsymmetricGameFlowController asymmetricGameFlowController, CampaignsController campaignsController, ICommandListener commandListener) : base(gameController, gameInstanceId, campaignsController)
        {
            this.commandListener = commandListener;
            this.asymmetricGameFlowController = asymmetricGameFlowController;
        }

        /// <summary>
        /// Returns nothing, so any result from the flow controller reaches the caller through the
        /// listener instead of a return value.
        /// </summary>
        public void GetQuestion(int questionSequenceNumber)
        {
            asymmetricGameFlowController.GetQuestion(commandListener, gameInstanceId, questionSequenceNumber);
        }
	}
}

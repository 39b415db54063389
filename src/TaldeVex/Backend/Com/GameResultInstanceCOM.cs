/*
 * Routes a game result command: an exception is logged as an error and runs the error script.
 * Otherwise the command goes to the game manager's SetResult and the default script runs. A null
 * command does nothing.
 */
using System;

using TaldeVex.Core.Tools;

namespace TaldeVex.Backend.Com
{
    public class GameResultInstanceCOM : BaseCOM
    {
        private enum eEventScripts
        {
            EES_DEFAULT = 0,
            EES_ERROR
        }

        public GameResultInstanceCOM()
        {
        }

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing GameResultInstance COM");
        }

        public void PerformGameResultCommandFlow(TaldeVex.Domain.Command.GameResultCommand cmd)
        {
            if (null != cmd)
            {
                if (cmd.HasException())
                {
                    ApplicationException ex = cmd.Exception;
                    CoreLogger.LogError(this, "GameResultInstance - EXCEPTION: " + ex);
                    RunEventScript((int)eEventScripts.EES_ERROR);
                }
                else
                {
                    Global.gameManager.SetResult(cmd);
                    RunEventScript((int)eEventScripts.EES_DEFAULT);
                }
            }
        }
    }
}

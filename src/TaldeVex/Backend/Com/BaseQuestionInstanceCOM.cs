/*
 * Routes a question command to the UI: if it carries an exception, that is logged as an error and
 * the error script runs. Otherwise the command goes to the global game manager and the default
 * script runs. A null command runs nothing.
 */
using System;

using TaldeVex.Core.Tools;

namespace TaldeVex.Backend.Com
{
    public class BaseQuestionInstanceCOM : BaseCOM
    {
        /// <summary>
        /// EES_DEFAULT is 0 and EES_ERROR takes 1 by implicit numbering; these ints select the
        /// script in RunEventScript.
        /// </summary>
        private enum eEventScripts
        {
            EES_DEFAULT = 0,
            EES_ERROR
        }

        public BaseQuestionInstanceCOM()
        {
        }

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing Base Question Instance COM");
        }

        public void PerformBaseQuestionCommandFlow(TaldeVex.Domain.Command.BaseQuestionCommand cmd)
        {
            if (null != cmd)
            {
                if (cmd.HasException())
                {
                    ApplicationException ex = cmd.Exception;
                    CoreLogger.LogError(this, "BaseQuestionCommand - EXCEPTION: " + ex);
                    RunEventScript((int)eEventScripts.EES_ERROR);
                }
                else
                {
                    CoreLogger.LogDebug(this, "QUESTION: " + cmd.QuestionText);
                    Global.gameManager.AddQuestion(cmd);
                    RunEventScript((int)eEventScripts.EES_DEFAULT);
                }
            }
        }
    }
}

/*
 * Passes each successful message command to the global message manager. Commands with an exception
 * are only logged at debug level, null commands are ignored, and no event scripts run.
 */
using System;

using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;

namespace TaldeVex.Backend.Com
{
    public class MessageCOM : BaseCOM
    {
        public MessageCOM()
        {
        }

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing Message Instance COM");
        }

        public void PerformMessageCommandFlow(MessageCommand cmd)
        {
            if (null != cmd)
            {
                if (cmd.HasException())
                {
                    CoreLogger.LogDebug(this, "Exceiption in PerformMessageCommandFlow: " + cmd.Exception);
                }
                else
                {
                    Global.messageManager.AddMessage(cmd);
                }
            }
        }
    }
}

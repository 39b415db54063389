/*
 * Relays campaign sync between the core controller and the UI event scripts. InitCampaignsSynch
 * asks the controller fetched in Initialize to start a sync, and the resulting command comes back
 * through PerformCampaignUpdateFlow. A failing command runs the error script. A successful one is
 * stored globally and runs the default script only when it reports updated campaigns.
 */
using System;
using System.Collections.Generic;

using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

namespace TaldeVex.Backend.Com
{
    public class CampaignCOM : BaseCOM
    {
        private enum eEventScripts
        {
            EES_DEFAULT = 0,
            EES_ERROR
        }

        public CampaignCOM()
        {
        }

        private CoreController coreController;

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing Campaign COM");
            coreController = ControllerRepository.GetCoreControllerInstance();
        }

        public void InitCampaignsSynch()
        {
            coreController.InitCampaignsSynch();
        }

        public void PerformCampaignUpdateFlow(CampaignCommand campaignCommand)
        {
            if (null != campaignCommand)
            {
                if (campaignCommand.HasException())
                {
                    CoreLogger.LogDebug(this, "CampaignCommand: Exception");
                    RunEventScript((int)eEventScripts.EES_ERROR);
                }
                else if (campaignCommand.GetCampaignsUpdated() == true)
                {
                    List<Campaign> campaigns = campaignCommand.GetFeaturedCampaigns();

                    // Replaced only on a reported update; a command with no update and no
                    // exception leaves the previous value and fires no script.
                    Global.campaignCommand = campaignCommand;

                    CoreLogger.LogDebug(this, "CampaignCommand: Success");
                    RunEventScript((int)eEventScripts.EES_DEFAULT);
                }
            }
        }
    }
}

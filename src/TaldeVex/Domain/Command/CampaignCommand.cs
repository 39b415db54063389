/*
 * Carries the result of a campaign refresh: the featured campaigns and two flags saying whether
 * campaigns and featured campaigns were updated, all fixed at construction.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using System.Collections.Generic;

namespace TaldeVex.Domain.Command
{
	public class CampaignCommand : BaseCommand
	{
        private readonly CampaignsController campaignsController;
        private readonly List<Campaign> featuredCampaigns;
        private readonly bool campaignsUpdated;
        private readonly bool featuredCampaignsUpdated;

        public CampaignCommand(CampaignsController campaignsController, List<Campaign> featuredCampaigns, bool campaignsUpdated, bool featuredCampaignsUpdated)
        {
            this.campaignsController = campaignsController;
            this.featuredCampaigns = featuredCampaigns;
            this.campaignsUpdated = campaignsUpdated;
            this.featuredCampaignsUpdated = featuredCampaignsUpdated;
        }

        public bool GetCampaignsUpdated()
        {
            return campaignsUpdated;
        }
		public bool GetFeaturedCampaignsUpdated()
		{
			return featuredCampaignsUpdated;
		}
		/// <summary>
		/// Returns the list passed to the constructor, not a copy, or null if null was passed.
		/// </summary>
		public List<Campaign> GetFeaturedCampaigns()
		{
			return featuredCampaigns;
		}
	}
}

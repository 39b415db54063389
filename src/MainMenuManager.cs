using UnityEngine;

using TaldeVex.Domain.Model;
using TaldeVex.Core.Tools;

/// <summary>
/// Fills the main-menu carousel from the featured campaigns and keeps the basket badge in step with
/// unread items.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	#region Interface Variables
	public CarouselManager mainMenuCarousel;
	public CarouselManager.CarouselPage[] pageEntries;
    private bool carouselImagesUpdated;
    public Texture defaultCarouselImage;
	public TextBox unreadCountText;
	public AnimatedTextureExtendedUV basketImageAnim;
	#endregion
	
	#region Public functions
	public MainMenuManager()
	{
	}
	void Awake()
	{
		if (LocalGlobal.mainMenuManager != null)
		{
			DestroyObject (this.gameObject);
			return;
		}
		LocalGlobal.mainMenuManager = this;
	}
	
	public void SetCarousel()
	{
		if (Global.campaignCommand != null)
		{
			System.Collections.Generic.List<Campaign> featuredCampaigns = Global.campaignCommand.GetFeaturedCampaigns();
			
			if (featuredCampaigns != null)
			{
				pageEntries = new CarouselManager.CarouselPage[featuredCampaigns.Count];
				
                CoreLogger.LogWarning(this, "Carousel setting of size: " + featuredCampaigns.Count);
				Global.Assert(featuredCampaigns.Count > 0, "Cannot have a 0 length campaign list. Must have default ones");
				// Pages are filled from the last index downward, so the carousel shows the
				// campaigns in reverse list order. UpdateCarouselImages walks the same way and
				// must stay in step with this.
				int count = featuredCampaigns.Count - 1;
				foreach (Campaign campaign in featuredCampaigns)
				{
					pageEntries[count] = new CarouselManager.CarouselPage();
					pageEntries[count].images = new Texture[1];
					if (campaign.HeaderImage != null)
					{
						pageEntries[count].images[0] = campaign.HeaderImage.AsTexture2D();
					}
					else
					{
						pageEntries[count].images[0] = null;		// Start with NULL so we know when to update.
                    }
					
					
					pageEntries[count].textFields = new string[2];
					pageEntries[count].textFields[0] = campaign.PromoTitle;
					pageEntries[count].textFields[1] = campaign.PromoBodyText;
					
					count--;
				}
			}
			else
			{
				// With no list there are no pages to set. With no campaignCommand, the previous
				// pageEntries are passed again unchanged.
				pageEntries = null;
			}
		}

        // Clearing the flag makes Update rescan images for the new pages.
        this.carouselImagesUpdated = false;
		if (pageEntries != null) mainMenuCarousel.SetPageData(pageEntries);
    }
	
    /// <summary>
    /// Poll the campaigns carousel to check for any texture updates. Called in Update
    /// </summary>
    public void UpdateCarouselImages()
    {
        if (this.carouselImagesUpdated)
		{
            // Updated, currently avoiding updating more than once as
            // if we don't get all of them in one go then the UI
            // would appear to freeze over time. Ideally we would scan
            // over many frames looing for new image entries but it's not
            // crucial in this case as the frequency to update is long.
            return;
        }
		
        Global.AddDebugText("Updating Carousel...");
		if (Global.campaignCommand != null && pageEntries != null)
		{
			System.Collections.Generic.List<Campaign> featuredCampaigns = Global.campaignCommand.GetFeaturedCampaigns();
			
			// count tallies pages that need no more work: a non-default texture is already set, or
			// the campaign has no header image. Scanning stops only when every page counts, and
			// otherwise repeats every frame.
			int count = 0;
			// Starts at the last page to match the reverse fill in SetCarousel.
			int index = featuredCampaigns.Count - 1;
			
            Global.Assert(featuredCampaigns != null, "Cannot have a 0 length campaign list. Didn't have any featured campaigns");
			
            Global.Assert(featuredCampaigns.Count > 0, "Cannot have a 0 length campaign list. Must have default ones");
			
			Global.Assert (featuredCampaigns.Count == pageEntries.Length, "Campaign count doesn't match pages:" + featuredCampaigns.Count + "   vs pages: " + pageEntries.Length);
			// Pages not yet set for these campaigns (before SetCarousel) have nothing to update.
			if (featuredCampaigns.Count != pageEntries.Length) return;
			
				foreach (Campaign campaign in featuredCampaigns)
				{
					Global.AddDebugText("Carousel entry:" + campaign.Title);
					
					// Has the texture not been set? Or is it set as 'default'. Then update
					if (pageEntries[index].images[0] == null || pageEntries[index].images[0] == defaultCarouselImage)
					{
						if (campaign.HeaderImage != null)
						{
                            pageEntries[index].images[0] = campaign.HeaderImage.AsTexture2D();
							
							// A header image that cannot yet give a texture shows the default
							// meanwhile. The page stays uncounted, so a later frame retries it.
							if (pageEntries[index].images[0] == null)
							{
								pageEntries[index].images[0] = defaultCarouselImage;
							}
							else
							{
								count++;
                            }
						}
						else
						{
							// A campaign without a header image counts as done, and its page keeps
							// whatever image it has.
							count++;
						}
					}
					else
					{
						count++;
					}
					
					index--;
				}
			if (count > 0)
			{
				if (count == featuredCampaigns.Count)
				{
                    this.carouselImagesUpdated = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Has the carousel been initialised?
	/// </summary>
	public bool IsCarouselInitialised()
	{
		return mainMenuCarousel.Initialised;
	}
	#endregion
	
	#region Private functions
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateCarouselImages();
	}
	
	void Generate()
	{
	}
	
	public void UpdateButtons()
	{
		// With no basket command the badge is cleared and the basket icon shows frame 0.
		if (Global.basketCommand == null)
		{
			// Clear counter and ensure anim is empty
			unreadCountText.SetText("");
			basketImageAnim.SetFrame(0);
			return;
		}
		
		System.Collections.Generic.List<BasketItemCacheId> basket = Global.basketCommand.GetBasketItemsList();
		int unread = 0;
		
		if (basket != null)
		{
			if (basket != null && basket.Count > 0)
			{
				foreach(BasketItemCacheId cacheId in basket)
				{
					if (Global.basketCommand.IsRead(cacheId) == false)
					{
						unread++;
					}
				}
			}
		}
		
	
	
		if (unread > 0)
		{
			unreadCountText.SetText("" + unread);
			basketImageAnim.SetFrame(1);
			unreadCountText.GetComponent<Scaler>().Scale(Scaler.eScaleStyle.ESS_WOBBLE, 1.45f, 1f, 1.8f);
		}
		else
		{
			unreadCountText.SetText("");
			basketImageAnim.SetFrame(0);
		}
	}
	#endregion
}

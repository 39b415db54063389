using System;
using System.Collections.Generic;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Supplies lists of items to be used in a carousel for different screens.
    /// </summary>
    public class CarouselController: BaseController
    {
        #region Constants
        /// <summary>
        /// Config keys whose values are lists split on DEFAULT_SEP. Entry n of the descriptions
        /// list belongs to entry n of the assets list.
        /// </summary>
        private const string CAROUSEL_KEY_ASSETS = "CarouselController.CarouselAssets";
        private const string CAROUSEL_KEY_DESCRIPTION = "CarouselController.CarouselDescriptions";
        private const char DEFAULT_SEP = '|';
        #endregion

        /// <summary>
        /// Static carousel data (set to always use the same items)
        /// </summary>
        private string assetUris = null;
        private string descriptionsTxt;

        #region static
        /// <summary>
        /// Shared by every CarouselController instance. It is null when no asset uris are
        /// configured.
        /// </summary>
        public static Carousel staticCarousel = null;
        #endregion
		
		public CarouselController()
            : base()
        {
        }

        /// <summary>
        /// Invokes the base class to initialize any internal variables. Then loads the asset uris and the descriptions
        /// used by the static Carousel from the configuration controller.
        /// </summary>
        public override void Initialize()
        {
            CoreLogger.LogInfo(this,"Initializing");

            /* Load the asset uris of the assets to be put in the Static Carousel from the configuration controller */
            assetUris = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CAROUSEL_KEY_ASSETS);
            // A missing key yields string.Empty, after the config controller has reported it.
            // Empty descriptions mean no descriptions, and empty uris mean no static carousel.
            descriptionsTxt = ControllerRepository.GetConfigControllerInstance().GetConfigValueText(CAROUSEL_KEY_DESCRIPTION); ;
        }

        /// <summary>
        /// Builds the static defined in the configuration Controller. Iterates overg the strings list to create Assets.
        /// Any assets that are empty or data that cannot be constructed will be ignored.
        /// </summary>
        /// <param name="forceNew">If TRUE forces new asset creation even if the Static Carousel is built</param>
        private void BuildStaticCarousel(bool forceNew)
        {
            CoreLogger.LogInfo(this, "Building static carousel using forceNew [" + forceNew + "]");

            if (!forceNew && staticCarousel != null)
            {
                CoreLogger.LogInfo(this, "Static Carousel is already built");
            }

            // Reset first so that, when no uris are configured, staticCarousel ends up null rather
            // than keeping an earlier build. Callers then get null, not an empty carousel.
            staticCarousel = null;
            if (string.IsNullOrEmpty(assetUris))
            {
                return;
            }

            staticCarousel = new Carousel();

            string[] descriptions = null;
            if (!string.IsNullOrEmpty(descriptionsTxt))
            {
                descriptions = descriptionsTxt.Split(new char[] { DEFAULT_SEP });
            }
            else
            {
                CoreLogger.LogInfo(this, "No descriptions found");
            }
            

            int index = 0;
            Asset asset = null;
            string description = string.Empty; 
            ResourcesController resourcesController = ControllerRepository.GetResourcesControllerInstance();
            // Split keeps empty entries, so "a||b" gives three entries.
            foreach (string assetUri in assetUris.Split(new char[] { DEFAULT_SEP }))
            {
                if (!string.IsNullOrEmpty(assetUri))
                {
                    asset = resourcesController.GetResourceAsset(assetUri);

                    // A missing or short description list gives an empty description rather than
                    // failing.
                    if (descriptions == null || descriptions.Length <= index)
                    {
                        description = string.Empty;
                    }
                    else
                    {
                        description = descriptions[index];
                    }

                    // Uris the resources controller cannot resolve are dropped, but their
                    // description slot is still used up.
                    if (asset != null)
                    {
                        staticCarousel.Add(new AssetItem(description,asset));
                    }
                }
                // Advanced for every entry, including empty and unresolved ones, so descriptions
                // pair with uris by position. For example, uris "a||b" with descriptions "A|B|C"
                // give a→A and b→C.
                index++;
            }
        }

        /// <summary>
        /// Returns a list of assets used in the PRIZES carousel.
        /// </summary>
        /// <returns>Always null</returns>
        public Carousel GetPrizeCarousel(long GameId)
        {
            return null;
        }

        /// <summary>
        /// Gets the main menu carousel. If the Game Instance Id is null the Static Carousel is returned. If there is a
        /// gameInstanceId, the carousel is built from the prizes ot the game instance.
        /// </summary>
        /// <returns>The main menu carousel.</returns>
        /// <param name="gameInstanceId">Game instance identifier.</param>
        public Carousel GetMainMenuCarousel(GameInstanceId gameInstanceId)
        {
            // With no game instance the static carousel is used, and it may be null.
            if (gameInstanceId == null)
            {
                /* The static carousel should always have the same list of assets */
                BuildStaticCarousel(false);
                return staticCarousel;
            }

            return BuildMainMenuCarousel(GetPrizeAssetItems(gameInstanceId),GetThemeAssetItems(gameInstanceId));
        }

        private AssetItem[] GetPrizeAssetItems(GameInstanceId gameInstanceId)
        {
            GameInstance gameInstance = ControllerRepository.GetGameControllerInstance().GetGameInstance(gameInstanceId);
            if (gameInstance == null)
            {
                return null;
            }

            Question[] questions = gameInstance.Questions;
            // Every empty case returns null, never an empty array.
            if (questions == null || questions.Length == 0)
            {
                return null;
            }

            List<AssetItem> itemList = new List<AssetItem>();
            Question question = null;
            int size = questions.Length;
            /* Iterate through the questions that have a prize and get the asset item */
            while ((size = size - 1) > -1) {
                question = questions[size];
                // Both the flag and a non-null Prize are needed; a flagged question with a null
                // Prize is skipped.
                if (question.HasPrize && question.Prize != null) {
                    itemList.Add(new AssetItem(question.Prize.PrizeDescription, question.Prize.PrizeAsset));
                }
            }

            // Null instead of an empty array, which BuildMainMenuCarousel treats the same as no
            // prizes.
            if (itemList.Count > 0)
            {
                return itemList.ToArray();
            }
            else
            {
                return null;
            }
        }

        private AssetItem[] GetThemeAssetItems(GameInstanceId gameInstanceId)
        {
            GameInstance gameInstance = ControllerRepository.GetGameControllerInstance().GetGameInstance(gameInstanceId);
            if (gameInstance == null)
            {
                return null;
            }

            return null;
        }

        private Carousel BuildMainMenuCarousel(AssetItem[] questionPrizes, AssetItem[] themeAssets)
        {
            CoreLogger.LogInfo(this,"Trying to build the main menu carousel");

            /* There are no questions and there are no themes return the static carousel */
            if (questionPrizes == null || questionPrizes.Length == 0)
            {
                // Only when both lists are empty. The static carousel returned may itself be null.
                if (themeAssets == null || themeAssets.Length == 0)
                {
                    CoreLogger.LogDebug(this,"Quetion prize Assets List and Theme Assets List are empty returning static carousel");
                    BuildStaticCarousel(false);
                    return staticCarousel;
                }
            }

            if (themeAssets == null || themeAssets.Length == 0)
            {
                CoreLogger.LogDebug(this,"Theme Assets List is empty build the carousel using prize assets");
                return BuildCarousel(questionPrizes);
            }
            
            if (questionPrizes == null || questionPrizes.Length == 0)
            {
                CoreLogger.LogDebug (this,"Question Prize Assets List is empty build the carousel using theme assets");
                return BuildCarousel(themeAssets);
            }           

            /* Alternate the prizes and themes to build the carousel */
            int themeSize = themeAssets.Length;
            int index = 0;
            Carousel carousel = new Carousel();
            // Prizes and themes alternate, starting with a prize. Prizes P1..P3 and themes T1..T5
            // give P1 T1 P2 T2 P3 T3 T4 T5.
            foreach(AssetItem questionPrize in questionPrizes)
            {
                carousel.Add(questionPrize);
                if (index < themeSize)
                {
                    carousel.Add(themeAssets[index]);
                }
                index++;
            }

            /* do we have any themes left? */
            for(int i = index; i<themeSize;i++)
            {
                // Runs only when there are more themes than prizes. Here index equals the prize
                // count.
                carousel.Add(themeAssets[i]);
            }
            return carousel;
        }
        private Carousel BuildCarousel(AssetItem[] assets)
        {
            // Callers here only pass non-empty arrays, but empty input would still give null.
            if (assets == null || assets.Length == 0)
            {
                return null;
            }
            Carousel c = new Carousel();
            foreach (AssetItem asset in assets)
            {
                c.Add(asset);
            }
            return c;
        }
    }
}

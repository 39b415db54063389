/*
 * Prepares content items for display by filling in their logo, main data and image assets,
 * downloads or deletes the local files of cached videos, and schedules wake-up notifications.
 * Initialize must run first, because it puts the cache, utility, settings, storage and data
 * controllers from ControllerRepository into fields that every public method except
 * NotifyContentUnlocked reads. The methods change the Content they are given by replacing its
 * Asset properties, and return nothing. Cached videos follow their own path: GetContentAssets
 * leaves them as they are, and GetContentVideoAssets swaps the remote name for a local file path.
 */
using System;
using System.IO;
using TaldeVex.Core.Tools;
using System.Text;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Command;

namespace TaldeVex.Core.Controller
{
    public class ContentsController : BaseController
    {
        #region controllers
        private AssetCacheController assetCacheController;
        private UtilityController utilityController;
        private SettingsController settingsController;
        private StorageController storageController;
        private DataController dataController;
        #endregion
		
		public ContentsController()
            : base()
        {
        }

        #region constants
        /// <summary>
        /// These are the extensions GetVideoName looks for when it cuts a file name out of a video
        /// URL, and only the first entry is ever tried.
        /// </summary>
        readonly string[] SUPPORTED_VIDEO_FORMATS = new string[]{ ".mp4"};
        #endregion

        #region controller functions
        /// <summary>
        /// Until this runs, the controller fields are null and the public methods that use them
        /// would fail.
        /// </summary>
        public override void Initialize()
        {
            CoreLogger.LogInfo(this, "Content Controller Initialized");
            assetCacheController = ControllerRepository.GetAssetCacheControllerInstance();
            utilityController = ControllerRepository.GetUtilityControllerInstance();
            settingsController = ControllerRepository.GetSettingsControllerInstance();
            storageController = ControllerRepository.GetStorageControllerInstance();
            dataController = ControllerRepository.GetDataControllerInstance();
        }
        #endregion

        /// <summary>
        /// The content holder class which contains the content and the reason other than collection status it qualifies
        ///  I.e. ScheduledTime, scanner, etc
        /// </summary>
        /// <param name="content"></param>
        public void RegisterNotification(Content content)
        {
            Settings settings = settingsController.GetSettings();

            // A notification is scheduled only if wake-up is on in settings, the delay is
            // positive, and both the title and the message are non-empty. Otherwise nothing
            // happens.
            if (settings != null && settings.AppWakeupOn)
            {
                // Do not set if title and/or message are empty
                if (content != null && content.NotificationDelay > 0 && !string.IsNullOrEmpty(content.NotificationMessage)
                    && !string.IsNullOrEmpty(content.Title))
                {
                    // The delay is multiplied by 60 * 60, so a NotificationDelay of 2 is passed on
                    // as 7200.
                    utilityController.ScheduleNotification(content.NotificationDelay * 60 * 60, content.Title, content.NotificationMessage, "Check It Out");
                }
            }
        }

        public void NotifyContentUnlocked(ICommandListener commandListener, IContent content, bool isNewItem)
        {
            // Passes the unlock straight to the listener as a ContentUnlockedCommand, without
            // touching any controller state.
            commandListener.Process(new ContentUnlockedCommand(content, isNewItem));
        }

        /// <summary>
        /// Removes the content video assets. Code assumes that all the video files found will have the same prefix.
        /// For streaming content video assets we simply call RemoveResource
        /// 
        /// </summary>
        /// <param name="content">Content.</param>
        public void RemoveContentVideoAssets(Content content)
        {
            if (content == null)
            {
                CoreLogger.LogError(this, "Content is null cannot Download Assest");
            }
            else if ((content.ContentType != ContentType.VIDEO || (content.PlayBackType != PlayBackType.CACHED)))
            {
                // Only cached video content has a local file, so streamed or non-video content is
                // left alone and only a warning is logged.
                CoreLogger.LogWarning(this, "Content is not a cached video. Aborting... ");
            }
            else
            {
                // A name that starts with "/" is deleted as given. Any other name is treated as a
                // URL, cut down to its file name by GetVideoName and resolved under storage, which
                // is the same path GetContentVideoAssets writes to.
                if (!string.IsNullOrEmpty(content.ContentData.Name))
                {
                    /* is this is an absoluate path only remove the path */
                    if (content.ContentData.Name.StartsWith("/"))
                    {
                        storageController.DeleteFile(content.ContentData.Name);
                    }
                    else
                    {
                        /* it is a relative path. get the file name for the video and remove its directory */
                        storageController.DeleteFile(storageController.GetStoragePath(GetVideoName(content.ContentData.Name,SUPPORTED_VIDEO_FORMATS)));
                    }

                }
            }
        }

        /// <summary>
        /// Gets the content video assets. Code assumes that all the video files found will have the same prefix 
        /// </summary>
        /// <param name="content">Content.</param>
        public void GetContentVideoAssets(Content content)
        {
            if (content == null)
            {
                CoreLogger.LogError(this, "Content is null cannot Download Assest");
            }
            else if ((content.ContentType != ContentType.VIDEO || (content.PlayBackType != PlayBackType.CACHED)))
            {
                CoreLogger.LogInfo(this, "Content is not a cached video. Aborting... ");
            }
            else if (!string.IsNullOrEmpty(content.ContentData.Name)
                && !content.ContentData.Name.Contains(storageController.ApplicationPersistancePath))
            {
                // A name that already contains the persistence path never gets here, so content
                // whose data already points at local storage is not fetched again.
                try
                {
                    string videoName = GetVideoName(content.ContentData.Name, SUPPORTED_VIDEO_FORMATS);
                    string filePath = storageController.GetStoragePath(videoName);
                    // If the file already exists, it is reused and nothing is downloaded. In both
                    // branches ContentData becomes a VIDEO asset that holds only the path, with
                    // null bytes.
                    if (storageController.FileExists(filePath))
                    {
                        CoreLogger.LogInfo(this,"File Already exists on the client. Not downloading");
                        content.ContentData = new Asset(filePath, AssetType.VIDEO, null);
                    }
                    else
                    {
                        byte[] videoContent = dataController.GetAssetFromServer(content.ContentData.Name);
                        // If the server returns null, nothing is written and ContentData keeps its
                        // remote name, so a later call will try again.
                        if (videoContent != null)
                        {
                            storageController.WriteRawData(filePath,videoContent);
                            content.ContentData = new Asset(filePath, AssetType.VIDEO, null);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure is logged and swallowed, and ContentData is left pointing at the
                    // URL.
                    CoreLogger.LogError(this, "Error Downloading Video Content using url [" + content.ContentData.Name + "]");

                }
            }

        }

        /* Gets the file name of a video from its url: strips off the protocol, searches for the last index
         * of a supported media type and takes the part after the preceding /
         */
        private string GetVideoName(string url, string[] searchStringsList)
        {
            // A null or empty URL, or a missing or empty list of search strings, returns the URL
            // unchanged.
            if (string.IsNullOrEmpty(url) || searchStringsList == null || searchStringsList.Length == 0)
            {
                return url;
            }
            // The scheme is removed so that its "//" does not get in the way of the slash search
            // below.
            string strippedURL = url.Replace("http://", string.Empty);
            strippedURL = strippedURL.Replace("https://", string.Empty);

            foreach (string searchString in SUPPORTED_VIDEO_FORMATS)
            {
                // Because the check is videoIndex > 0, an extension found at position 0 counts as
                // not found.
                int videoIndex = strippedURL.LastIndexOf(searchString);
                
                /* If the search string is present */
                if (videoIndex > 0)
                {
                    // For example, "host/videos/clip.mp4?t=1" gives videoIndex 16 and
                    // prevSlashIndex 11. Substring(12, 16 - 11 + 4 - 1 = 8) then returns
                    // "clip.mp4" and drops the query.
                    int prevSlashIndex = strippedURL.LastIndexOf("/", videoIndex);
                    if (prevSlashIndex > -1)
                    {
                        /* + 1 index to start at the character after the / */
                        return strippedURL.Substring(prevSlashIndex + 1, videoIndex - prevSlashIndex + searchString.Length - 1);
                    } 
                }                   
                // This line is reached when the extension is missing, sits at index 0, or has no
                // slash before it. The whole stripped URL is then used as the name.
                return strippedURL;
            }
            return null;
        }
        

        /// <summary>
        /// Loads the logo, main data and content image through the asset cache, each only when it
        /// has a name and its data is still null. A second call therefore reloads nothing.
        /// </summary>
        public void GetContentAssets(Content content)
        {
            if (content == null)
            {                
                CoreLogger.LogError(this, "Content is null cannot Download Assest");
                return;
            }
            CoreLogger.LogDebug(this, "Getting Asset for [content with id =" + content.Id + "]");
            /* Load the logo image */
            if (content.Logo != null && !string.IsNullOrEmpty(content.Logo.Name) && content.Logo.Data == null)
            {
                content.Logo = assetCacheController.LoadFromResourceOrCacheOrDownload(content.Logo.Name, AssetType.IMAGE);
            }

            /* Load the Content data */
            if (content.ContentData != null)
            {
                // Cached images are loaded here. Cached video goes to an empty branch, and its
                // file is fetched by GetContentVideoAssets instead.
                if (content.ContentData.Type == AssetType.IMAGE && content.PlayBackType == PlayBackType.CACHED)
                {
                    if (content.ContentData.Data == null)
                    {
                        content.ContentData = assetCacheController.LoadFromResourceOrCacheOrDownload(content.ContentData.Name, AssetType.IMAGE);
                    }
                }
                else if (content.ContentData.Type == AssetType.VIDEO && content.PlayBackType == PlayBackType.CACHED)
                {
                    /* save video for later */
                }
                else
                {
                    // Every other case, such as streamed data or cached data of other types, gets
                    // its data from its own name.
                    if (!string.IsNullOrEmpty(content.ContentData.Name) && content.ContentData.Data == null)
                    {
                        if (content.ContentType == ContentType.TEXT)
                        {
                            // The name is stored as its UTF-8 bytes: TEXT content becomes a TEXT
                            // asset and anything else becomes a LINK. For example, the name "Hi"
                            // gives the bytes 0x48 0x69.
                            content.ContentData = new Asset(content.ContentData.Name,
                                    AssetType.TEXT, Encoding.UTF8.GetBytes(content.ContentData.Name));
                        }
                        else
                        {
                            /* used for a url string */
                            content.ContentData = new Asset(content.ContentData.Name,
                                    AssetType.LINK, Encoding.UTF8.GetBytes(content.ContentData.Name));
                        }
                    }
                }
            }

            /*load the content image */
            if (content.ContentImage != null && !string.IsNullOrEmpty(content.ContentImage.Name) && content.ContentImage.Data == null)
            {
                content.ContentImage = assetCacheController.LoadFromResourceOrCacheOrDownload(content.ContentImage.Name, AssetType.IMAGE);
            }
            
        }
    }
}

/*
 * Handles content-unlocked commands using the contents controller fetched in Initialize. Commands
 * that carry an exception are only logged. Otherwise a new item first gets a notification
 * registered, and every successful command, new or not, goes to the global trigger manager. No
 * event scripts run here.
 */
using System;

using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;

namespace TaldeVex.Backend.Com
{
    public class ContentUnlockedCOM : BaseCOM
    {
        public ContentUnlockedCOM()
        {
        }

        private ContentsController contentsController;

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing ContentUnlocked Command COM");
            contentsController = ControllerRepository.GetContentsControllerInstance();
        }

        public void PerformContentUnlockingFlow(ContentUnlockedCommand contentUnlockedCommand)
        {
            if (null != contentUnlockedCommand)
            {
                if (contentUnlockedCommand.HasException())
                {
                    CoreLogger.LogDebug(this, "ContentUnlockedCommand: Exception");
                }
                else
                {
                    // For new content we must update the notification.
                    if (contentUnlockedCommand.IsNewItem)
                    {
                        // The explicit cast throws InvalidCastException if the content is not a
                        // domain Content.
                        contentsController.RegisterNotification((TaldeVex.Domain.Model.Content)contentUnlockedCommand.Content);
                    }

                    Global.triggerManager.AddTrigger(contentUnlockedCommand);
                }
            }
        }
    }
}

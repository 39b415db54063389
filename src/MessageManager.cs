/*
 * Queues incoming message commands and scans them from the front once loading has finished and the
 * alert screen is ready. Ordinary messages are discarded. The first error that forces an exit
 * opens a single-button system error alert wired to errorExitScript.
 */
using UnityEngine;
using System.Collections.Generic;
using TaldeVex.Domain.Command;

public class MessageManager : MonoBehaviour 
{
	//				SCRIPTS					//
	public Script errorExitScript;
	//========================================//

	List<MessageCommand> messages = new List<MessageCommand>();

	void Awake()
	{
		if (Global.messageManager != null)
			DestroyObject (gameObject);
		else
			Global.messageManager = this;
	}
	
	// Use this for initialization
	public void Start () 
	{
	}

	public void AddMessage(MessageCommand cmd)
	{
		messages.Add(cmd);
		TaldeVex.Core.Tools.CoreLogger.LogWarning(this, "New message: " + cmd.Message);
	}
	
	public bool CheckForMessage()
	{
		if (messages.Count > 0 && Global.controlCOM.IsFinishedLoading() && Global.alertScreenManager.Initialised)
        {

			while(messages.Count > 0)
			{
                if (messages[0].ForceExit && messages[0].MessageType == MessageType.ERROR)
				{
					TaldeVex.Core.Tools.CoreLogger.LogWarning(this, "SERIOUS ERROR MESSAGE: " + messages[0].Message);

                    Global.alertScreenManager.ShowAlertScreen(AlertScreenManager.AlertType.SINGLE_BUTTON, string.Empty, "#SYSTEM_ERROR_MESSAGE_GENERAL", new string[] { "#SYSTEM_ERROR_MESSAGE_BUTTON" }, new Script[] { errorExitScript }, null, null);
					// The error stays queued, so every later call shows the alert again and
					// returns true.
					return true;
				} else {
                    messages.RemoveAt(0);
                }
			}
		}
		return false;
	}
}

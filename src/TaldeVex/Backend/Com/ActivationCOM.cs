/*
 * Turns the outcome of an activation attempt into one of the event scripts registered through
 * BaseCOM.InitScripts, and passes activation and client update calls through to the core and
 * player controllers. PerformActivationFlow checks for an attached exception first, then the
 * Activated flag, then the command type, so an exception wins even when Activated is set.
 */
using System;

using TaldeVex.Backend.Com;
using TaldeVex.Core;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;

namespace TaldeVex.Backend.Com
{
	public class ActivationCOM : BaseCOM
	{
		/// <summary>
		/// Values are indexes into the event script array, so the scripts passed to InitScripts
		/// must follow this order: EAS_SUCCESS at 0, EAS_FAIL at 1, and so on up to
		/// EAS_GENERAL_EXCEPTION at 6.
		/// </summary>
		enum eActivationScripts {
			EAS_SUCCESS = 0,
			EAS_FAIL,
			EAS_NO_GAME,
			EAS_UPDATE_EXCEPTION,
			EAS_SERVER_TIMEOUT_EXCEPTION,
			EAS_SERVER_ERROR_EXCEPTION,
			EAS_GENERAL_EXCEPTION,
		}

		public ActivationCOM()
		{
		}

		public override void Initialize()
		{
			CoreLogger.LogDebug(this, "Initializing Activation COM"); 
		}

		public void Activate ()
		{
			ControllerRepository.GetCoreControllerInstance().Activate ();
		}

		public void InitActivation ()
		{
			ControllerRepository.GetCoreControllerInstance().InitActivation ();
		}
		
		public void Update (string url)
		{
			// The player controller is told about the client update before the given URL is
			// opened.
			ControllerRepository.GetPlayerControllerInstance().UpdateClient ();

			ControllerRepository.GetCoreControllerInstance().OpenURL (url);
		}

		public UpdateMessage GetUpdateMessage()
		{
			return ControllerRepository.GetCoreControllerInstance().GetUpdateMessage();
		}

		public bool IsActivated()
		{
			return ControllerRepository.GetCoreControllerInstance().IsActivated();
		}

		public void PerformActivationFlow(ActivationCommand activationCommand)
		{
			if (activationCommand != null)
			{
				if ( activationCommand.HasException() )
				{
					// BlackoutException and any type not matched here both run the general
					// exception script.
					System.ApplicationException activationException = activationCommand.Exception;
					if( activationException is NoGameException )
					{
						CoreLogger.LogDebug(this, "ACTIVATION: NoGameException");

						RunEventScript((int)eActivationScripts.EAS_NO_GAME);
					} else
					if( activationException is UpdateException )
					{
						CoreLogger.LogDebug(this, "ACTIVATION: UpdateException");

						RunEventScript((int)eActivationScripts.EAS_UPDATE_EXCEPTION);
					} else
					if( activationException is ServerTimeoutException )
					{
						CoreLogger.LogDebug(this, "ACTIVATION: ServerTimeoutException");

						RunEventScript((int)eActivationScripts.EAS_SERVER_TIMEOUT_EXCEPTION);
					} else
					if( activationException is ServerErrorException )
					{
						CoreLogger.LogDebug(this, "ACTIVATION: ServerErrorException");

						RunEventScript((int)eActivationScripts.EAS_SERVER_ERROR_EXCEPTION);
					} else
					if( activationException is BlackoutException )
					{
						CoreLogger.LogDebug(this, "ACTIVATION: BlackoutException");

						RunEventScript((int)eActivationScripts.EAS_GENERAL_EXCEPTION);
					} else
					{
						CoreLogger.LogDebug(this, "ACTIVATION: GeneralException");

						RunEventScript((int)eActivationScripts.EAS_GENERAL_EXCEPTION);
					}
				}
				else if( activationCommand.Activated )
				{
					CoreLogger.LogDebug(this, "ACTIVATION: Activated");

					// The activated flag is stored in LocalGlobal data before the success script
					// runs, so the script can already read it.
					LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GETPLAYERACTIVATED, true);

					RunEventScript ((int)eActivationScripts.EAS_SUCCESS);
				}
				else if (activationCommand is SMSBasedActivationCommand)
				{
					CoreLogger.LogDebug (this, "ACTIVATION: Not Activated SMS");
					
					RunEventScript ((int)eActivationScripts.EAS_FAIL);
				}
				else
				{
					CoreLogger.LogDebug(this, "ACTIVATION: Not Activated");

					// Only this plain not-activated case keeps the command in Global; the
					// SMS-based case runs the same fail script without storing it.
					Global.activationCommand = activationCommand;

					RunEventScript ((int)eActivationScripts.EAS_FAIL);
				}
			} else
			{
				CoreLogger.LogError(this, "Invalid activationCommand");
				
				// A null command gets the same fail script as a refused activation.
				RunEventScript ((int)eActivationScripts.EAS_FAIL);
			}
		}
	}
}

/*
 * Activation command for activation by SMS. It keeps the auto-activation flag and the SMS details,
 * and Activate hands both to the player controller held by the base class.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Domain.Command
{
	public class SMSBasedActivationCommand : ActivationCommand
	{
		protected readonly bool autoActivationEnabled;
		protected readonly SmsInfo activationSmsInfo;
        public SMSBasedActivationCommand(PlayerController playerController, bool activated, bool autoActivationEnabled, SmsInfo activationSmsInfo) : base(playerController, activated)
		{
			this.autoActivationEnabled = autoActivationEnabled;
			this.activationSmsInfo = activationSmsInfo;
		}
		/// <summary>
		/// Uses the values fixed at construction, so repeated calls send the same arguments.
		/// </summary>
		public void Activate()
		{
			playerController.ActivateBySms(autoActivationEnabled, activationSmsInfo);
		}
		public bool AutoActivationEnabled { get { return autoActivationEnabled; } }

		public SmsInfo ActivationSmsInfo { get { return activationSmsInfo; } }
		/// <summary>
		/// Includes the base class's Activated flag alongside this class's two fields.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[SMSBasedActivationCommand: autoActivationEnabled={0}, activationSmsInfo={1}, activated={2}]", autoActivationEnabled, activationSmsInfo, Activated);
		}
	}
}

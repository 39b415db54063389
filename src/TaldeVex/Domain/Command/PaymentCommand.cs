/*
 * Wraps payment for one game instance. The response state and payment options are captured when
 * the command is built and returned by GetPaymentOptions. Each payment and top-up method calls the
 * payment controller afresh with the stored game instance id and returns its new response state.
 * Currency display values are also read from the controller at each access.
 */
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using System;
using TaldeVex.Core.Tools;

namespace TaldeVex.Domain.Command
{
	public class PaymentCommand : BaseCommand
	{
        protected readonly PaymentController paymentController;
        protected readonly PaymentResponseState paymentResponseState;
		protected readonly PaymentOptions paymentOptions;
		protected readonly GameInstanceId gameInstanceId;
        public PaymentCommand(PaymentController paymentController, PaymentResponseState paymentResponseState, PaymentOptions paymentOptions, GameInstanceId gameInstanceId)
		{
			this.paymentController = paymentController;
			this.paymentOptions = paymentOptions;
            this.paymentResponseState = paymentResponseState;
			this.gameInstanceId = gameInstanceId;
		}

        /// <summary>
        /// Returns stored values only, with no controller call. The out parameter shadows the
        /// field, which is why the right-hand side reads this.paymentOptions.
        /// </summary>
        public PaymentResponseState GetPaymentOptions(out PaymentOptions paymentOptions)
		{
			paymentOptions = this.paymentOptions;
			return paymentResponseState;
		}
        /// <summary>
        /// Each Pay method passes only the game instance id; the method chosen picks the payment
        /// route.
        /// </summary>
        public PaymentResponseState PayByUleCard()
        {
            return paymentController.PayByUleCard(gameInstanceId);
        }
        /// <summary>
        /// Forwards the card number and PIN, with null as the controller's last argument.
        /// </summary>
        public PaymentResponseState Topup(TopupType topupType, string cardNumber, string cardPin)
        {
            return paymentController.Topup(gameInstanceId, topupType, cardNumber, cardPin, null);
        }
        public PaymentResponseState PayBySms()
        {
            return paymentController.PayBySms(gameInstanceId);
        }
        public PaymentResponseState PayByEWallet()
        {
            return paymentController.PayByEWallet(gameInstanceId);
        }
        public PaymentResponseState PayByCoupon()
        {
            return paymentController.PayByCoupon(gameInstanceId);
        }
        public PaymentResponseState PayByInApp()
        {
            return paymentController.PayByInApp(gameInstanceId);
        }
        public String CurrencySymbol {
            get { return paymentController.CurrencySymbol; }
        }
        public Alignment CurrencySymbolAlignment { 
            get { return paymentController.CurrencySymbolAlignment; }
        }
		public override string ToString()
		{
			return string.Format("[PaymentCommand: paymentOptions={0}, gameInstanceId={1}]", paymentOptions, gameInstanceId);
		}

	}
}

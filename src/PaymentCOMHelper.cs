/*
 * Runs payment and top-up requests on background threads and hands their results back to Unity's
 * main thread. Pay and Topup reset a completion flag and the stored state, then start a thread
 * that calls the PaymentCommand. That thread records its result through PaymentComplete or
 * TopupComplete. Update polls the flags every frame and forwards a non-null result once to the
 * payment COM's PerformPaymentFlow or PerformTopupFlow. The first instance registers itself in
 * Global.paymentCOMHelper, and ProcessPaymentOptionAfterDelay runs the payment options flow either
 * at once or after a coroutine delay.
 */
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;

using UnityEngine;
using System.Collections;
using System.Threading;

public class PaymentCOMHelper : MonoBehaviour {

    /// <summary>
    /// Results are written by the worker threads and read by Update; null means there is no result
    /// yet or no command was given.
    /// </summary>
    private PaymentResponseState? paymentResponseState = null;
    private PaymentResponseState? topupResponseState = null;
    private PaymentType? paymentType = null;
    private TopupType? topupType = null;

    /// <summary>
    /// Set true by the completion methods and cleared by Pay, Topup and Update, so each result is
    /// forwarded at most once.
    /// </summary>
    private bool paymentRequestCompleted;
    private bool topupRequestCompleted;

    void Awake()
    {
        // A second instance destroys its own GameObject, so the first one created stays the
        // registered helper.
        if(Global.paymentCOMHelper != null)
        {
            DestroyObject(gameObject);
        }
        else
        {
            Global.paymentCOMHelper = this;
        }
    }

    public void Topup(PaymentCommand paymentCommand, TopupType topupType, string cardNumber, string cardPin){

        // Cleared before the thread starts so that Update cannot forward the previous top-up's
        // result for this new request.
        topupRequestCompleted = false;
        topupResponseState = null;
        // The command call blocks, so it runs on a new thread instead of in the frame loop.
        Thread thread = new Thread(() => InnerTopup(paymentCommand, topupType, cardNumber, cardPin));
        thread.Start();
    }

    public void TopupComplete(PaymentResponseState? topupResponseState, TopupType? topupType)
    {
        this.topupResponseState = topupResponseState;
        this.topupType = topupType;
        topupRequestCompleted = true;
    }

    private void InnerTopup(PaymentCommand paymentCommand, TopupType topupType, string cardNumber, string cardPin)
    {
        // Waits 800 ms before the request is sent.
        Thread.Sleep(800);
        PaymentResponseState? paymentResponseState = null;

        // With no command, the completion is recorded with null values; Update skips a null state,
        // so nothing is forwarded.
        if (paymentCommand != null)
        {
            paymentResponseState = paymentCommand.Topup(topupType, cardNumber, cardPin);
            TopupComplete(paymentResponseState, topupType);
        }
        else
        {
            TopupComplete(null, null);
        }
    }

    public void Pay(PaymentCommand paymentCommand, PaymentType paymentType)
    {
        paymentRequestCompleted = false;
        paymentResponseState = null;
        Thread thread = new Thread(() => InnerPay(paymentCommand, paymentType));
        thread.Start();
    }

    public void PaymentComplete(PaymentResponseState? paymentResponseState, PaymentType? paymentType)
    {
        this.paymentResponseState = paymentResponseState;
        this.paymentType = paymentType;
        paymentRequestCompleted = true;
    }

    private void InnerPay(PaymentCommand paymentCommand, PaymentType paymentType)
    {
        Thread.Sleep(800);
        PaymentResponseState? paymentResponseState = null;

        // A free game needs no PaymentCommand: it is registered against the game controller's next
        // game instance id.
        if(paymentType == PaymentType.FreeGame)
        {
            GameInstanceId gameInstanceId = ControllerRepository.GetGameControllerInstance().GetNextGameInstance().GameInstanceId;
            paymentResponseState = ControllerRepository.GetPaymentControllerInstance().RegisterFreeGame(gameInstanceId);
            PaymentComplete(paymentResponseState, paymentType);
        }
        else if (paymentCommand != null)
        {
            // A payment type with no case here leaves the state null, and Update then does not
            // forward the result.
            switch (paymentType)
            {
                case PaymentType.Coupon:
                    paymentResponseState = paymentCommand.PayByCoupon();
                    break;
                
                case PaymentType.UleCard:
                    paymentResponseState = paymentCommand.PayByUleCard();
                    break;
                
                case PaymentType.Sms:
                    paymentResponseState = paymentCommand.PayBySms();
                    break;
                
                case PaymentType.EWallet:
                    paymentResponseState = paymentCommand.PayByEWallet();
                    break;

                case PaymentType.InApp:
                    paymentResponseState = paymentCommand.PayByInApp();
                    break;
            }
            PaymentComplete(paymentResponseState, paymentType);
        }
        else
        {
            PaymentComplete(null, null);
        }
    }

    public void ProcessPaymentOptionAfterDelay(PaymentCommand paymentCommand, float delay)
    {
        // A delay of zero or less runs the flow synchronously within this call; a positive delay
        // waits that many seconds on a coroutine.
        if (delay > 0)
        {
            StartCoroutine(InnerProcessPaymentOptionAfterDelay(paymentCommand, delay));
        }
        else
        {
            COMRepository.GetPaymentCOMInstance().InnerPaymentOptionsFlow(paymentCommand);
        }
    }

    IEnumerator InnerProcessPaymentOptionAfterDelay(PaymentCommand paymentCommand, float delay)
    {
        yield return new WaitForSeconds(delay);
        COMRepository.GetPaymentCOMInstance().InnerPaymentOptionsFlow(paymentCommand);
    }

    void Update()
    {
        // Both checks are needed, so a completed request with a null state stays unforwarded.
        if(paymentRequestCompleted == true && paymentResponseState != null)
        {
            
            // Cleared before forwarding so that the same result is not sent again on the next
            // frame.
            paymentRequestCompleted = false;
            COMRepository.GetPaymentCOMInstance().PerformPaymentFlow(paymentResponseState, paymentType);
        }

        if (topupRequestCompleted == true && topupResponseState != null)
        {
            
            topupRequestCompleted = false;
            COMRepository.GetPaymentCOMInstance().PerformTopupFlow(topupResponseState, topupType);
        }
    }
}

/*
 * Runs the on-screen side of payment and top-up: it shows a busy screen, passes requests to a
 * global helper, and turns each response state into an alert, the payment-options panel or an
 * activation retry prompt. The order matters: Initialize fetches the controllers,
 * InitPaymentOptions starts the options request, and InnerPaymentOptionsFlow stores the command
 * only when usable options come back. Pay and Topup then forward that stored command.
 * PerformPaymentFlow and PerformTopupFlow take a response state and a type and choose what to
 * show. Buttons that must do several things at once get a new GameObject that holds the
 * manager-owned scripts as children, and that object's Script component becomes the button's
 * action.
 */
namespace TaldeVex.Backend.Com
{
    using TaldeVex.Core.Controller;
    using TaldeVex.Core.Tools;
    using TaldeVex.Domain.Command;
    using TaldeVex.Domain.Exception;
    using TaldeVex.Domain.Model;
    using System;
    using UnityEngine;

    /// <summary>
    /// Holds per-session payment state: the controllers fetched in Initialize and the command saved
    /// after a successful options request. The controllers are null until Initialize runs.
    /// </summary>
    public class PaymentCOM : BaseCOM
    {
        /// <summary>
        /// Set only in Initialize and used only by InitPaymentOptions.
        /// </summary>
        private CoreController coreController;
        /// <summary>
        /// Used only to check whether a returned PaymentOptions has anything the user can choose.
        /// </summary>
        private PaymentController paymentController;
        /// <summary>
        /// Read for its activation retry limit, which decides whether a not-active user gets a
        /// Retry button or only an OK.
        /// </summary>
        private PlayerController playerController;
        /// <summary>
        /// The command that Pay and Topup forward to the helper. Only RegisterPaymentCommand writes
        /// it, and InnerPaymentOptionsFlow calls that only on a fully successful options response.
        /// Until then it keeps whatever was stored last, which is null at first.
        /// </summary>
        private PaymentCommand paymentCommand;
        /// <summary>
        /// Written only in Topup's empty-input branch, when the buttons under these parents have
        /// just been disabled.
        /// </summary>
        private GameObject[] parents;

        public PaymentCOM()
        {
        }

        /// <summary>
        /// Fetches the three controllers from the repository. This must run before any flow method,
        /// because InitPaymentOptions and the state branches dereference these fields.
        /// </summary>
        public override void Initialize()
        {
            CoreLogger.LogInfo(this, "Initilizing PaymentCOM");
            coreController = ControllerRepository.GetCoreControllerInstance();
            paymentController = ControllerRepository.GetPaymentControllerInstance();
            playerController = ControllerRepository.GetPlayerControllerInstance();
        }

        /// <summary>
        /// Replaces the stored command. Any later Pay or Topup then uses the new one.
        /// </summary>
        public void RegisterPaymentCommand(PaymentCommand paymentCommand)
        {
            this.paymentCommand = paymentCommand;
        }

        /// <summary>
        /// Puts up the processing busy screen before asking the core controller to start the
        /// payment-options request. The busy screen stays up until an options flow hides it on
        /// success or passes its hide script to an error alert.
        /// </summary>
        public void InitPaymentOptions()
        {
            CoreLogger.LogInfo(this, "Initilizing Payment Options");
            DisplayBusyScreen(Global.textManager.GetText("#PAYMENT_OPTIONS_PROCESSING"));
            // Uses coreController, so Initialize must have run first.
            coreController.InitPayment();
        }

        /// <summary>
        /// Does not handle the command itself. It passes the command to the global helper with a
        /// 0.8 delay, and the existing comment gives the reason.
        /// </summary>
        public void PerformPaymentOptionsFlow(PaymentCommand paymentCommand)
        {
            CoreLogger.LogDebug(this, "Initiating Payment option flow. " + paymentCommand);
            // For better user experience, introduce short delay
            Global.paymentCOMHelper.ProcessPaymentOptionAfterDelay(paymentCommand, 0.8f);
        }

        /// <summary>
        /// Sorts an options response into exactly one outcome. An exception on the command wins
        /// first. Otherwise the state from GetPaymentOptions picks the branch: Success needs
        /// non-null options that contain at least one available choice, NotActive leads to the
        /// activation handling, CNoGameError gets its own text, and any other state gets the
        /// generic retry text. Every error outcome is a one-button info alert whose finish script
        /// is the busy screen's hide script.
        /// </summary>
        public void InnerPaymentOptionsFlow(PaymentCommand paymentCommand)
        {
            // An exception is checked before the payment options are read, so a failed request
            // never reaches GetPaymentOptions.
            if (paymentCommand.HasException())
            {
                // Only NoGameException gets the no-game text. Any other exception type shows the
                // generic retry text, and only its message goes to the debug log.
                if (paymentCommand.Exception is NoGameException)
                {
                    CoreLogger.LogError(this, "Payment No Game Scheduled");
                    DisplayErrorInfo(
                        Global.textManager.GetText("#PAYMENT_NO_GAME_ERROR"),
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }
                else
                {
                    CoreLogger.LogDebug(this, "Init Payment Option Returned with error [" + paymentCommand.Exception.Message + "]");
                    DisplayErrorInfo(
                        Global.textManager.GetText("#PAYMENT_ERROR_RETRY"),
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }
                // Returning here keeps the state switch below from also running for a failed
                // command.
                return;
            }

            PaymentOptions paymentOptions;
            // The state and the options come out of one call. The options are read only when the
            // state is Success.
            PaymentResponseState paymentResponseState = paymentCommand.GetPaymentOptions(out paymentOptions);
            // Success on its own is not enough. The options must also be non-null and contain an
            // available choice, or an error alert is shown instead.
            if (paymentResponseState == PaymentResponseState.Success)
            {
                // A null options object with a Success state gets the support-contact text instead
                // of the unavailable-options text.
                if (paymentOptions != null)
                {
                    // The availability check is done by the payment controller, not here.
                    if (paymentController.GetAnyPaymentOptionsAvailable(paymentOptions))
                    {
                        CoreLogger.LogDebug(this, "Payment Option Request was Successful. " + paymentCommand);
                        // This is the only place the command is stored. Pay and Topup depend on
                        // this having happened on an earlier successful options response.
                        RegisterPaymentCommand(paymentCommand);
                        // The busy screen is hidden directly here because no alert is shown on
                        // this path to carry its hide script.
                        Global.busyScreenManager.HideBusyScreen(BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                        // The options are filled in, with the command's currency symbol and its
                        // alignment, before the panel is shown, so the panel opens with current
                        // data.
                        Global.paymentOptionsManager.UpdatePaymentOptions(paymentOptions, paymentCommand.CurrencySymbol, paymentCommand.CurrencySymbolAlignment);
                        Global.paymentOptionsManager.ShowPaymentOptions();
                    }
                    else
                    {
                        CoreLogger.LogDebug(this, "No Payment Option Available. " + paymentCommand);
                        DisplayErrorInfo(
                            Global.textManager.GetText("#PAYMENT_OPTIONS_UNAVIALABLE"),
                            Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                            AlertScreenManager.AnimationMode.FADE_CONTENT,
                            AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                            Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                    }
                }
                else
                {
                    CoreLogger.LogDebug(this, "Payment Option is Null. ");
                    DisplayErrorInfo(
                        Global.textManager.GetText("#PAYMENT_SUPPORT_CONTACT"),
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }

            }
            else if (paymentResponseState == PaymentResponseState.NotActive)
            {
                CoreLogger.LogDebug(this, "User Not Active.");
                // Once the retry limit is reached, the user only gets an OK alert. Otherwise a
                // two-button prompt offers activation again.
                if (playerController.GetActivationRetryLimitReached)
                {
                    CoreLogger.LogInfo(this, "Not allowing the user to retry activation. Max retry limit reached");
                    DisplayErrorInfo(
                        Global.textManager.GetText("#PAYMENT_USER_NOT_ACTIVATED"),
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }
                else
                {
                    // A fresh group object is created for each prompt. Its Script component
                    // becomes the Retry button's action, and the scripts parented under it below
                    // are the ones tied to that button.
                    GameObject activationRetryGameObject = new GameObject("ActivationRetry", new Type[] { typeof(Script) });
                    Script alertScreenHideScript = Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                    Script activationFormScript = Global.paymentOptionsManager.PlayerActivationScript;

                    // Unity lets a transform have only one parent. Reparenting these shared
                    // manager scripts therefore takes them away from any group object built on an
                    // earlier call.
                    alertScreenHideScript.transform.parent = activationRetryGameObject.transform;
                    activationFormScript.transform.parent = activationRetryGameObject.transform;

                    // The label and script arrays line up by index: Retry maps to the group object
                    // that hides the alert and holds the activation form script, and Back maps to
                    // the alert hide script alone.
                    Global.alertScreenManager.ShowAlertScreen(
                        AlertScreenManager.AlertType.TWO_BUTTON,
                        string.Empty,
                        Global.textManager.GetText("#PAYMENT_USER_NOT_ACTIVATED"),
                        new string[] { Global.textManager.GetText("#PAYMENT_POPUP_RETRY"), Global.textManager.GetText("#PAYMENT_POPUP_BACK") },
                        new Script[] { activationRetryGameObject.GetComponent<Script>(), alertScreenHideScript },
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                        null);
                }
            }
            else if (paymentResponseState == PaymentResponseState.CNoGameError)
            {
                // Same no-game text as the NoGameException path above, reached here through the
                // response state instead of an exception.
                CoreLogger.LogError(this, "Payment No Game Scheduled");
                DisplayErrorInfo(
                    Global.textManager.GetText("#PAYMENT_NO_GAME_ERROR"),
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
            else
            {
                // Covers every state not handled above, not only a missing one.
                CoreLogger.LogError(this, "Payment Response State is null");
                DisplayErrorInfo(Global.textManager.GetText("#PAYMENT_ERROR_RETRY"),
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
        }

        /// <summary>
        /// Handles the result of a Pay request. Null inputs, Success, NotActive, low balance or
        /// failure, CNoGameError and all other states each get a separate branch. Unlike
        /// PerformTopupFlow, it does not hide the busy screen directly. Every branch instead passes
        /// the busy hide script to the alert it shows.
        /// </summary>
        public void PerformPaymentFlow(PaymentResponseState? paymentResponseState, PaymentType? paymentType)
        {
            CoreLogger.LogDebug(this, "Initiating Payment flow. " + paymentCommand);

            // The message is looked up before the null check and is used by most branches. The
            // no-game branch uses fixed text instead.
            string message = PaymentResponseMessageHandler.GetPaymentResponseMessage(paymentResponseState, paymentType, PaymentResponseMessageHandler.RequestType.Payment);

            // Either value being null sends the flow here, before any comparison with a state or
            // type.
            if (!paymentResponseState.HasValue || !paymentType.HasValue)
            {
                CoreLogger.LogError(this, "Payment response state or PaymentType is null.");
                DisplayErrorInfo(
                    message,
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
            else if (paymentResponseState == PaymentResponseState.Success)
            {
                CoreLogger.LogInfo(this, "Payment Successful.");
                // A free game only sets the registered flag and shows an info alert. The
                // payment-options panel is left as it is.
                if (paymentType == PaymentType.FreeGame)
                {
                    CoreLogger.LogError(this, "Successfully registered for free game");
                    // A global flag that UpdateMainMenuGameStatus below can read once both success
                    // cases join again.
                    LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_FREE_GAME_REGISTERED, /*value*/true);

                    DisplayErrorInfo(
                        message,
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));

                }
                else
                {

                    // Any successful payment that is not a free game marks the game as paid for.
                    LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR, /*value*/true);

                    // The alert's hide script and the payment-options hide script are grouped, so
                    // the single OK button closes both the alert and the options panel.
                    Script alertScreenHideScript = Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                    Script paymentOptionsHideScript = Global.paymentOptionsManager.hideScript;

                    // Created fresh on each success. Its Script component is the only entry in the
                    // alert's script array.
                    GameObject hideScriptGameObject = new GameObject("Hide Script", new Type[] { typeof(Script) });

                    alertScreenHideScript.transform.parent = hideScriptGameObject.transform;
                    paymentOptionsHideScript.transform.parent = hideScriptGameObject.transform;

                    Global.alertScreenManager.ShowAlertScreen(
                        AlertScreenManager.AlertType.SINGLE_BUTTON,
                        string.Empty,
                        message,
                        new string[] { Global.textManager.GetText("#PAYMENT_POPUP_OK") },
                        new Script[] { hideScriptGameObject.GetComponent<Script>() },
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                        null);
                }  

                // Runs after both success cases have set their global flag, so the main menu reads
                // the updated value.
                LocalGlobal.UpdateMainMenuGameStatus();
            }
            else if (paymentResponseState == PaymentResponseState.NotActive)
            {
                CoreLogger.LogInfo(this, "User not Activated");
                if (playerController.GetActivationRetryLimitReached)
                {
                    CoreLogger.LogInfo(this, "Not allowing the user to retry activation. Max retry limit reached");
                    DisplayErrorInfo(
                        message,
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }
                else
                {
                    GameObject activationRetryGameObject = new GameObject("ActivationRetry", new Type[] { typeof(Script) });
                    Script alertScreenHideScript = Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                    Script activationFormScript = Global.paymentOptionsManager.PlayerActivationScript;

                    alertScreenHideScript.transform.parent = activationRetryGameObject.transform;
                    activationFormScript.transform.parent = activationRetryGameObject.transform;

                    Global.alertScreenManager.ShowAlertScreen(
                        AlertScreenManager.AlertType.TWO_BUTTON,
                        string.Empty,
                        message,
                        new string[] { Global.textManager.GetText("#PAYMENT_POPUP_RETRY"), Global.textManager.GetText("#PAYMENT_POPUP_BACK") },
                        new Script[] { activationRetryGameObject.GetComponent<Script>(), alertScreenHideScript },
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                        null);
                }
            }
            else if (paymentResponseState == PaymentResponseState.LackOfCardBalance || paymentResponseState == PaymentResponseState.Failure)
            {
                // Low balance and plain failure share this branch. The choice offered depends only
                // on paymentType: Top-up for EWallet, Bind for CalneZo, and OK for anything else.
                CoreLogger.LogInfo(this, "Payment failed or user didnt have enough balance");
                // The EWallet branch builds no group object. Back is tied directly to the alert
                // hide script.
                if (paymentType == PaymentType.EWallet)
                {
                    CoreLogger.LogInfo(this, "It was an EWallet Payment Request. Topup option will be given");
                    Global.alertScreenManager.ShowAlertScreen(
                        AlertScreenManager.AlertType.TWO_BUTTON,
                        string.Empty,
                        message,
                        new string[] { Global.textManager.GetText("#PAYMENT_POPUP_TOPUP"), Global.textManager.GetText("#PAYMENT_POPUP_BACK") },
                        new Script[] { null, Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT) },
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                        null);
                }
                else if (paymentType == PaymentType.UleCard)
                {
                    CoreLogger.LogInfo(this, "It was a CalneZo Payment Request. Bind option will be given");
                    // Collects the three scripts the Bind button must run: hide the alert, fade in
                    // the top-up screen and fade out the payment options.
                    GameObject showTopupScriptGameObject = new GameObject("ShowTopup", new Type[] { typeof(Script) });

                    // The top-up page is filled in before the alert appears, so the screen already
                    // has its CalneZo content when Bind fades it in.
                    Global.topupScreenManager.UpdatePage(Global.textManager.GetText("#TOPUP_INFO"), TopupType.UleCard);
                    // The alert hide script is fetched twice in this branch: once to parent under
                    // the group and once more for the Back entry of the script array.
                    Script alertScreenHideScript = Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                    Script topupScreenShowScript = Global.topupScreenManager.FadeInScript;
                    Script paymentOptionsHideScript = Global.paymentOptionsManager.FadeOutScript; ;

                    // All three are moved under the new object. Their previous parents, including
                    // any group from an earlier call, no longer hold them.
                    alertScreenHideScript.transform.parent = showTopupScriptGameObject.transform;
                    topupScreenShowScript.transform.parent = showTopupScriptGameObject.transform;
                    paymentOptionsHideScript.transform.parent = showTopupScriptGameObject.transform;

                    // Index 0 (Bind) maps to the group object and index 1 (Back) to the alert hide
                    // script.
                    Global.alertScreenManager.ShowAlertScreen(
                        AlertScreenManager.AlertType.TWO_BUTTON,
                        string.Empty,
                        message,
                        new string[] { Global.textManager.GetText("#PAYMENT_POPUP_BIND"), Global.textManager.GetText("#PAYMENT_POPUP_BACK") },
                        new Script[] { showTopupScriptGameObject.GetComponent<Script>(), Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT) },
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                        null);
                }
                else
                {
                    CoreLogger.LogError(this, "It wasn't a CalneZo or EWallet Payment Request. Payment Failed");
                    DisplayErrorInfo(
                        message,
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }
            }
            else if (paymentResponseState == PaymentResponseState.CNoGameError)
            {
                // Uses the fixed no-game text rather than the looked-up message, the same as in
                // the options flow.
                CoreLogger.LogError(this, "Payment No Game Scheduled");
                DisplayErrorInfo(
                    Global.textManager.GetText("#PAYMENT_NO_GAME_ERROR"),
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
            else
            {
                // The log records both nullable values, because this branch catches any state not
                // matched above.
                CoreLogger.LogError(this, "Payment Failed. PaymentResponseState [" + paymentResponseState + "] paymentType [" + paymentType + "]");
                DisplayErrorInfo(
                    message,
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }

        }

        /// <summary>
        /// Handles the result of a Topup request with the same branch layout as PerformPaymentFlow,
        /// minus the payment-type choices. Whatever branch runs, the busy screen is hidden at the
        /// end, after the alert has been shown.
        /// </summary>
        public void PerformTopupFlow(PaymentResponseState? topupResponseState, TopupType? topupType)
        {
            CoreLogger.LogDebug(this, "Initiating Payment flow. " + paymentCommand);

            // The message is always looked up as an CalneZo top-up, whatever topupType holds.
            string message = PaymentResponseMessageHandler.GetPaymentResponseMessage(topupResponseState, PaymentType.UleCard, PaymentResponseMessageHandler.RequestType.Topup);

            // A null topupType is rejected here, even though the message above never uses it.
            if (!topupResponseState.HasValue || !topupType.HasValue)
            {
                CoreLogger.LogError(this, "Payment response state or PaymentType is null.");
                DisplayErrorInfo(
                    message,
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
            else if (topupResponseState == PaymentResponseState.Success)
            {
                CoreLogger.LogInfo(this, "Topup Successful.");

                // A successful top-up sets the same paid-for flag as a successful paid purchase,
                // and only then refreshes the main menu.
                LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR, /*value*/true);

                // Called before the alert appears, so the menu state is already updated while the
                // user reads the message.
                LocalGlobal.UpdateMainMenuGameStatus();

                Script alertScreenHideScript = Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                Script topupScreenHideScript = Global.topupScreenManager.HideScript; ;
                // Groups the alert hide script with the top-up screen hide script, so the single
                // OK button closes both.
                GameObject showScriptGameObject = new GameObject("Hide Script", new Type[] { typeof(Script) });

                alertScreenHideScript.transform.parent = showScriptGameObject.transform;
                topupScreenHideScript.transform.parent = showScriptGameObject.transform;

                // The busy hide script is passed here as well, although the call at the end of the
                // method also hides the busy screen.
                Global.alertScreenManager.ShowAlertScreen(
                    AlertScreenManager.AlertType.SINGLE_BUTTON,
                    string.Empty,
                    message,
                    new string[] { Global.textManager.GetText("#PAYMENT_POPUP_OK") },
                    new Script[] { showScriptGameObject.GetComponent<Script>() },
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                    null);
            }
            else if (topupResponseState == PaymentResponseState.NotActive)
            {
                CoreLogger.LogInfo(this, "User not Activated");
                if (playerController.GetActivationRetryLimitReached)
                {
                    CoreLogger.LogInfo(this, "Not allowing the user to retry activation. Max retry limit reached");
                    DisplayErrorInfo(
                        message,
                        Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                        AlertScreenManager.AnimationMode.FADE_CONTENT,
                        AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
                }
                else
                {
                    GameObject activationRetryGameObject = new GameObject("ActivationRetry", new Type[] { typeof(Script) });
                    Script alertScreenHideScript = Global.alertScreenManager.GetHideScript(AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);
                    Script activationFormScript = Global.paymentOptionsManager.PlayerActivationScript;

                    alertScreenHideScript.transform.parent = activationRetryGameObject.transform;
                    activationFormScript.transform.parent = activationRetryGameObject.transform;

                    Global.alertScreenManager.ShowAlertScreen(
                        AlertScreenManager.AlertType.TWO_BUTTON,
                        string.Empty,
                        message,
                        new string[] { Global.textManager.GetText("#PAYMENT_POPUP_RETRY"), Global.textManager.GetText("#PAYMENT_POPUP_BACK") },
                        new Script[] { activationRetryGameObject.GetComponent<Script>(), alertScreenHideScript },
                        Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT),
                        null);
                }
            }
            else if (topupResponseState == PaymentResponseState.CNoGameError)
            {
                // Fixed no-game text, as in the other two flows.
                CoreLogger.LogError(this, "Topup No Game Scheduled");
                DisplayErrorInfo(
                    Global.textManager.GetText("#PAYMENT_NO_GAME_ERROR"),
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
            else
            {
                // Every state not matched above, including LackOfCardBalance and Failure, ends up
                // here with the looked-up message and an OK button.
                CoreLogger.LogInfo(this, "Topup failed or user didnt have enough balance");

                DisplayErrorInfo(
                    message,
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }

            // Runs after every branch, including the null-input branch.
            Global.busyScreenManager.HideBusyScreen(BusyScreenManager.AnimationMode.FADE_CONTENT);
        }

        /// <summary>
        /// Shows the payment busy screen and forwards the stored command together with the chosen
        /// type to the helper. If no options response has succeeded yet, the stored command may
        /// still be null.
        /// </summary>
        public void Pay(PaymentType paymentType, GameObject[] parents)
        {
            CoreLogger.LogInfo(this, "Requesting Pay with paymentType [" + paymentType + "]");
            DisplayBusyScreen(Global.textManager.GetText("#PAYMENT_PROCESSING"));
            // The command comes from the field, not from a parameter, which is why a successful
            // options flow must come first.
            Global.paymentCOMHelper.Pay(paymentCommand, paymentType);
        }

        /// <summary>
        /// Checks the card details before any request is made. Empty input disables the buttons
        /// under the given parents and shows a data-entry error. Valid input shows the top-up busy
        /// screen and forwards the stored command, type, card number and PIN to the helper.
        /// </summary>
        public void Topup(TopupType topupType, string cardNumber, string cardPin, GameObject[] parents)
        {
            CoreLogger.LogDebug(this, "Requesting Pay with topupType [" + topupType + "] cardNumber [" + cardNumber + "]");
            // A null or empty card number or PIN is treated the same way. Both must be non-empty
            // for the request to be sent.
            if (string.IsNullOrEmpty(cardNumber) || string.IsNullOrEmpty(cardPin))
            {
                CoreLogger.LogError(this, "CardNumber or CardPin is empty. Aborting topup process");
                // The buttons are disabled before the error alert appears, so they stay disabled
                // while it is on screen.
                EnableButtons(parents, false);
                // Only this branch updates the stored parents. The valid-input branch leaves the
                // field unchanged.
                this.parents = parents;
                DisplayErrorInfo(Global.textManager.GetText("#TOPUP_DATA_ENTRY_ERROR"),
                    Global.textManager.GetText("#PAYMENT_POPUP_OK"),
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    AlertScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                    Global.busyScreenManager.GetHideScript(BusyScreenManager.AnimationMode.FADE_CONTENT));
            }
            else
            {
                // The busy screen goes up before the helper call and is hidden later at the end of
                // PerformTopupFlow.
                DisplayBusyScreen(Global.textManager.GetText("#TOPUP_PROCESSING"));
                Global.paymentCOMHelper.Topup(paymentCommand, topupType, cardNumber, cardPin);
            }
        }

        /// <summary>
        /// Shows a one-button info alert with the given text and label. The finish script goes to
        /// the alert screen, and in this class it is always the busy screen's FADE_CONTENT hide
        /// script.
        /// </summary>
        private void DisplayErrorInfo(string errorText, string buttonText, AlertScreenManager.AnimationMode showAnimationMode, AlertScreenManager.AnimationMode hideAnimationMode, Script finishScript)
        {
            Global.alertScreenManager.ShowInfoAlertScreen(errorText, buttonText, finishScript);
        }

        /// <summary>
        /// Always uses the FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT animation and passes a null
        /// final argument.
        /// </summary>
        private void DisplayBusyScreen(string message)
        {
            Global.busyScreenManager.ShowBusyScreen(message, BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT, null);
        }

        /// <summary>
        /// Turns the buttons under each parent on or off through Button.EnableSet.
        /// </summary>
        private void EnableButtons(GameObject[] parents, bool enabled)
        {
            // A null or empty array does nothing. Null entries inside a non-empty array are still
            // passed to EnableSet.
            if (parents != null && parents.Length > 0)
            {
                foreach (GameObject parent in parents)
                {
                    Button.EnableSet(parent, enabled);
                }
            }
        }
    }
}

/*
 * Maps each local script command held by a Script component to an action on game-wide managers and
 * backend services, so scene scripts can drive menu, basket, date-of-birth, quiz and analytics
 * work by number. RunCommand runs once per trigger. It returns false for failed date-of-birth
 * checks, the practice-game wait and the basket build, and true otherwise. The wait and the basket
 * build also enable a Script component and are then carried on by LocalUpdate. LocalUpdate polls
 * until a game command arrives, a timeout passes or the basket panels exist, then runs the
 * script's children and disables the component. Both methods read the script's varBool, varFloat,
 * varString and varObj slots as per-command arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

using TaldeVex.Core.Tools;
using TaldeVex.Backend.Com;

using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;

using GenderChoice = TaldeVex.Domain.Model.Player.GenderChoice;

public static class LocalScript
{
	/// <summary>
	/// Values are explicit and not contiguous, so each number, not its position, picks a command.
	/// Renumbering an entry changes which command any stored value of the old number selects, and a
	/// new entry needs a number not yet in use.
	/// </summary>
	public enum eLocalScriptCmd
	{
		ELSC_NULL = 0,
		
		ELSC_BE_INIT_ACTIVATION_DEP = 31,
		ELSC_BE_UPDATE_MAIN_MENU = 32,
		ELSC_START_MAIN_MENU = 47,
		ELSC_BE_ACTIVATE = 73,
		ELSC_INIT_NEXT_GAME = 78,

		ELSC_SET_FACE = 100,
		ELSC_INIT_ONDEMAND_GAME = 110,
		ELSC_INIT_CHALLENGE_GAME_MAIN_MENU = 120,
		ELSC_NEW_GAME_MENU = 122,

		ELSC_INITIALISE_LIVE_GAME = 130,
		ELSC_IF_VALIDATE_DOB_CHILD = 131,
		ELSC_ACTIVATE = 132,
		ELSC_SUBMIT_GENDER = 134,
		ELSC_START_PRACTICE_LIVE_GAME_WAIT = 140,
		ELSC_UPDATE_TOWER_BUTTONS = 150,

		ELSC_UPDATE_BASKET = 161,
		ELSC_RESHOW_BASKET_READ_STATUS = 162,
		ELSC_DELETE_BASKET_ITEM = 163,
		ELSC_SET_CURRENT_BASKET_ITEM_READ = 164,
		ELSC_UPDATE_BASKET_ENTRY = 165,

		ELSC_UPDATE_MAINMENU_CAROUSEL = 166,
		ELSC_UPDATE_MAINMENU_BUTTONS = 167,

		ELSC_INITIALISE_DOBENTRY = 170,

		ELSC_INITIALISE_COUPON_VERIFY = 172,

		ELSC_INITIALISE_FORM = 175,

        ELSC_START_PRACTICE_GAME = 178,

		ELSC_ANIMCAM_SHOW_FULLSCREEN = 180,
		ELSC_ANIMCAM_FINISH_INTRO = 181,

		ELSC_ARCAM_ENABLE = 183,

        ELSC_QUIZ_SHOW_TIMER = 185,

		ELSC_PROCESS_TRIGGER_BUTTON = 187,

        ELSC_STATESTARTPREPAGE = 200,
        ELSC_STATESTARTPREQUESTION = 201,
        ELSC_STATESTARTQUESTIONPRIZE = 202,
        ELSC_STATESTARTQUESTIONGETREADY = 203,
        ELSC_STATESTARTQUESTIONPICTURE = 204,
        ELSC_STATESTARTQUESTION = 205,
        ELSC_STATESTARTQUESTIONANSWERS = 206,
        ELSC_STATESTARTELIMINATORANSWER = 207,
        ELSC_STATESTARTQUESTIONPOSTINGANSWER = 208,
        ELSC_STATESTARTQUESTIONCALCANSWER = 209,
        ELSC_STATESTARTQUESTIONCHECKINGANSWER = 210,
        ELSC_STATESTARTQUESTIONWAITFORCHECKSUCCESS = 211,
        ELSC_STATESTARTQUESTIONWAITFORREVEALSTART = 212,
        ELSC_STATESTARTELIMINATORRESULT = 213,
        ELSC_STATESTARTQUESTIONRESULT = 214,
        ELSC_STATESTARTQUESTIONRESULTCONFIRM = 215,

		ELSC_RESULT_COMMAND = 220,

        ELSC_STATE_ANSWERBUTTONPRESSED = 230,

        ELSC_STATEEXITQUESTIONSTATESTART = 250,
        ELSC_STATEEXITQUESTIONSTATEACTIVE = 251,
        ELSC_STATEEXITQUESTIONSTATETRANSITIONOUT = 252,

        ELSC_STATEUPDATEQUESTIONANSWERS = 300,
        ELSC_STATEUPDATEELIMINATORANSWER = 301,

		ELSC_ANALYTICS_OPEN_PAGE = 400,
		ELSC_ANALYTICS_BUTTON_PRESSED = 401,
		ELSC_ANALYTICS_BOOL_SETTING = 402,
		ELSC_ANALYTICS_OPEN_BASKET_ITEM = 403,
		ELSC_ANALYTICS_BASKET_ITEM_ACTION = 404,
		ELSC_ANALYTICS_POPUP = 405,

		ELSC_AUX_TRAY_BUTTON_TRIGGER = 500,
		
		// RELATED TO INTRASONIC
		
		ELSC_TEST_INTRASONIC_TRIGGER = 1000,
	};

	/// <summary>
	/// Dispatches on scr.lcmd. Each argument slot a case reads, such as varBool[0] or varString[1],
	/// must be filled on the script, or the array index fails. Cases that break fall through to the
	/// final return true. Only the cases with an explicit return false skip it.
	/// </summary>
	public static bool RunCommand(Script scr)
	{
				
		// The ".000" custom format prints the seconds since level load with three decimals and no
		// leading zero, so 12.3456 becomes "12.346" and 0.5 becomes ".500".
		CoreLogger.LogDebug("   LOCAL SCRIPT: " + scr.lcmd + "   {" + Time.timeSinceLevelLoad.ToString(".000")+"}  ["+Global.GetGameObjectPath(scr.gameObject)+"]",CoreLogger.LogTag.Untagged);
        switch (scr.lcmd)
        {
			// This and the other empty cases below accept their command and do nothing, which
			// keeps them out of the default branch and its error log while still returning true.
			case eLocalScriptCmd.ELSC_NULL:														
				break;
				
            // Setup the main menu;                
			case eLocalScriptCmd.ELSC_BE_UPDATE_MAIN_MENU:
            	LocalGlobal.UpdateMainMenuGameStatus();
			break;	
			
			case eLocalScriptCmd.ELSC_START_MAIN_MENU:
				// Passes 0, where the update-menu case above uses the parameterless overload.
				LocalGlobal.UpdateMainMenuGameStatus(0);
			break;
		
			case eLocalScriptCmd.ELSC_SET_FACE:
                break;

			case eLocalScriptCmd.ELSC_BE_ACTIVATE:
				COMRepository.GetActivationCOMInstance().Activate();
				break;

			case eLocalScriptCmd.ELSC_INIT_NEXT_GAME:
				COMRepository.GetGameInstanceCOMInstance().InitNextGame();
				break;

            case eLocalScriptCmd.ELSC_INIT_ONDEMAND_GAME:
                // varBool[0] is handed straight to the game manager as the only argument.
                Global.gameManager.InitialiseOnDemandGame(scr.varBool[0]);
                break;

			case eLocalScriptCmd.ELSC_INIT_CHALLENGE_GAME_MAIN_MENU:
				break;		

			case eLocalScriptCmd.ELSC_NEW_GAME_MENU:
				break;

			case eLocalScriptCmd.ELSC_ACTIVATE:
				CoreLogger.LogError("Don't use this: eLocalScriptCmd.ELSC_ACTIVATE",CoreLogger.LogTag.Untagged);
				DateTime? d = LocalGlobal.dobEntryManager.GetDate();
				break;

			// Handles three outcomes. A missing date runs the error script in object slot 0, and a
			// missing activation command returns silently. A date the player service accepts is
			// saved and the case returns true, while one it rejects runs the script in object slot
			// 1. Every path except the accepted one returns false.
			case eLocalScriptCmd.ELSC_IF_VALIDATE_DOB_CHILD:
				{
					DateTime? date = LocalGlobal.dobEntryManager.GetDate();

					CoreLogger.LogWarning("DOB ENTRY DATE: "+date,CoreLogger.LogTag.Untagged);

					// Make sure player supplied a date
					if(!date.HasValue)
					{
						// Selected a date before user has entered date
						scr.GetComp<Script>(0).Run();		// error self decides what to do
						return false;
					}

					// This happens on scene to scene transition
					if(Global.activationCommand == null)
					{
						return false;
					}

					CoreLogger.LogDebug("Sending Activation date: " + date,CoreLogger.LogTag.Untagged);

					if(COMRepository.GetPlayerComInstance().ValidateDateOfBirth(date.Value))
					{
						// Only the date and the true flag are set here; the null middle argument
						// leaves the gender unchanged, the reverse of the gender case below.
						var a = new PlayerCom.UpdatePersonalDataArgs(date,null,true);

						if(!COMRepository.GetPlayerComInstance().UpdatePersonalData(a))
						{
							// Err, this should not have happened??
							CoreLogger.LogError("Should not fail! : COMRepository.GetPlayerComInstance().UpdatePersonalData - ELSC_IF_VALIDATE_DOB_CHILD",CoreLogger.LogTag.Untagged);
						}
					}
					else
					{
						// Invalid DOB for child
						scr.GetComp<Script>(1).Run();
						return false;
					}
				}
				break;
			
			case eLocalScriptCmd.ELSC_SUBMIT_GENDER:
				
				// The comparisons are exact float matches: 0 gives MALE, 1 gives FEMALE, and
				// anything else (for example 2 or 0.5) gives SKIPPED.
				GenderChoice gender = scr.varFloat[0]==0 ? GenderChoice.MALE : scr.varFloat[0]==1 ? GenderChoice.FEMALE : GenderChoice.SKIPPED;

				// Only the gender is supplied; the date and flag slots are null.
				var args = new PlayerCom.UpdatePersonalDataArgs(null,gender,null);

				if(!COMRepository.GetPlayerComInstance().UpdatePersonalData(args))
				{
					// Err, this should not have happened??
					CoreLogger.LogError("Should not fail! : COMRepository.GetPlayerComInstance().UpdatePersonalData - ELSC_SUBMIT_GENDER",CoreLogger.LogTag.Untagged);
				}
				break;

            case eLocalScriptCmd.ELSC_START_PRACTICE_LIVE_GAME_WAIT:
            
				// The flag is raised before the live game is initialised, so any command clearing
				// it is seen by LocalUpdate's polling. startTime is stamped afterwards as the base
				// for the timeout check there.
				Global.waitingForGameCommand = true;
				Global.gameManager.InitialiseLiveGame(scr.varBool[0]);
				scr.gameObject.GetComponent<Script>().enabled = true;

				scr.startTime = DateTime.Now;

				return false;				// We don't want to start children or become active immediately here				
			
            case eLocalScriptCmd.ELSC_INITIALISE_LIVE_GAME:
                Global.gameManager.InitialiseLiveGame(scr.varBool[0]);                
                break;

			case eLocalScriptCmd.ELSC_UPDATE_TOWER_BUTTONS:
				break;

			// Counts the basket items and their expired entries for the analytics page event, then
			// returns false with the script enabled. The panels are filled later in LocalUpdate,
			// once the basket manager reports them initialised. For example, three items with one
			// expired gives SendOpenBasketPage("/MainMenu/GoodiesStatus", 3, 1). A null list gives
			// 0 and 0. A null basket command skips all of this but still enables the script.
			case eLocalScriptCmd.ELSC_UPDATE_BASKET:
            
				if(Global.basketCommand != null)
				{
					List<BasketItemCacheId> items = Global.basketCommand.GetBasketItemsList();
					int nrOfItems = items != null ? Global.basketCommand.GetBasketItemsList().Count : 0;

					// The local show is on only when at least one item exists, so a basket with
					// zero items turns it off.
					Global.basketManager.emptyBasketFrame.GetComponent<ShowSystem>().useLocalShow = (nrOfItems == 0) ? false : true;

					// One panel page entry is generated per item, starting at 0; LocalUpdate
					// relies on this count matching the list length.
					Global.basketManager.basketPanel.GeneratePanelPage(nrOfItems,0);

					int nrOfExpiredItems = 0;
					if(items != null)
					{
						foreach(var item in items)
						{
							if(Global.basketCommand.GetStatus(item) == BasketItemStatus.EXPIRED)
							{
								nrOfExpiredItems+=1;
							}
						}
						
						COMRepository.GetAnalyticsCOMInstance().SendOpenBasketPage("/MainMenu/GoodiesStatus", items.Count, nrOfExpiredItems);
					}
					else
					{
						COMRepository.GetAnalyticsCOMInstance().SendOpenBasketPage("/MainMenu/GoodiesStatus", 0, 0);
					}

				}
				
				
				scr.enabled = true;
				return false;
				
			// Panels are matched to items purely by position: panel field x takes the read state
			// of the x-th item. The assert checks that both counts agree, since a shorter field
			// array would fail on indexing. Unlike the update case, this one dereferences the
			// basket command without a null check.
			case eLocalScriptCmd.ELSC_RESHOW_BASKET_READ_STATUS:

				// Reinitialise the already initialised panels (READ Status)
				 
				var itemsCache = Global.basketCommand.GetBasketItemsList();
				
				if(itemsCache != null)
				{
					int x = 0;

					Global.Assert((itemsCache.Count == Global.basketManager.basketPanel.fm.fields.Length),"The initialised basket entries does not match the basket commands count");

					if(itemsCache != null && itemsCache.Count > 0)
					{
						foreach(var item in itemsCache)
						{
							Global.basketManager.basketPanel.fm.fields[x].GetComponent<BasketPanel>().SetPanelReadStatus(Global.basketCommand.IsRead(item));
							x++;
						}
					}
				}
            
            break;
			
			case eLocalScriptCmd.ELSC_DELETE_BASKET_ITEM:
				// Send an analytics event
				COMRepository.GetAnalyticsCOMInstance().SendBasketItemDeleteEvent("/MainMenu/Goodies/Delete", Global.basketManager.activeBasketId );			
				// The analytics event is sent first, with the same active basket id that is then
				// deleted.
				Global.basketCommand.DeleteBasketItem(Global.basketManager.activeBasketId);
            	break;
			
			case eLocalScriptCmd.ELSC_SET_CURRENT_BASKET_ITEM_READ:
				Global.basketEntryManager.SetCurrentBasketEntryRead();
				break;
			
			case eLocalScriptCmd.ELSC_UPDATE_BASKET_ENTRY:
				Global.basketEntryManager.InitialisePage(Global.basketEntryManager.localIc);
			break;
			
			case eLocalScriptCmd.ELSC_UPDATE_MAINMENU_CAROUSEL:
				LocalGlobal.mainMenuManager.SetCarousel();
			break;
        
			case eLocalScriptCmd.ELSC_UPDATE_MAINMENU_BUTTONS:
				LocalGlobal.mainMenuManager.UpdateButtons();
			break;
			
			case eLocalScriptCmd.ELSC_INITIALISE_DOBENTRY:
				GetComp<DOBEntryManager>(scr,0).InitialiseDOBEntry();
			break;
			
			case eLocalScriptCmd.ELSC_INITIALISE_COUPON_VERIFY:
				// Only a coupon entry passes its title. Any other content type, or no current
				// entry, passes the literal "NONE".
				if(Global.basketEntryManager.localIc != null && Global.basketEntryManager.localIc.ContentType == ContentType.COUPON)
				{
					// We know that the COUPON detail is something went wrong with the coupon
					// We need to know what went wrong
					LocalGlobal.couponVerifyManager.InitialisePage(Global.basketEntryManager.localIc.Title);
				}
				else
				{
					LocalGlobal.couponVerifyManager.InitialisePage("NONE");
				}
				break;
			

			case eLocalScriptCmd.ELSC_INITIALISE_FORM:
				// The stored float is cast to int, truncating toward zero, before becoming the
				// form type, so 2.0 gives type 2 and 1.9 gives type 1.
				LocalGlobal.basicFormManager.InitialisePage((BasicFormManager.eFormType)(int)LocalGlobal.data.GetGlobalFloat(GlobalData.eGFloats.EGFLOAT_BASIC_FORM_TYPE).Value);
				break;

            case eLocalScriptCmd.ELSC_START_PRACTICE_GAME:
                Global.gameManager.InitialiseLiveSyncGame(scr.varBool[0]);                
                break;

			case eLocalScriptCmd.ELSC_ANIMCAM_SHOW_FULLSCREEN:
				// The second flag is optional; with only one bool supplied it defaults to false.
				if(scr.varBool.Length > 1)
					LocalGlobal.animCamManager.SetViewFullscreen(scr.varBool[0], scr.varBool[1]);
				else
					LocalGlobal.animCamManager.SetViewFullscreen(scr.varBool[0], false);

            	break;

			case eLocalScriptCmd.ELSC_ANIMCAM_FINISH_INTRO:
				LocalGlobal.animCamManager.FinishedIntroAnim();
            break;

			case eLocalScriptCmd.ELSC_ARCAM_ENABLE:
				LocalGlobal.aRManager.EnableARCamera(scr.varBool[0]);
            break;

            case eLocalScriptCmd.ELSC_QUIZ_SHOW_TIMER:
                break;

			case eLocalScriptCmd.ELSC_PROCESS_TRIGGER_BUTTON:
				Global.triggerManager.ProcessTriggerButton(scr.varBool[0]);
				break;

            case eLocalScriptCmd.ELSC_STATESTARTPREPAGE:
                LocalGlobal.quizOverlayManager.ShowButtons(false);
                break;

            case eLocalScriptCmd.ELSC_STATESTARTPREQUESTION:
                LocalGlobal.quizOverlayManager.ShowButtons(false);
                LocalGlobal.quizOverlayManager.SetInfoText("");
                break;

            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONPRIZE:
                break;

            // The timer is started with the question's answer duration but shown in build-up mode
            // during the get-ready phase. The answers state below restarts it with the same
            // duration in normal time mode.
            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONGETREADY:
                LocalGlobal.quizOverlayManager.SetInfoText("#QUIZ_GET_READY");
                LocalGlobal.quizOverlayManager.StartTimer(Global.currQuestionCommand.AnswerDuration);
				LocalGlobal.quizOverlayManager.SetTimer(TimerManager.eTimerMode.ETM_SHOW_TIME_BUILDUP);
                break;
            
            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONPICTURE:
                break;

            case eLocalScriptCmd.ELSC_STATESTARTQUESTION:
				{
					LocalGlobal.quizOverlayManager.SetInfoText(Global.currQuestionCommand.QuestionText);
				}
                break;

            // The casts require the current question to be a multichoice command, which an
            // explicit cast enforces by throwing otherwise. Buttons are shown and enabled
            // together, the device vibrates, and the answer timer starts.
            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONANSWERS:
				CoreLogger.LogWarning("=================>>  QUESTION: "+Global.currQuestionCommand.QuestionText,CoreLogger.LogTag.Untagged);
				CoreLogger.LogWarning("=================>>  ANSWER A: "+((MultichoiceQuestionCommand)Global.currQuestionCommand).Answer1Text +" = "+((MultichoiceQuestionCommand)Global.currQuestionCommand).CorrectAnswer.Answer1Correct,CoreLogger.LogTag.Untagged);
				CoreLogger.LogWarning("=================>>  ANSWER B: "+((MultichoiceQuestionCommand)Global.currQuestionCommand).Answer2Text +" = "+((MultichoiceQuestionCommand)Global.currQuestionCommand).CorrectAnswer.Answer2Correct,CoreLogger.LogTag.Untagged);
				CoreLogger.LogWarning("=================>>  ANSWER C: "+((MultichoiceQuestionCommand)Global.currQuestionCommand).Answer3Text +" = "+((MultichoiceQuestionCommand)Global.currQuestionCommand).CorrectAnswer.Answer3Correct,CoreLogger.LogTag.Untagged);

				LocalGlobal.quizOverlayManager.ShowButtons(true);
				LocalGlobal.quizOverlayManager.EnableButtons(true);

				LocalGlobal.data.Vibrate();

                LocalGlobal.quizOverlayManager.StartTimer(Global.currQuestionCommand.AnswerDuration);
                LocalGlobal.quizOverlayManager.SetTimer(TimerManager.eTimerMode.ETM_SHOW_TIME);
                break;
            
			case eLocalScriptCmd.ELSC_STATESTARTELIMINATORANSWER:
				CoreLogger.LogError("Unhandled question type in ELIMINATOR_ANSWER state: " + Global.currQuestionCommand,CoreLogger.LogTag.Untagged);
				LocalGlobal.data.Vibrate();
                break;

            // Buttons are disabled before posting so no further answer can be pressed while the
            // server checks. The analytics event and the post both go out only for multichoice
            // questions; other question types get just the busy display.
            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONPOSTINGANSWER:
				LocalGlobal.quizOverlayManager.SetInfoText("#QUIZ_CHECKING_ANSWER");
				LocalGlobal.quizOverlayManager.SetTimer(TimerManager.eTimerMode.ETM_SHOW_BUSY);
				LocalGlobal.quizOverlayManager.EnableButtons(false);

				// Send the user's answer to the server
				if (Global.currQuestionCommand is MultichoiceQuestionCommand)
				{
					String buttonLabel = "";
					String answerLetters = "ABC";
					// Answer index 0, 1 or 2 maps to "A", "B" or "C". A negative index leaves the
					// label empty, and PostAnswer then receives three false flags. Indices above 2
					// are outside "ABC".
					if (Global.questionManager.GetAnswer() >= 0)
					buttonLabel = ""+answerLetters[Global.questionManager.GetAnswer()];
					COMRepository.GetAnalyticsCOMInstance().SendAnswerEvent(buttonLabel, Global.backendCOM.gameCommand.GameInstanceId, Global.currQuestionCommand.QuestionSequenceNumber, Global.questionManager.GetAnswer());
					((MultichoiceQuestionCommand)Global.currQuestionCommand).PostAnswer(Global.questionManager.GetAnswer() == 0, Global.questionManager.GetAnswer() == 1, Global.questionManager.GetAnswer() == 2);
				}
                break;

			case eLocalScriptCmd.ELSC_STATESTARTQUESTIONCALCANSWER:
				break;

			case eLocalScriptCmd.ELSC_STATESTARTQUESTIONCHECKINGANSWER:
				break;
			
            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONWAITFORCHECKSUCCESS:
                break;

            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONWAITFORREVEALSTART:
                break;
			
			case eLocalScriptCmd.ELSC_STATESTARTELIMINATORRESULT:
                break;

            // A null CheckSuccess means no result arrived, which is logged. In that case no button
            // state or analytics event is set, and only the timer is switched off.
            case eLocalScriptCmd.ELSC_STATESTARTQUESTIONRESULT:
				bool correct = false;

				LocalGlobal.quizOverlayManager.SetTimer(TimerManager.eTimerMode.ETM_EMPTY_OFF);

				if (Global.gameManager.GetCurrentQuestion().CheckSuccess != null)
				{
					correct = Global.gameManager.GetCurrentQuestion().CheckSuccess.Value;					
					LocalGlobal.quizOverlayManager.SetInfoText(correct ? "#QUIZ_CORRECT" : "#QUIZ_WRONG");

					if(correct)
					{						
						// On a correct answer only the correct button is marked. On a wrong one
						// the chosen button is marked wrong and the correct one is revealed, so a
						// player who chose 0 when 2 was right sees both.
						LocalGlobal.quizOverlayManager.SetButtonState(Global.gameManager.GetCurrentQuestion().CorrectAnswer.CorrectAnswerIndex,(int)AnswerButtonLogic.eStates.EST_CORRECT);
					}
					else
					{						
						LocalGlobal.quizOverlayManager.SetButtonState(Global.questionManager.GetAnswer(),(int)AnswerButtonLogic.eStates.EST_WRONG);
						LocalGlobal.quizOverlayManager.SetButtonState(Global.gameManager.GetCurrentQuestion().CorrectAnswer.CorrectAnswerIndex,(int)AnswerButtonLogic.eStates.EST_WRONG_SHOW_CORRECT);
					}
					COMRepository.GetAnalyticsCOMInstance().SendCheckSuccessEvent(Global.backendCOM.gameCommand.GameInstanceId, Global.currQuestionCommand.QuestionSequenceNumber, Global.questionManager.GetAnswer(), correct);
				}
				else
				{
					CoreLogger.LogError("No result when we are at the result state",CoreLogger.LogTag.Untagged);
				}
				break;
			
           case eLocalScriptCmd.ELSC_STATESTARTQUESTIONRESULTCONFIRM:
               LocalGlobal.quizOverlayManager.SetInfoText("");
               LocalGlobal.quizOverlayManager.ShowButtons(false);
               // Advancing the index here moves the game to the next question. It must run exactly
               // once per question, or GetCurrentQuestion will skip or repeat entries.
               Global.gameManager.currentQuestion++;

               break;
			
			// Doesn't need to wait for answer to reach server
            case eLocalScriptCmd.ELSC_STATE_ANSWERBUTTONPRESSED:
                // The float argument is truncated to an int answer index, so 1.0 gives answer 1.
                Global.questionManager.AnswerButtonPressed((int)scr.varFloat[0]);
			break;				
			
            case eLocalScriptCmd.ELSC_STATEEXITQUESTIONSTATESTART:
                break;
            case eLocalScriptCmd.ELSC_STATEEXITQUESTIONSTATEACTIVE:
                break;
            case eLocalScriptCmd.ELSC_STATEEXITQUESTIONSTATETRANSITIONOUT:
                break;

            case eLocalScriptCmd.ELSC_STATEUPDATEQUESTIONANSWERS:
                break;

            case eLocalScriptCmd.ELSC_STATEUPDATEELIMINATORANSWER:
				break;
				
			// Analytics
			case eLocalScriptCmd.ELSC_ANALYTICS_OPEN_PAGE:
                COMRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage(scr.varString[0]);
                break;
			
			case eLocalScriptCmd.ELSC_ANALYTICS_BUTTON_PRESSED:
                COMRepository.GetAnalyticsCOMInstance().SendDefaultPageOpenEvent(scr.varString[0]);
                break;

            case eLocalScriptCmd.ELSC_ANALYTICS_BOOL_SETTING:
                // buttonState 0 is reported as false and any other state as true. The error branch
                // names varObj[0], the same slot GetComp read from.
                if (scr.GetComp<StateButton>(0) != null)
                {
                    COMRepository.GetAnalyticsCOMInstance().SendSettingsEvent(scr.varString[0], scr.GetComp<StateButton>(0).buttonState == 0 ? false : true);
                }
                else
                {
                    CoreLogger.LogError("Tried a " + eLocalScriptCmd.ELSC_ANALYTICS_BOOL_SETTING + " on an object with no stateButton: " + scr.varObj[0].name, CoreLogger.LogTag.Untagged);
                }
                break;
		
			case eLocalScriptCmd.ELSC_ANALYTICS_OPEN_BASKET_ITEM:
				COMRepository.GetAnalyticsCOMInstance().SendOpenBasketItemPage(scr.varString[0], Global.basketManager.activeBasketId);
			break;
			
			case eLocalScriptCmd.ELSC_ANALYTICS_BASKET_ITEM_ACTION:
				COMRepository.GetAnalyticsCOMInstance().SendDefaultSubBaskeItemPageOpenEvent(scr.varString[0], Global.basketManager.activeBasketId);
			break;

            case eLocalScriptCmd.ELSC_ANALYTICS_POPUP:
                // varString[1] is a text key resolved to displayed text before sending;
                // varString[0] is sent as given.
                COMRepository.GetAnalyticsCOMInstance().SendPopUpEvent(scr.varString[0], Global.textManager.GetText(scr.varString[1]), scr.varBool[0]);
                break;
				
			case eLocalScriptCmd.ELSC_AUX_TRAY_BUTTON_TRIGGER:
				// Go to the aux tray button URL stored in the Core Controller
				Global.Assert(COMRepository.GetAnalyticsCOMInstance() != null,"Link: TaldeVex.Backend.Com.COMRepository.GetAnalyticsCOMInstance() is null");
				// The same URL from the core controller is logged to analytics and then opened in
				// a web view.
				COMRepository.GetAnalyticsCOMInstance().SendOpenLinkEvent("/AuxTrayButton/OpenLink", ControllerRepository.GetCoreControllerInstance().auxTrayButtonURL);

				COMRepository.GetUtilityCOMInstance().ShowWebView(ControllerRepository.GetCoreControllerInstance().auxTrayButtonURL, true);
				break;
				
			case eLocalScriptCmd.ELSC_RESULT_COMMAND:
				Global.gameManager.ReportCommandRecieved();
				break;
			
			
			// RELATED TO INTRASONIC
			
			case eLocalScriptCmd.ELSC_TEST_INTRASONIC_TRIGGER:
				// varString[0] must name a TriggerType member exactly, as Enum.Parse throws
				// otherwise. The optional float is multiplied by 1000 and truncated, so 1.5 gives
				// 1500; with no float, 0 is passed.
				ControllerRepository.GetSoundCueControllerInstance().TestTrigger((TriggerType) System.Enum.Parse(typeof(TriggerType), scr.varString[0]), scr.varString[1], (scr.varFloat.Length > 0 ) ? (int) (scr.varFloat[0] * 1000) : 0);
			break;
			
			
			
			
			
			// UNHANDLED
            default:
				// Unknown commands are logged but still fall through to return true.
				CoreLogger.LogError("Unwritten local script command: " + scr.lcmd + " [" + scr.name + "]", CoreLogger.LogTag.Untagged);
                break;
        }

        return true;
    }
    
    /// <summary>
    /// Carries on the two commands that RunCommand left enabled. Each path that finishes disables
    /// the Script component on the game object, so it stops being polled. Any other command lands
    /// in the default branch, which disables the component at once.
    /// </summary>
    public static void LocalUpdate(Script scr)
    {
        switch (scr.lcmd)
        {
			case eLocalScriptCmd.ELSC_START_PRACTICE_LIVE_GAME_WAIT:
				// When the flag is still set, the wait is timed against the start stamp taken in
				// RunCommand. The check is strict, so with a timeout of 10 the error path fires on
				// the first call after 10 seconds have passed. When the flag has been cleared, the
				// children run and the wait ends.
				if (Global.waitingForGameCommand == true)
				{
					// Handle the timeout
					if (DateTime.Now.Subtract(scr.startTime).TotalSeconds > LocalGlobal.WAIT_FOR_GAME_TIMEOUT)
					{
						CoreLogger.LogDebug("Timed out waiting for a practice game command [" + scr.name + "]",CoreLogger.LogTag.Untagged);
						GetComp<Script>(scr,0).Run();		// error script, no game
						scr.gameObject.GetComponent<Script>().enabled = false;
						return;
					}
				}
				else
				{					
					CoreLogger.LogDebug("Found game command, continuing [" + scr.name + "]",CoreLogger.LogTag.Untagged);					
					scr.RunChildren();					
					scr.gameObject.GetComponent<Script>().enabled = false;					
				}
				break;
			
			case eLocalScriptCmd.ELSC_STATESTARTQUESTIONANSWERS:
				break;
			
			case eLocalScriptCmd.ELSC_UPDATE_BASKET:

				// The debug text is added on every call, including the calls made while the panels
				// are still initialising.
				Global.AddDebugText("Initialising BASKET");

				// Wait until we are fully initialised
				if(Global.basketManager.PanelsInitialised())
				{
					if(Global.basketCommand != null)
					{
						int x = 0;

						var itemsCache = Global.basketCommand.GetBasketItemsList();

						if(itemsCache != null)
						{
							// As in the reshow case, panel field x is filled from the x-th item,
							// so the counts must match.
							Global.Assert((itemsCache.Count == Global.basketManager.basketPanel.fm.fields.Length),"The initialised basket entries does not match the basket commands count");

							if(itemsCache != null && itemsCache.Count > 0)
							{
								foreach(var item in itemsCache)
								{
									// Items with null content leave their panel unset, so panel x
									// stays the item at index x that BasketButtonPressed opens.
									var content = (Content)Global.basketCommand.GetContent(item);

									if(content != null)
									{
										DateTime serverTime;

										// Get the expiry time
										Global.basketCommand.TryGetServerTime(null,out serverTime);
									
										string expiryTimeText = Global.GenerateTimeText(Global.basketCommand.GetEntryTimeStamp(item), Global.basketCommand.GetExpiryDate(item), serverTime);
										long blockingDuration = Global.basketCommand.GetBlockingDuration(item);

										string blockingTimeText = null;
										// Blocking text exists only for a positive duration; zero
										// or negative leaves it null.
										if (blockingDuration > 0)
	                                		blockingTimeText = Global.GenerateTimeText(blockingDuration);
								
									
										Texture texture = null;
										// A missing logo passes a null texture to the panel.
										if(content.Logo != null)
										{
											texture = content.Logo.AsTexture2D();
										}

										Global.basketManager.basketPanel.fm.fields[x].GetComponent<BasketPanel>().SetPanel(texture,content.Title, content.Description,expiryTimeText,blockingTimeText,Global.basketCommand.IsRead(item),x);
									}
									x++;
								}
							}
						}
					}
				
					CoreLogger.LogDebug("Initialised basket panels [" + scr.name + "]",CoreLogger.LogTag.Untagged);
					// Children run and the component is disabled once the panels exist, even when
					// the basket command or its list is null.
					scr.RunChildren();					
					scr.gameObject.GetComponent<Script>().enabled = false;					
                
				}
				break;
		


            default:
				CoreLogger.LogWarning("No handling for script LocalUpdate [" + scr.name + "]", CoreLogger.LogTag.Untagged);
				scr.gameObject.GetComponent<Script>().enabled = false;
                break;
        }
    }

  
 
	// Helper functions
		
	static private T GetComp<T>(Script scr, int idx) where T : Component
	{
		// Returns null when the index is past the end of varObj or the slot is empty, rather than
		// throwing.
		if(idx < scr.varObj.Length && scr.varObj[idx] != null)
		{
			return scr.varObj[idx].GetComponent<T>();
			
		}
		return null;
		
	}
};

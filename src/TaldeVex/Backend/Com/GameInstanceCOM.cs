/*
 * Requests the next game and applies the game command that comes back. InitNextGame resets the
 * player through the core controller, shows a busy screen, then asks the controller for the next
 * game. PerformGameCommandFlow hides that screen first. A successful symmetric command fills the
 * global schedule fields and flags, tells the game manager the game is ready, updates the
 * background and runs the default script. On an exception the error script runs only for blackout
 * or outside-time-window cases.
 */
using UnityEngine;
using System;

using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;

namespace TaldeVex.Backend.Com
{
    public class GameInstanceCOM : BaseCOM
    {
        private enum eEventScripts
        {
            EES_DEFAULT = 0,
            EES_ERROR
        }

        public GameInstanceCOM()
        {
        }

        private CoreController coreController;

        public override void Initialize()
        {
            CoreLogger.LogDebug(this, "Initializing GameInstance COM");
            coreController = ControllerRepository.GetCoreControllerInstance();
        }

        public void InitNextGame()
        {
            coreController.ResetPlayer();
            Global.busyScreenManager.ShowBusyScreen("Downloading Game",
                                                    BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT,
                                                    null);
            coreController.InitNextGame();
        }

        public void PerformGameCommandFlow(GameCommand cmd)
        {
            // Hidden before the null check, so the screen shown by InitNextGame is dismissed even
            // for a null or failed command.
            Global.busyScreenManager.HideBusyScreen(
                BusyScreenManager.AnimationMode.FADE_SCREEN_SCALE_BACKGROUND_AND_CONTENT);

            if (null != cmd)
            {
                if (cmd.HasException())
                {
                    ApplicationException ex = cmd.Exception;
                    CoreLogger.LogDebug(this, "Exception in PerformGameCommandFlow: " + cmd.Exception);
                    // Only these two exception types mark a game in progress and run the error
                    // script; any other exception changes no flag and runs no script.
                    if ((ex is BlackoutException) || (ex is OutsideTimeWindowException))
                    {
                        LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_IN_PROGRESS, true);
                        RunEventScript((int)eEventScripts.EES_ERROR);
                    }
                }
                else
                {
                    CoreLogger.LogDebug(this, "GameCommand: Type= " + cmd.GameType);
                    CoreLogger.LogDebug(this, "GameCommand: Symmetric= " + cmd.Symmetric);

                    if (cmd.Symmetric)
                    {
                        LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_IN_PROGRESS, false);

                        if (cmd.PracticeGame)
                        {
                            // Start is the server start plus the join window in milliseconds; for
                            // example, a 12:00:00 start with JoinGameDuration 30000 gives
                            // 12:00:30.
                            Global.nextPracticeGameStartTime = cmd.GameStartTime
                                                               + TimeSpan.FromMilliseconds(cmd.JoinGameDuration);

                            // The end time is taken as sent, with no join offset.
                            Global.nextPracticeGameEndTime = cmd.GameEndInTime;
                            Global.numPracticeQuestions = cmd.QuestionCount;
                        }
                        else
                        {
                            Global.nextGameStartTime = cmd.GameStartTime
                                                       + TimeSpan.FromMilliseconds(cmd.JoinGameDuration);

                            Global.nextGameEndTime = cmd.GameEndInTime;

                            CoreLogger.LogDebug(this, "GAME Start Time= " + cmd.GameStartTime +
                                                      "    with Joining time offset= " +
                                                      TimeSpan.FromMilliseconds(cmd.JoinGameDuration) +
                                                      "    Final Time=" + Global.nextGameStartTime + "   Ending= " +
                                                      Global.nextGameEndTime);

                            // Only a real game sets the scheduled flag; a practice game writes its
                            // own start, end and question-count fields instead.
                            Global.numQuestions = cmd.QuestionCount;
                            LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_SCHEDULED, true);
                        }

                        // Set in both branches, recording which set of schedule fields was just
                        // written.
                        Global.practiceGame = cmd.PracticeGame;

                        CoreLogger.LogDebug(this, "Number of questions: " + cmd.QuestionCount +
                                                  "   Practice= " + cmd.PracticeGame);

                        LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_FREE_GAME, cmd.FreeGame);
                        LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_GAME_PAID_FOR, cmd.GamePaid);
                        LocalGlobal.data.SetGlobalBool(GlobalData.eGBools.EGBOOL_FREE_GAME_REGISTERED,
                                                       cmd.RegisteredForFreeGame);

                        // Runs after all globals and flags above are written.
                        Global.gameManager.OnDemandSymGameReady();

                        // Stays null unless an image-type background is present, so
                        // UpdateGameBackground gets null for a missing or non-image asset.
                        Texture2D bkTexture = null;
                        if (cmd.GameBackground != null &&
                            cmd.GameBackground.Type == TaldeVex.Domain.Model.AssetType.IMAGE)
                        {
                            bkTexture = cmd.GameBackground.AsTexture2D();
                        }

                        Global.gameManager.UpdateGameBackground(bkTexture);

                    }
                    else
                    {
                        // An asymmetric command changes no state but still falls through to the
                        // default script.
                        CoreLogger.LogError(this, "Not supported assymmetric mode");
                    }

                    RunEventScript((int)eEventScripts.EES_DEFAULT);
                }
            }
        }
    }
}

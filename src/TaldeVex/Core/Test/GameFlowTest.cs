/*
 * Plays a whole practice game against a fixed script. Execute creates one GameFlowTestStateObject,
 * wraps it in a GameFlowTestCommandListener handed to InitPracticeGame, then polls the object once
 * a second. The listener checks each command against the step it expects: a GameCommand, then
 * eight questions with sequence numbers 0 to 7, then a GameResultCommand reporting a win. It
 * answers each question with a scripted PostAnswer. A mismatch or a command exception records a
 * message and sets error, while a won result sets done. The state object is the only link between
 * the listener and the poll loop.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Task;
using TaldeVex.Core.Test;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System.Threading;
 
namespace TaldeVex.Core.Test
{
    public class GameFlowTest : BaseTest
    {
        public GameFlowTest()
            : base()
        { }

		/// <summary>
		/// Shared between the listener and Execute. step counts the commands processed, error and
		/// message record the first failure, and done marks a won game. message stays "OK" unless a
		/// failure overwrites it.
		/// </summary>
		private class GameFlowTestStateObject
		{
			public bool done = false;
			public int step = 0;
			public bool error = false;
			public string message="OK";
		}

		private class GameFlowTestCommandListener : ICommandListener
		{
			private readonly GameFlowTestStateObject gameFlowTestStateObject;
			public GameFlowTestCommandListener(GameFlowTestStateObject gameFlowTestStateObject)
			{
				this.gameFlowTestStateObject=gameFlowTestStateObject;
			}
			/// <summary>
			/// Only ApplicationException is turned into a test failure here; any other exception
			/// leaves Process and goes to whoever delivered the command.
			/// </summary>
			public void Process(BaseCommand command)
			{
				CoreLogger.LogInfo(this, "Command received " + command);
				try
				{
					ProcessInner(command);

				}catch(ApplicationException e)
				{
					CoreLogger.LogError(this,"Test exception: "+e);
					gameFlowTestStateObject.message="Test exception ["+e+"]";
					gameFlowTestStateObject.error=true;
				}
			}
			/// <summary>
			/// Once error is set, this returns before the switch and before step++. Later commands
			/// are then ignored, and step stays where the failure happened.
			/// </summary>
			public void ProcessInner(BaseCommand command)
			{
				if(command.HasException())
				{
					gameFlowTestStateObject.message="Command [step="+gameFlowTestStateObject.step+"] Command ["+command+"] has exception ["+command.Exception+"]";
					gameFlowTestStateObject.error=true;
				}
				if(gameFlowTestStateObject.error)
				{
					return;
				}

				// The expected command depends only on how many commands came before it. For steps
				// 1 to 8 the question sequence number must be step minus 1; for example, step 5
				// expects an EliminatorQuestionCommand with number 4.
				switch(gameFlowTestStateObject.step)
				{
					case 0:
					   if(!(command is GameCommand))
					   {
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
					   }
					break;
					case 1:
						if(command is MultichoiceQuestionCommand)
						{
						    MultichoiceQuestionCommand multichoiceQuestionCommand=(MultichoiceQuestionCommand)command;
							// A wrong sequence number records the failure but still posts the
							// answer.
							if(multichoiceQuestionCommand.QuestionSequenceNumber!=0)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							// Each multichoice step posts three flags with exactly one of them
							// true, in a pattern fixed for that step.
							multichoiceQuestionCommand.PostAnswer(false, true, false);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					case 2:
						if(command is MultichoiceQuestionCommand)
						{
						    MultichoiceQuestionCommand multichoiceQuestionCommand=(MultichoiceQuestionCommand)command;
							if(multichoiceQuestionCommand.QuestionSequenceNumber!=1)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							multichoiceQuestionCommand.PostAnswer(false, false, true);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
						break;
					case 3:
						if(command is MultichoiceQuestionCommand)
						{
						    MultichoiceQuestionCommand multichoiceQuestionCommand=(MultichoiceQuestionCommand)command;
							if(multichoiceQuestionCommand.QuestionSequenceNumber!=2)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							multichoiceQuestionCommand.PostAnswer(false, false, true);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					case 4:
						if(command is MultichoiceQuestionCommand)
						{
						    MultichoiceQuestionCommand multichoiceQuestionCommand=(MultichoiceQuestionCommand)command;
							if(multichoiceQuestionCommand.QuestionSequenceNumber!=3)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							multichoiceQuestionCommand.PostAnswer(true, false, false);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
						break;
					case 5:
						// Steps 5 and 8 are the only eliminator questions, and they answer with
						// two fixed integers instead of flags.
						if(command is EliminatorQuestionCommand)
						{
						    EliminatorQuestionCommand eliminatorQuestionCommand=(EliminatorQuestionCommand)command;
							if(eliminatorQuestionCommand.QuestionSequenceNumber!=4)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							eliminatorQuestionCommand.PostAnswer(6670, 10);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					case 6:
						if(command is MultichoiceQuestionCommand)
						{
						    MultichoiceQuestionCommand multichoiceQuestionCommand=(MultichoiceQuestionCommand)command;
							if(multichoiceQuestionCommand.QuestionSequenceNumber!=5)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							multichoiceQuestionCommand.PostAnswer(true, false, false);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					case 7:
						if(command is MultichoiceQuestionCommand)
						{
						    MultichoiceQuestionCommand multichoiceQuestionCommand=(MultichoiceQuestionCommand)command;
							if(multichoiceQuestionCommand.QuestionSequenceNumber!=6)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							multichoiceQuestionCommand.PostAnswer(false, true, false);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					case 8:
						if(command is EliminatorQuestionCommand)
						{
						    EliminatorQuestionCommand eliminatorQuestionCommand=(EliminatorQuestionCommand)command;
							if(eliminatorQuestionCommand.QuestionSequenceNumber!=7)
							{
								gameFlowTestStateObject.message="Wrong question sequence number [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
							}
							eliminatorQuestionCommand.PostAnswer(1794, 40);
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					// Step 9 is the only place done is set, and only when GameWon is true; a lost
					// game fails the test.
					case 9:
						if(command is GameResultCommand)
						{
						    GameResultCommand gameResultCommand=(GameResultCommand)command;
						    if(!gameResultCommand.GameWon)
						    {
								gameFlowTestStateObject.message="Game lost [step="+gameFlowTestStateObject.step+"] Command received = "+command;
								gameFlowTestStateObject.error=true;
						    }else
						    {
								gameFlowTestStateObject.done=true;
						   }
						}else
						{
							gameFlowTestStateObject.message="Wrong command [step="+gameFlowTestStateObject.step+"] Command received = "+command;
							gameFlowTestStateObject.error=true;
						}
					break;
					// Any command after the result, at step 10 or later, is an error. If such a
					// command arrives after done is set but before Execute's next poll, Execute
					// sees error first and the test fails.
					default:
						gameFlowTestStateObject.message="Undefined step [step="+gameFlowTestStateObject.step+"] Command received = "+command;
						gameFlowTestStateObject.error=true;
					break;
				}
				// Runs after every case, including ones that have just set error, so step equals
				// the number of commands that reached the switch.
				gameFlowTestStateObject.step++;
			}
		}

        /// <summary>
        /// Returns as soon as the listener reports a failure or a win, checking once per second;
        /// error is tested before done.
        /// </summary>
        public override TestResult Execute()
        {
			var gameFlowTestStateObject=new GameFlowTestStateObject();
			ICommandListener commandListener=new GameFlowTestCommandListener(gameFlowTestStateObject);
			// Commands for this game reach the test only through commandListener; Execute never
			// sees them directly.
			ControllerRepository.GetGameFlowControllerInstance().InitPracticeGame(commandListener);
			// 15*60 = 900 iterations of a 1000 ms sleep bound the wait to roughly fifteen minutes
			// plus the time spent on checks.
			for(int i=0;i<15*60;i++)
			{
				Thread.Sleep(1000);
				if(gameFlowTestStateObject.error)
				{
					return new TestResult(false, gameFlowTestStateObject.message);
				}
				if(gameFlowTestStateObject.done)
				{
					break;
				}
			}
			// Leaving the loop without done means all 900 polls passed with neither an error nor a
			// win.
			if(!gameFlowTestStateObject.done)
			{
				return new TestResult(false, "Test could not finish in time");
			}
			return TestResult.PASSED;
        }
    }
}

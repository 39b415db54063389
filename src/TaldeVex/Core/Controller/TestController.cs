/*
 * Runs a fixed list of self-tests in array order and reports the outcome through the core
 * controller. The first test that fails, or that throws an ApplicationException, stops the run
 * with an error, and only a full pass sends the success message.
 */
using System;

using TaldeVex.Core.Test;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Task;
using TaldeVex.Domain.Exception;

namespace TaldeVex.Core.Controller
{
	public class TestController : BaseController
	{
		private readonly BaseTest[] tests = new BaseTest[] {
			new ScheduleControllerTest(),
			new ControllersInitTest(),
			new StorageControllerTest(),
			new GameFlowTest(),
		};

		public TestController() : base()
		{
		}

		public override void  Initialize()
		{
			CoreLogger.LogInfo(this, "Initializing");
		}


		#region Methods of BaseController

		public void InitTesting(ICommandListener commandListener)
		{
			CoreLogger.LogDebug(this, "InitTesting");
			foreach (BaseTest test in this.tests)
			{
				try
				{
					CoreLogger.LogInfo(this, "--- TEST START ["+ test.GetType() + "]");
					TestResult result = test.Execute();
					if (!result.Success)
					{
						String log = "--- TEST FAILED [" + test.GetType() + "]: " + result.Message;
						CoreLogger.LogError(this, log);
						ControllerRepository.GetCoreControllerInstance().SendError(log, false);
						// Returning here skips every later test, so one failure ends the run.
						return;
					}
					CoreLogger.LogInfo(this, "--- TEST [" + test.GetType() + "] PASSED");
				}
				catch (System.ApplicationException e)
				{
					// Other exception types are not caught here and propagate to the caller of
					// InitTesting.
					String log = "--- TEST FAILED [" + test.GetType() + "] Exception: " + e;
					CoreLogger.LogError(this, log, e);
					ControllerRepository.GetCoreControllerInstance().SendError(log, false);
					return;
				}
			}
			String log2 = "--- ALL TESTS PASSED";
			CoreLogger.LogInfo(this, log2);
			ControllerRepository.GetCoreControllerInstance().SendInfo(log2, false);
		}

		#endregion


		
	}
}

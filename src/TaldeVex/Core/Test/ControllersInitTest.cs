/*
 * Smoke test of controller start-up. Execute asks ControllerRepository for each of fifteen
 * controllers in a fixed order and discards the instances. It returns PASSED only by reaching its
 * end, so any getter that throws leaves Execute without a result.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Core.Task;
using TaldeVex.Core.Test;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace TaldeVex.Core.Test
{
    public class ControllersInitTest : BaseTest
    {
        /// <summary>
        /// Listener that only logs each command given to it.
        /// </summary>
        private class DummyCommandListener : ICommandListener
        {
            public void Process(BaseCommand command)
            {
                CoreLogger.LogInfo(this, "Command received " + command);
            }
        }

        public ControllersInitTest()
            : base()
        { }

        /// <summary>
        /// The getters run one after another in this order, so any work one does on its first call
        /// happens before the next getter is asked.
        /// </summary>
        public override TestResult Execute()
        {
            ControllerRepository.GetCarouselControllerInstance();
            ControllerRepository.GetConfigControllerInstance();
            ControllerRepository.GetCoreControllerInstance();
            ControllerRepository.GetGameControllerInstance();
            ControllerRepository.GetGameFlowControllerInstance();
            ControllerRepository.GetPaymentControllerInstance();
            ControllerRepository.GetQuestionControllerInstance();
            ControllerRepository.GetResourcesControllerInstance();
            ControllerRepository.GetScheduleControllerInstance();
            ControllerRepository.GetSettingsControllerInstance();
            ControllerRepository.GetSmsControllerInstance();
            ControllerRepository.GetStorageControllerInstance();
            ControllerRepository.GetThemeControllerInstance();
            ControllerRepository.GetTimeSyncControllerInstance();
            ControllerRepository.GetWakeupControllerInstance();

            return TestResult.PASSED;
        }
    }
}

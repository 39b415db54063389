/*
 * Checks ScheduleController with a task that only counts its runs. Execute1 schedules the task
 * once and, after a 2-second sleep, expects a count of exactly 1. Execute2 schedules it at a fixed
 * rate with 600, aborts it after the same sleep and accepts 3 or 4 runs. Execute runs the two
 * checks in order and returns the first failure.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Core.Task;
using TaldeVex.Core.Test;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace TaldeVex.Core.Test
{
    public class ScheduleControllerTest : BaseTest
    {
        public ScheduleControllerTest()
            : base()
        { }
        public override TestResult Execute()
        {
            TestResult testResult=Execute1();
            if(!testResult.Success)
            {
                return testResult;
            }
            testResult=Execute2();
            if(!testResult.Success)
            {
                return testResult;
            }
            return TestResult.PASSED;
        }

        private TestResult Execute1()
        {
            var testContainer = new TestContainer();
            ControllerRepository.GetScheduleControllerInstance().ScheduleTask(
				 new TestTask(testContainer), "TestTaskRunOnce");
            Thread.Sleep(2 * 1000);
            bool testResult=testContainer.Counter == 1;
            if (testResult)
            {
                return TestResult.PASSED;
            }
            return new TestResult(false, "Task was executed " + testContainer.Counter + " times");
        }

        private TestResult Execute2()
        {
            var testContainer = new TestContainer();
            var timedTask = ControllerRepository.GetScheduleControllerInstance().ScheduleTaskAtFixedRate(
				new TestTask(testContainer), "TestTaskRepeated", 600);
            Thread.Sleep(2*1000);
            timedTask.Abort();
            // Two counts pass because the number of runs that fit into the 2-second sleep at this
            // rate can differ by one.
            bool testResult=testContainer.Counter == 3 || testContainer.Counter == 4;
            if (testResult)
            {
                return TestResult.PASSED;
            }
            return new TestResult(false, "Task was executed " + testContainer.Counter + " times");
        }
        /// <summary>
        /// Holds the counter in a shared object, so increments made by the task are visible to the
        /// test that created the container.
        /// </summary>
        class TestContainer
        {
            public int Counter;
        }
        class TestTask : ITask
        {
            private TestContainer testContainer;
            /// <summary>
            /// Creating a task resets the container's Counter to 0.
            /// </summary>
            public TestTask(TestContainer testContainer)
            {
                this.testContainer = testContainer;
                this.testContainer.Counter = 0;
            }

            /// <summary>
            /// Adds one per run and always returns true.
            /// </summary>
            public bool Execute()
            {

                testContainer.Counter++;
                return true;
            }
        }

    }
}

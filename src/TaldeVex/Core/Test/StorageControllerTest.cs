/*
 * Checks persistence through three controllers. Execute runs the checks in order, logs each pass
 * and returns the first failure. Execute1 stores a string under a test key, reads it back, removes
 * it and expects null. Execute2 does the same with a practice GameInstance from DataController,
 * but only checks that something comes back. Execute3 persists a player Answer through
 * PlayerController and expects a non-null lookup by game instance and sequence number.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Task;
using TaldeVex.Core.Test;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace TaldeVex.Core.Test
{
    public class StorageControllerTest : BaseTest
    {
        /// <summary>
        /// Keys are prefixed with the class name, and each check removes its key again once the
        /// read-back succeeds.
        /// </summary>
        private const String STORAGE_KEY_TESTDATA = "StorageControllerTest.testdata";
        private const String STORAGE_KEY_TESTGAMEINSTANCE = "StorageControllerTest.testgameinstance";

        public StorageControllerTest()
            : base()
        { }

        public override TestResult Execute()
        {
            TestResult result = Execute1();
            if (!result.Success)
            {
                return result;
            }
            CoreLogger.LogDebug(this, "Passed Execute1");
            result=Execute2();
            if (!result.Success)
            {
                return result;
            }
            CoreLogger.LogDebug(this, "Passed Execute2");
            result=Execute3();
            if (!result.Success)
            {
                return result;
            }
            CoreLogger.LogDebug(this, "Passed Execute3");

            return TestResult.PASSED;
        }

        private TestResult Execute1()
        {
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();
            const String testdata = "This is test data";
            storageController.SetValue(STORAGE_KEY_TESTDATA, testdata);
            // GetValue returns an object that is cast back to String, so a value of another type
            // stored under this key would throw InvalidCastException.
            String returnedResult = (String)storageController.GetValue(STORAGE_KEY_TESTDATA);

            // Equals is called on the constant, so a null result becomes a failure rather than an
            // exception. On the failure path the value stays stored, because RemoveValue is not
            // reached.
            if (!testdata.Equals(returnedResult))
            {
                return new TestResult(false, "Test data does not match returned data [" + returnedResult + "]");
            }
            storageController.RemoveValue(STORAGE_KEY_TESTDATA);
            String returnedResult2 = (String)storageController.GetValue(STORAGE_KEY_TESTDATA);

            if (returnedResult2 != null)
            {
                return new TestResult(false, "Test data should be removed [" + returnedResult + "]");
            }

            return TestResult.PASSED;
        }

        private TestResult Execute2()
        {
            StorageController storageController = ControllerRepository.GetStorageControllerInstance();
            DataController dataController =ControllerRepository.GetDataControllerInstance();
            GameInstance gameInstance= dataController.LoadPracticeGame(GameFormat.SymmetricPracticeGame);
            storageController.SetValue(STORAGE_KEY_TESTGAMEINSTANCE, gameInstance);

            // Only presence is checked, not whether the returned instance matches the one stored.
            GameInstance returnedResult = (GameInstance)storageController.GetValue(STORAGE_KEY_TESTGAMEINSTANCE);
            if (returnedResult == null)
            {
                return new TestResult(false, "Test GameInstance does not exist");
            }
            storageController.RemoveValue(STORAGE_KEY_TESTGAMEINSTANCE);
            GameInstance returnedResult2 = (GameInstance)storageController.GetValue(STORAGE_KEY_TESTGAMEINSTANCE);

            if (returnedResult2 != null)
            {
                return new TestResult(false, "Test GameInstance should be removed [" + returnedResult2 + "]");
            }

            return TestResult.PASSED;
        }

        private TestResult Execute3()
        {
			var playerController=ControllerRepository.GetPlayerControllerInstance();
            // 10000 serves both as the QuestionSequenceNumber and as the lookup key below, so the
            // two must agree.
            int questionId = 10000;
			var answer = new Answer();
            // GameConfigId is assigned again below, so its final value is PRACTICE_GAME_CONFIG_ID.
            answer.GameConfigId = 0;
            answer.QuestionSequenceNumber = questionId;
            answer.GameInstanceId = GameController.SCHEDULED_PRACTICE_GAME_INSTANCE_ID;
            answer.GameConfigId = GameController.PRACTICE_GAME_CONFIG_ID;
            answer.GameGroupId = playerController.GetGameGroupId();

            playerController.PersistPlayerAnswer(answer);
            // The lookup uses the same instance ID and sequence number as the answer, with
            // DateTime.MinValue as the third argument; only a null result fails the check.
            var loadedAnswer = playerController.GetPlayerAnswer(GameController.SCHEDULED_PRACTICE_GAME_INSTANCE_ID,
                                                 questionId,DateTime.MinValue);
            CoreLogger.LogDebug(this, "Loaded from storage [" + loadedAnswer + "]");
            if(loadedAnswer==null)
            {
                return new TestResult(false, "Player answer not persisted");
            }
            return TestResult.PASSED;
        }
    }
}

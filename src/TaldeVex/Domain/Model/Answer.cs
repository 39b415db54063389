/*
 * Data holder for one answer to a question in a game instance: which of three choices were
 * correct, an eliminator answer, the time taken, an optional outcome and a posted flag. It is
 * serialized field by field through ISerializable, and GetObjectData and the deserialization
 * constructor use matching keys and types. CorrectAnswerIndex derives a zero-based choice index
 * from the three correctness flags.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class Answer : ISerializable
    {
        private GameInstanceId gameInstanceId;
        private long gameGroupId;
        private long gameConfigId;
        private int questionSequenceNumber;
        private bool answer1Correct;
        private bool answer2Correct;
        private bool answer3Correct;

        /// <summary>
        /// Starts at -1, so an Answer built with the default constructor holds -1 here until a
        /// value is set.
        /// </summary>
        private long eliminatorAnswer = -1;

        private long timeTaken;
        /// <summary>
        /// Nullable, so an outcome that has not been set stays null, distinct from true or false.
        /// </summary>
        private bool? success;
        /// <summary>
        /// Starts false, and nothing in this class changes it; callers set it through Posted.
        /// </summary>
        private bool posted = false;

        private DateTime gameStartTime;

        public Answer() { }

        /// <summary>
        /// Rebuilds every field from the keys written by GetObjectData; SerializationInfo.GetValue
        /// throws for a key that is missing from the stored data, so a field added to one method
        /// must be added to the other under the same name and type.
        /// </summary>
        public Answer(SerializationInfo info, StreamingContext context)
        {
            gameGroupId = (long)info.GetValue("gameGroupId", typeof(long));
            gameConfigId = (long)info.GetValue("gameConfigId", typeof(long));
            // GameInstanceId is read back as its own type, so that type must be serializable too.
            gameInstanceId = (GameInstanceId)info.GetValue("gameInstanceId", typeof(GameInstanceId));
            questionSequenceNumber = (int)info.GetValue("questionSequenceNumber", typeof(int));
            answer1Correct = (bool)info.GetValue("answer1Correct", typeof(bool));
            answer2Correct = (bool)info.GetValue("answer2Correct", typeof(bool));
            answer3Correct = (bool)info.GetValue("answer3Correct", typeof(bool));
            eliminatorAnswer = (long)info.GetValue("eliminatorAnswer", typeof(long));
            timeTaken = (long)info.GetValue("timeTaken", typeof(long));
            success = (bool?)info.GetValue("success", typeof(bool?));
            posted = (bool)info.GetValue("posted", typeof(bool));
            gameStartTime = (DateTime)info.GetValue("gameStartTime", typeof(DateTime));
        }

        public GameInstanceId GameInstanceId
        {
            get { return gameInstanceId; }
            set { gameInstanceId = value; }
        }

        public long GameGroupId
        {
            get { return gameGroupId; }
            set { gameGroupId = value; }
        }

        public long GameConfigId
        {
            get { return gameConfigId; }
            set { gameConfigId = value; }
        }

        public int QuestionSequenceNumber
        {
            get { return questionSequenceNumber; }
            set { questionSequenceNumber = value; }
        }

        public bool Answer1Correct
        {
            get { return answer1Correct; }
            set { answer1Correct = value; }
        }

        public bool Answer2Correct
        {
            get { return answer2Correct; }
            set { answer2Correct = value; }
        }

        public bool Answer3Correct
        {
            get { return answer3Correct; }
            set { answer3Correct = value; }
        }

        /// <summary>
        /// Checks the flags in order and returns the first one that is set: with the flags false,
        /// true, true the index is 1, and with none set it is -1.
        /// </summary>
        public int CorrectAnswerIndex
        {
            get
            {
                if (Answer1Correct)
                {
                    return 0;
                }

                if (Answer2Correct)
                {
                    return 1;
                }

                if (Answer3Correct)
                {
                    return 2;
                }

                return -1;
            }
        }

        public long EliminatorAnswer
        {
            get { return eliminatorAnswer; }
            set { eliminatorAnswer = value; }
        }

        public bool? Success
        {
            get { return success; }
            set { success = value; }
        }

        public long TimeTaken
        {
            get { return timeTaken; }
            set { timeTaken = value; }
        }

        public bool Posted
        {
            get { return posted; }
            set { posted = value; }
        }

        public DateTime GameStartTime
        {
            get { return gameStartTime; }
            set { gameStartTime = value; }
        }

        /// <summary>
        /// Writes each field under a fixed key; these names and types are the stored format that
        /// the deserialization constructor reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("gameGroupId", gameGroupId, typeof(long));
            info.AddValue("gameConfigId", gameConfigId, typeof(long));
            info.AddValue("gameInstanceId", gameInstanceId, typeof(GameInstanceId));
            info.AddValue("questionSequenceNumber", questionSequenceNumber, typeof(int));
            info.AddValue("answer1Correct", answer1Correct, typeof(bool));
            info.AddValue("answer2Correct", answer2Correct, typeof(bool));
            info.AddValue("answer3Correct", answer3Correct, typeof(bool));
            info.AddValue("eliminatorAnswer", eliminatorAnswer, typeof(long));
            info.AddValue("timeTaken", timeTaken, typeof(long));
            // The outcome is stored with its nullable type, so a null outcome survives the round
            // trip.
            info.AddValue("success", success, typeof(bool?));
            info.AddValue("posted", posted, typeof(bool));
            info.AddValue("gameStartTime", gameStartTime, typeof(DateTime));
        }

        /// <summary>
        /// Lists every field, for logging.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Answer: gameInstanceId={0}, gameGroupId={1}, gameConfigId={2}, questionSequenceNumber={3}, answer1Correct={4}, answer2Correct={5}, answer3Correct={6}, eliminatorAnswer={7}, timeTaken={8}, success={9}, posted={10}, gameStartTime={11}]", gameInstanceId, gameGroupId, gameConfigId, questionSequenceNumber, answer1Correct, answer2Correct, answer3Correct, eliminatorAnswer, timeTaken, success, posted, gameStartTime);
        }
    }
}

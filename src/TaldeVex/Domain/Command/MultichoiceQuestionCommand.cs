/*
 * Question command for the multichoice and picture question types. It adds three answer texts and
 * the number of correct answers, and posts one choice per answer.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using System;

namespace TaldeVex.Domain.Command
{
	public class MultichoiceQuestionCommand : BaseQuestionCommand 
	{
        public MultichoiceQuestionCommand(QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime) : base(questionController, gameInstanceId, questionSequenceNumber, gameStartTime)
		{
		}
		/// <summary>
		/// Answer texts are read from the controller on each access, keyed like the base
		/// properties.
		/// </summary>
		public string Answer1Text
		{
            get { return questionController.GetAnswer1Text(gameInstanceId, questionSequenceNumber); }
		}
		public string Answer2Text
		{
            get { return questionController.GetAnswer2Text(gameInstanceId, questionSequenceNumber); }
		}
		public string Answer3Text
		{
            get { return questionController.GetAnswer3Text(gameInstanceId, questionSequenceNumber); }
		}
		public int AnswersCorrectCount
		{
            get { return questionController.GetAnswersCorrectCount(gameInstanceId, questionSequenceNumber); }
		}
		/// <summary>
		/// One flag per answer, in order, so the signature allows any combination, including none
		/// or all three. Unlike the eliminator command, no time taken is sent.
		/// </summary>
		public void PostAnswer(bool answer1, bool answer2, bool answer3)
		{
            questionController.PostMultichoiceAnswer(gameInstanceId, questionSequenceNumber, answer1, answer2, answer3);
		}
		public override string ToString()
		{
		    return string.Format("[MultichoiceQuestionCommand: gameInstanceId={0}, questionSequenceNumber={1}]", gameInstanceId, questionSequenceNumber);
		}
	}
}

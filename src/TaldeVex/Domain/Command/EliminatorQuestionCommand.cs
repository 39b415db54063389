/*
 * Question command for eliminator questions, whose answer is posted as a single int together with
 * the time taken.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using System;

namespace TaldeVex.Domain.Command
{
	public class EliminatorQuestionCommand : BaseQuestionCommand
	{
        public EliminatorQuestionCommand(QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime) : base(questionController, gameInstanceId, questionSequenceNumber, gameStartTime)
		{
		}
        /// <summary>
        /// Sends the answer under this command's game instance and sequence number; no result comes
        /// back here.
        /// </summary>
        public void PostAnswer(int answer, long timeTaken)
		{
            questionController.PostEliminatorAnswer(gameInstanceId, questionSequenceNumber, answer, timeTaken);
		}
		public override string ToString()
		{
            return string.Format("[EliminatorQuestionCommand: gameInstanceId={0}, questionSequenceNumber={1}]", gameInstanceId, questionSequenceNumber);
		}
	}
}

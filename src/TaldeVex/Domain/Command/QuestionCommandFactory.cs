/*
 * Chooses the question command class from a question's type. Eliminator questions get
 * EliminatorQuestionCommand, the six picture and multichoice variants share
 * MultichoiceQuestionCommand, and any other type throws.
 */
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using System;

namespace TaldeVex.Domain.Command
{
    public class QuestionCommandFactory
    {
        public static BaseQuestionCommand createQuestionCommand(GameInstance gameInstance, int questionSequenceNumber, DateTime gameStartTime)
        {
            // The controller comes from ControllerRepository, not from the caller.
            QuestionController questionController = ControllerRepository.GetQuestionControllerInstance();
            // questionSequenceNumber is the key into Questions, so it must name a question present
            // there.
            Question question = gameInstance.Questions[questionSequenceNumber];
            switch (question.QuestionType)
            {
                case QuestionType.Eliminator:
                    return new EliminatorQuestionCommand(questionController, gameInstance.GameInstanceId, questionSequenceNumber, gameStartTime);
                case QuestionType.Picture:
                case QuestionType.Multichoice:
                case QuestionType.Picture2:
                case QuestionType.Multichoice2:
                case QuestionType.Multichoice_ABC:
                case QuestionType.Multichoice2_ABC:
                    return new MultichoiceQuestionCommand(questionController, gameInstance.GameInstanceId, questionSequenceNumber, gameStartTime);
                default:
                    // Thrown directly, not stored on a command's Exception property.
                    throw new ApplicationException("Unknown question type");
            }
        }
    }
}

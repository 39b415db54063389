/*
 * Base for per-question commands. It stores only the question's key (the game instance id and
 * sequence number) plus the game start time. Every other property asks the question controller
 * with that key on each read. Nothing is cached here, so repeated reads reflect the controller's
 * current state and can change between calls. Subclasses add answer posting for their question
 * type through the same protected controller and key.
 */
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;
using System;

namespace TaldeVex.Domain.Command
{
	public abstract class BaseQuestionCommand : BaseCommand
	{
        protected readonly QuestionController questionController;
        protected readonly GameInstanceId gameInstanceId;
		/// <summary>
		/// Together with gameInstanceId, this pair is the key passed to every controller lookup.
		/// </summary>
		protected readonly int questionSequenceNumber;
		/// <summary>
		/// Used only by CheckSuccess, the one lookup that also takes the game start time.
		/// </summary>
		protected readonly DateTime gameStartTime;

        public BaseQuestionCommand(QuestionController questionController, GameInstanceId gameInstanceId, int questionSequenceNumber, DateTime gameStartTime)
		{
            this.questionController = questionController;
   			this.gameInstanceId = gameInstanceId;
            this.questionSequenceNumber = questionSequenceNumber;
            this.gameStartTime = gameStartTime;
        }

        /// <summary>
        /// The nullable time properties return whatever the controller reports for this question; a
        /// null passes straight through with no fallback.
        /// </summary>
        public DateTime? QuestionStartTime
        {
            get { return questionController.GetQuestionStartTime(gameInstanceId, questionSequenceNumber); }
        }

        public DateTime? PostAnswerTime
        {
            get { return questionController.GetPostAnswerTime(gameInstanceId, questionSequenceNumber); }
        }

        public DateTime? CheckSuccessTime
        {
            get { return questionController.GetCheckSuccessTime(gameInstanceId, questionSequenceNumber); }
        }

        public QuestionType QuestionType
        {
            get { return questionController.GetQuestionType(gameInstanceId, questionSequenceNumber); }
        }

        public DateTime? RevealStartTime
        {
            get { return questionController.GetRevealStartTime(gameInstanceId, questionSequenceNumber); }
        }
        public String QuestionText
        {
            get { return questionController.GetQuestionText(gameInstanceId, questionSequenceNumber); }
        }
        public Asset QuestionImage
        {
            get { return questionController.GetQuestionImage(gameInstanceId, questionSequenceNumber); }
        }
        /// <summary>
        /// A nullable bool, and a null from the controller reaches the caller unchanged, so callers
        /// handle true, false and null.
        /// </summary>
        public bool? CheckSuccess
        {
            get { return questionController.GetCheckSuccess(gameInstanceId, questionSequenceNumber, gameStartTime); }
        }
        public Answer CorrectAnswer
        {
            get { return questionController.GetCorrectAnswer(gameInstanceId, questionSequenceNumber); }
        }
        /// <summary>
        /// GameInstanceId and QuestionSequenceNumber return the stored key and never call the
        /// controller.
        /// </summary>
        public GameInstanceId GameInstanceId
        {
            get { return gameInstanceId; }
        }
        public int QuestionSequenceNumber
        {
            get { return questionSequenceNumber; }
        }
        /// <summary>
        /// The duration properties are plain pass-throughs; nothing here converts units, so values
        /// arrive in whatever unit the controller uses.
        /// </summary>
        public int QuestionDuration
        {
            get { return questionController.GetQuestionDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int AnswerDuration
        {
            get { return questionController.GetAnswerDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int CheckingAnswerDuration
        {
            get { return questionController.GetCheckingAnswerDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int CalcAnswerDuration
        {
            get { return questionController.GetCalcAnswerDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int CheckingSuccessDuration
        {
            get { return questionController.GetCheckingSuccessDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int ResultDuration
        {
            get { return questionController.GetResultDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int ResultConfirmDuration
        {
            get { return questionController.GetResultConfirmDuration(gameInstanceId, questionSequenceNumber); }
        }
        public int QuestionGetReadyDuration
        {
            get { return questionController.GetQuestionGetReadyDuration(gameInstanceId, questionSequenceNumber); }
        }
		public int PyramidsSummaryPageDuration
		{
            get { return questionController.GetPyramidsSummaryPageDuration(gameInstanceId, questionSequenceNumber); }
		}
		/// <summary>
		/// HasPrePage, HasQuestion and HasPrize are looked up on each read like the rest. The
		/// pre-page, pre-question and prize values beside them are not gated by these flags here.
		/// </summary>
		public bool HasPrePage
		{
			get { return questionController.GetHasPrePage(gameInstanceId, questionSequenceNumber); }
		}
		public bool HasQuestion
		{
			get { return questionController.GetHasQuestion(gameInstanceId, questionSequenceNumber); }
		}

		public string PrePageMessage
		{
			get { return questionController.GetPrePageMessage(gameInstanceId, questionSequenceNumber); }
		}
		public int PrePageDuration
		{
			get { return questionController.GetPrePageDuration(gameInstanceId, questionSequenceNumber); }
		}
		public string PreQuestionDescription
		{
			get { return questionController.GetPreQuestionDescription(gameInstanceId, questionSequenceNumber); }
		}
		public int PreQuestionDuration
		{
			get { return questionController.GetPreQuestionDuration(gameInstanceId, questionSequenceNumber); }
		}
		public int PrizeDuration
		{
			get { return questionController.GetPrizeDuration(gameInstanceId, questionSequenceNumber); }
		}
        public bool HasPrize
        {
            get { return questionController.GetHasPrize(gameInstanceId, questionSequenceNumber); }
        }
		public Prize Prize
		{
			get { return questionController.GetPrize(gameInstanceId, questionSequenceNumber); }
		}
		public bool Safe
		{
			get { return questionController.GetSafe(gameInstanceId, questionSequenceNumber); }
		}
		/// <summary>
		/// Delegates with the same key and returns the controller's result. No state on this
		/// command changes, so calling it again calls the controller again.
		/// </summary>
		public bool TryDecryptQuestionIfRequired()
		{
            return questionController.TryDecryptQuestionIfRequired(gameInstanceId, questionSequenceNumber);
		}
	}
}

// Games from the start: practice, on-demand (asymmetric, joined), a game campaign's game and the scheduled game,
// each started as the app starts it, the backend stand-in answering. The start scene's game level (GameManager,
// QuestionManager, the quiz overlay) plays the symmetric games; their answers go in through the answer nodes. Each
// test waits until the threads its game started are through: a thread still running at the next boot would build
// controllers into the fresh app.
using System;
using System.IO;
using System.Linq;
using Backend;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

[Collection("App")]
public class GamesTests
{
	/// <summary>Boots the app (client-status mode for this boot when asked); returns the scene's GameManager.</summary>
	static GameManager Boot(bool clientStatus = false)
	{
		App.Boot(beforeLoad: () => BackendServer.ScheduledStartInSeconds = 4,
			config: clientStatus ? new[] { "PlayerController.ClientSyncAPI=ClientStatus" } : new string[0]);
		return Global.gameManager;
	}

	/// <summary>Waits for the boot's downloads of the game campaigns' games (6001, 6002) into the game cache.</summary>
	static void Settle()
	{
		App.Until(() => App.Log().Count(l => l.Contains("SERVER_RESPONSE|SUCCESS|game/getNextGame") && l.Contains("gameId=600")) == 2, "the boot's game downloads");
	}

	static GameManager StartOnDemand()
	{
		GameManager gm = Boot();
		Settle();
		Global.backendCOM.GetOnDemandGame();
		App.Until(() => Global.backendCOM.gameCommand is AsymmetricGameCommand, "the on-demand game command");
		return gm;
	}

	/// <summary>The question once it reached the GameManager with its text; an asymmetric game's is asked for first.</summary>
	static T Question<T>(GameManager gm, int seq) where T : BaseQuestionCommand
	{
		AsymmetricGameCommand ac = Global.backendCOM.gameCommand as AsymmetricGameCommand;
		if (ac != null) ac.GetQuestion(seq);
		App.Until(() => gm.GetCurrentQuestion() != null && gm.GetCurrentQuestion().QuestionSequenceNumber == seq
			&& gm.GetCurrentQuestion().QuestionText != null && !gm.GetCurrentQuestion().QuestionText.EndsWith("="), "question " + seq);
		return (T)gm.GetCurrentQuestion();
	}

	/// <summary>Answers question seq as the player does: the answer node of that button runs while the answers show.</summary>
	static BaseQuestionCommand Press(int seq, int button)
	{
		QuestionManager qm = Global.questionManager;
		App.Until(() => qm.questionActive && Global.currQuestionCommand.QuestionSequenceNumber == seq && qm.processState == QuestionManager.eProcessState.EFS_ACTIVE
			&& qm.questionFlow[qm.questionFlowIndex] == QuestionManager.eQuestionFlowState.QUESTION_ANSWERS, "the answers of question " + seq, 30);
		Assert.True(UnityHost.SendMessage("_Answer" + "ABC"[button], "Run", null));
		return Global.currQuestionCommand;
	}

	/// <summary>The check of an on-demand question; this scene's game level plays no asymmetric game, so the test moves on.</summary>
	static bool Checked(GameManager gm, BaseQuestionCommand q)
	{
		App.Until(() => q.CheckSuccess != null, "the check of question " + q.QuestionSequenceNumber, 30);
		gm.FinishedCurrentQuestion();
		return q.CheckSuccess.Value;
	}

	/// <summary>Once the game's running task is through, cancels the game: its end-of-game tasks would run in later tests.</summary>
	static void Cancel(Func<bool> ended)
	{
		App.Until(ended, "the end of the game's running task");
		UnityHost.Frames(10);
		ControllerRepository.GetGameFlowControllerInstance().CancelGame(Global.backendCOM.gameCommand.GameInstanceId);
	}

	[Fact]
	public void PracticeGameFromTheShippedXmlIsPlayedThroughTheAnswerButtonsAndJudgedOnTheDevice()
	{
		GameManager gm = Boot();
		// Before any question has set a duration, the quiz overlay's timer bars stand at empty.
		Assert.Equal(0.5f - 1 / 2.15f, LocalGlobal.quizOverlayManager.timer.leftBar.renderer.material.mainTextureOffset.x, 4);
		// The on-demand game over lasts as the config's on-demand entry says.
		Assert.Equal(2f, Global.visualManager.OnDemand_GetGameOverDuration());
		Assert.True(UnityHost.SendMessage("BackendCOM", "StartPracticeGame", null));
		App.Until(() => App.Ran("GameIntro") && App.Ran("GameDefault"), "the practice game's intro and default script");
		GameCommand gc = Global.backendCOM.gameCommandPractice;
		Assert.True(gc.PracticeGame && gc.FreeGame && gc.RegisteredForFreeGame);
		Assert.Equal(8, gc.QuestionCount);
		// The endgame block of the practice XML reaches the stored game.
		Assert.Equal(1000, ControllerRepository.GetGameControllerInstance().GetGameInstance(gc.GameInstanceId).Endgame.NextPullDelay);

		// The shipped game is the one the built-in GameFlowTest plays: eliminators at 4 and 7, which the scene's
		// quiz overlay has no entry for (their start script is unhandled), so they are posted as their command allows.
		int[] right = { 2, 3, 3, 1, 6670, 1, 2, 1794 };
		for (int i = 0; i < right.Length; i++)
		{
			BaseQuestionCommand q;
			if (right[i] > 3) { var e = Question<EliminatorQuestionCommand>(gm, i); e.PostAnswer(right[i], 10); q = e; }
			else q = Press(i, right[i] - 1);
			App.Until(() => q.CheckSuccess != null, "the check of question " + i, 30);
			Assert.True(q.CheckSuccess.Value);
		}
		App.Until(() => App.Ran("GameFinished"), "the end of the game", 30);
		Assert.True(gm.result.GameWon);
		Assert.False(App.Requested("postAnswer"));
		Assert.Empty(App.Exceptions());
	}

	[Fact]
	public void OnDemandGameIsJoinedAndEndsOnAWrongAnswerToAnUnsafeQuestion()
	{
		GameManager gm = StartOnDemand();
		Assert.True(App.Requested("ondemandgame/join/"));

		var q0 = Question<MultichoiceQuestionCommand>(gm, 0);
		Assert.Equal("366", q0.Answer2Text);
		q0.PostAnswer(false, true, false);
		Assert.True(Checked(gm, q0));
		var q1 = Question<MultichoiceQuestionCommand>(gm, 1);
		q1.PostAnswer(false, true, false);
		Assert.False(Checked(gm, q1));
		var q2 = Question<EliminatorQuestionCommand>(gm, 2);
		q2.PostAnswer(1500, 2000);
		// The game over posts the answers still kept; those already posted are dropped from the store.
		App.Until(() => gm.result != null && new BaseQuestionCommand[] { q0, q1, q2 }.All(q => q.CheckSuccess == null), "the game over");

		Assert.False(gm.result.GameWon);
		Assert.Single(App.Log(), l => l.Contains("[GameResultCommand") && l.EndsWith("received"));
		Assert.True(App.Requested("ondemandgame/postAnswer?") && App.Requested("userAnswer=1500") && !App.Requested("postBulkAnswers"));
	}

	[Fact]
	public void GameCampaignCuePlaysItsGameAndPutsThePrizeForTheRightAnswerInTheBasket()
	{
		GameManager gm = Boot();
		Settle();
		ControllerRepository.GetPlayerControllerInstance().SetPlayerActivated(true);
		UnityHost.SendMessage("IntrasonicsListener", "onIntrasonicsDecoderEvent", "ID_EVENT:4713:" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
		Press(0, 0);
		App.Until(() => gm.result != null, "the game result");
		Assert.True(gm.result.GameWon);

		BasketController basket = ControllerRepository.GetBasketControllerInstance();
		App.Until(() => basket.GetOrderedBasketItemsList().Any(i => basket.GetContent(i).Id == 7209), "the prize in the basket");
		Cancel(() => App.Log().SkipWhile(l => !l.Contains("Content: id=7209")).Any(l => l.Contains("BasketCommand] received")));
	}

	[Fact]
	public void ScheduledGameInClientStatusModeStartsPaidWithItsQuestionsDecrypted()
	{
		GameManager gm = Boot(clientStatus: true);
		App.Until(() => Global.backendCOM.gameCommand != null, "the scheduled game command");
		GameCommand gc = Global.backendCOM.gameCommand;
		Assert.Equal(GameType.SCHEDULED, gc.GameType);
		Assert.False(gc.GamePaid);
		BackendServer.BillingAccepts = true;
		Assert.Equal(PaymentResponseState.Success, ControllerRepository.GetPaymentControllerInstance().PayByCoupon(gc.GameInstanceId));
		Assert.True(gc.GamePaid);
		Assert.False(gc.RegisteredForFreeGame);

		var q = Question<MultichoiceQuestionCommand>(gm, 0);
		Assert.Equal("Which colour do you get by mixing blue and yellow?", q.QuestionText);
		Assert.Equal("Green", q.Answer2Text);
		Press(0, 0);
		App.Until(() => gm.result != null, "the game result");
		Assert.False(q.CheckSuccess.Value || gm.result.GameWon);
		Assert.True(App.Requested("gameclient/postAnswer.html") && App.Requested("checkSuccess=true"));
		Settle();
		Cancel(() => App.Logged("Joined Game List is Empty"));
	}

	[Theory]
	[InlineData(false, false, 0, false)]
	[InlineData(true, true, 0, true)]
	[InlineData(true, false, 1, false)]
	public void ScheduledGameStartsWhenPaidOrWhenFreeAndRegistered(bool free, bool registered, int balance, bool starts)
	{
		GameManager gm = Boot(clientStatus: true);
		Global.triggerManager.ProcessTriggers(false);	// no trigger popup in the alert the forced-exit error goes to
		App.Until(() => Global.backendCOM.gameCommand != null, "the scheduled game command");
		GameInstanceId id = Global.backendCOM.gameCommand.GameInstanceId;
		ControllerRepository.GetGameControllerInstance().GetGameInstance(id).FreeGame = free;
		PlayerController player = ControllerRepository.GetPlayerControllerInstance();
		player.PlayerBalance = balance;
		player.PlayerRegisteredForFreeGame = registered;
		Assert.Equal(free && registered, Global.backendCOM.gameCommand.RegisteredForFreeGame);
		// A started game stops at its first question: the server fails its pulls.
		BackendServer.FailCalls = true;
		App.Until(() => App.Logged("pull errors limit exceeded") || App.Logged("New message: Game has not been paid"), "the start");
		Assert.Equal(starts, gm.GetCurrentQuestion() != null);
		// Only the started game's failure is a forced-exit error, which the question manager hands to the alert.
		App.Until(() => !starts || Global.alertScreenManager.IsShowing(), "the forced-exit alert");
		UnityHost.Frames(10);
		Assert.Equal(starts, Global.alertScreenManager.IsShowing());
		if (starts) Assert.Equal(Global.textManager.GetText("#SYSTEM_ERROR_MESSAGE_GENERAL"), Global.alertScreenManager.alertDialogText.TbText);
		Cancel(() => App.Logged(starts ? "] Question data data pull errors limit exceeded" : "] Game has not been paid"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OnDemandQuestionPullOutlastsServerErrorsButReportsAQuestionOutOfItsTimeWindow(bool outOfWindow)
	{
		GameManager gm = StartOnDemand();
		if (outOfWindow) BackendServer.OutsideTimeWindow = true; else BackendServer.FailCalls = true;
		((AsymmetricGameCommand)Global.backendCOM.gameCommand).GetQuestion(0);
		App.Until(() => BackendServer.Requests().Count(r => r.Contains("ondemandgame/getQuestion/")) >= 2, "two refused pulls");
		BackendServer.OutsideTimeWindow = BackendServer.FailCalls = false;
		App.Until(() => gm.GetCurrentQuestion() != null || App.Logged("BaseQuestionCommand - EXCEPTION"), "the question command");

		Assert.Equal(outOfWindow, gm.GetCurrentQuestion() == null);
		Assert.Equal(outOfWindow, App.Logged("New message: Question data pull failed"));
		Assert.False(App.Logged("limit exceeded"));
	}

	[Fact]
	public void AnswerPostedWhileOfflineIsSentInBulkOnTheNextStart()
	{
		GameManager gm = StartOnDemand();
		var q = Question<MultichoiceQuestionCommand>(gm, 0);
		BackendServer.FailCalls = true;
		q.PostAnswer(false, true, false);
		// The check cannot reach the server, so the unsafe question counts as lost; the bulk post fails too.
		App.Until(() => gm.result != null && App.Logged("Bulk answer post failed"), "the game result and a failed bulk post");
		BackendServer.FailCalls = false;

		App.Boot(restart: true);
		App.Until(() => App.Requested("questionNumbers=0&userAnswers=1 -> 200") && App.Ran("CampaignDefault") && App.Ran("BasketDefault"), "the bulk post");
	}

	[Theory]
	[InlineData(QuestionType.Eliminator, 200, 201, true)]
	[InlineData(QuestionType.Eliminator, 200, 202, false)]
	[InlineData(QuestionType.Eliminator, 0, 0, true)]
	[InlineData(QuestionType.Multichoice, 2, 2, true)]
	[InlineData(QuestionType.Multichoice, 2, 3, false)]
	[InlineData(QuestionType.Multichoice, 2, -1, false)]
	public void DeviceJudgedAnswers(QuestionType type, int right, int given, bool accepted)
	{
		Func<int, Answer> answer = v => type == QuestionType.Eliminator ? new Answer { EliminatorAnswer = v }
			: new Answer { Answer1Correct = v == 1, Answer2Correct = v == 2, Answer3Correct = v == 3 };
		Assert.Equal(accepted, new GameFlowController().IsAcceptableAnswer(new Question { QuestionType = type }, answer(right), answer(given)));
	}
}

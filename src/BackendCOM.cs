/*
 * Unity MonoBehaviour that acts as a single persistent bridge between the core controller and the
 * scene code. Commands handed to Process, possibly from another thread, are queued under a lock
 * and drained each frame in Update, where each command's type picks the handler fetched from
 * COMRepository. Awake must run first: it registers the instance in Global.backendCOM, destroys
 * later duplicates, and creates the CoreController that the other public methods call into. The
 * latest game and practice game commands are kept for on-demand question requests, and OnGUI draws
 * optional debug barcodes and test buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TaldeVex.Core;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Barcode;
using TaldeVex.Core.Tools;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Command;
using TaldeVex.Domain.Exception;


public class BackendCOM : MonoBehaviour, ICommandListener
{
	public const string QUESTION_TIMEOUT_KEY 	= @"ErrorHandling.QuestionTimeoutMillis";
	public const string CHECK_ANSWER_TIMEOUT_KEY= @"ErrorHandling.CheckAnswerTimeoutMillis";
	
	public bool showTestButtons;
	public Script paymentButtonScript;
	public GameCommand gameCommand;
	public GameCommand gameCommandPractice;

	public int targetFrameRate = 30;
	
	CoreController coreController;

	/// <summary>
	/// Shared between Process and Update; every access goes through _queueLock.
	/// </summary>
	Queue<BaseCommand> taskQueue = new Queue<BaseCommand>();
	object _queueLock = new object();
	
	Asset asset;
	Texture2D textureQR;
	Texture2D textureCODE128;
	Texture2D textureEAN13;
	Texture2D texture1;
	/// <summary>
	/// Set only by BarcodeTest; it gates the barcode preview in OnGUI.
	/// </summary>
	bool testBarcode;
	
	public BackendCOM()
	{
	}
	
	void Awake()
	{
		// Only the first instance survives; a duplicate returns here before creating a controller,
		// so its coreController stays null.
		if (Global.backendCOM != null)
		{
			// The first backendCOM has survived, destroy the duplicates that have surived from reloading the scene
			DestroyObject(gameObject);
			return;
		}
		Global.backendCOM = this;
		
		Application.runInBackground = true;
		Application.targetFrameRate = targetFrameRate;
		
		// The instance passes itself, as the ICommandListener, together with the persistent data
		// path; Initialize runs right after construction.
		coreController = new CoreController(this, Application.persistentDataPath);
		coreController.Initialize();
	}
	
	void Start ()
	{
		ControllerRepository.GetSoundCueControllerInstance().InitIntrasonics();
		ControllerRepository.GetMigrationControllerInstance().InitMigrationProcess();
	}
	
	public void InitialiseSystems ()
	{
	}

	/// <summary>
	/// Builds a texture for each of three barcode formats and turns on the preview in OnGUI; asset
	/// is overwritten each time, so only the last barcode's asset remains in the field.
	/// </summary>
	public void BarcodeTest()
	{
		testBarcode = true;
		
		asset = BarcodeManager.GetInstance(BarcodeType.QR_CODE).GetBarcode("Jane Sample");
		textureQR = asset.AsTexture2D();
		
		asset = BarcodeManager.GetInstance(BarcodeType.CODE_128).GetBarcode("Z6W9MQJ1IF7A51RH36V04d2");
		textureCODE128 = asset.AsTexture2D();
		
		asset = BarcodeManager.GetInstance(BarcodeType.EAN_13).GetBarcode("012345678901");
		textureEAN13 = asset.AsTexture2D();
	}
	
	void Update()
	{
		// The lock is held for the whole drain, so another thread calling Process waits until the
		// queue is empty; C# locks are re-entrant, so a handler that calls Process on this thread
		// enqueues a command that the same loop handles in this frame.
		lock(_queueLock)
		{
			while(taskQueue.Count > 0)
			{
				CoreLogger.LogDebug(this, @"-- COMMAND --                                                       <<<<<<<<<<<<<<<<<<<<<<   COMMAND ");
				// A command matching none of the branches below is dequeued and dropped with no
				// further handling.
				BaseCommand command = taskQueue.Dequeue();
				if (command is ActivationCommand)
				{
					CoreLogger.LogDebug(this, @"recieved an activation command");
					COMRepository.GetActivationCOMInstance().PerformActivationFlow((ActivationCommand)command);
				}
				else if (command is GameCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a GameCommand");
					CoreLogger.LogDebug(this, @"GameStartInClientTime:"+((GameCommand)command).GameStartTime);
					
					// Game command
					if (((GameCommand)command).PracticeGame)
					{
						// A practice command replaces both fields, so gameCommand always holds the
						// latest game command of either kind, while gameCommandPractice holds only
						// practice ones.
						gameCommandPractice = (GameCommand)command;
						gameCommand = (GameCommand)command;
					}
					else
						gameCommand = (GameCommand)command;
					
					CoreLogger.LogDebug(this, @"Game Command set: "+gameCommand+",  "+gameCommandPractice);
					
					// Cleared before the flow runs, so it is already false even if the flow
					// throws.
					Global.waitingForGameCommand = false;
					try
					{
						COMRepository.GetGameInstanceCOMInstance().PerformGameCommandFlow((GameCommand)command);
					}
					catch(Exception e)
					{
						CoreLogger.LogError(this, @"BackendCOM.Update: PerformGameCommandFlow exception = " + "\n" + e);
						// Rethrowing ends this frame's drain; commands still in the queue stay
						// there for the next Update.
						throw;
					}
				}
				else if (command is BaseQuestionCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a BaseQuestionCommand");
					// Questions are handled only after some game command has arrived; earlier ones
					// are logged and lost.
					if (gameCommand != null)
						COMRepository.GetBaseQuestionInstanceCOMInstance().PerformBaseQuestionCommandFlow((BaseQuestionCommand)command);
					else
						CoreLogger.LogWarning(this, @"Discarding a question command as there is no game command: " + command);
				}
				else if (command is GameResultCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a GameResultCommand");
					COMRepository.GetGameResultInstanceCOMInstance().PerformGameResultCommandFlow((GameResultCommand)command);
				}
				else if (command is PaymentCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a PaymentCommand");
					COMRepository.GetPaymentCOMInstance().PerformPaymentOptionsFlow((PaymentCommand)command);
				}
				else if (command is CampaignCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a CampaignCommand");
					COMRepository.GetCampaignCOMInstance().PerformCampaignUpdateFlow((CampaignCommand)command);
				}
				else if (command is BasketCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a BasketCommand");
					COMRepository.GetBasketCOMInstance().PerformBasketUpdateFlow((BasketCommand)command);
				}
				else if (command is ContentUnlockedCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a ContentUnlockedCommand");
					COMRepository.GetContentUnlockedCOMInstance().PerformContentUnlockingFlow((ContentUnlockedCommand)command);
				}
				else if (command is MessageCommand)
				{
					CoreLogger.LogDebug(this, @"recieved a MessageCommand");
					COMRepository.GetMessageCOMInstance().PerformMessageCommandFlow((MessageCommand)command);
				}
			}
		}
	}
	
	public void Process(BaseCommand command)
	{
		CoreLogger.LogInfo(this, @"Command [" + command + "] received");

		// A null command is logged above and then ignored, never queued.
		if (command == null)
		{
			return;
		}
		else
		{
			// Commands carrying an exception are queued too: each COM handler has its error branch.
			lock(_queueLock)	// This would typically be done from a separate thread
			{
			    taskQueue.Enqueue(command);
			}
		}
	}
	
	public List<AssetItem> GetMainMenuCarouselImages ()
	{
		Carousel carousel = coreController.GetMainMenuCarousel(null);
		return carousel.GetCarouselItemsList();
	}
	
	public void OnGUI()
	{
		if (testBarcode)
		{
			// Each button only selects which prebuilt texture is shown; the choice persists across
			// frames in texture1.
			if (GUI.Button(new Rect(10, 10, 100, 100), "QR Code"))
			{
				texture1 = textureQR;
			}
			
			if (GUI.Button(new Rect(10, 130, 100, 100), "Code 128"))
			{
				texture1 = textureCODE128;
			}
			
			if (GUI.Button(new Rect(10, 250, 100, 100), "EAN 13"))
			{
				texture1 = textureEAN13;
			}
			
			if (texture1 != null)
			{
				// The rect is square and sized from the width alone: a 200-pixel-wide texture is
				// stretched to 400 by 400 at (100, 100).
				Rect position = new Rect(100, 100, texture1.width + 200, texture1.width+200);
				GUI.DrawTexture(position, texture1, ScaleMode.StretchToFill);
			}
		}
		
		// Test buttons
		if (showTestButtons)
		{
			if (GUI.Button(new Rect(Screen.width/2-40, Screen.height-40, 80, 35), "RESET"))
			{
				CoreLogger.LogDebug(this, "Reset storage");
				coreController.ResetStorage();
			}
			
			if(paymentButtonScript != null)
			{
				if(GUI.Button( new Rect(Screen.width/2-40, Screen.height-80, 80, 35), "PAY"))
				{
					CoreLogger.LogDebug(this, "Payment button");
					paymentButtonScript.Run();
				}
			}
		}
	}
	
	public string GetVersionNumber()
	{
		// The controller is null on a destroyed duplicate or before Awake, and then an empty
		// string is returned.
		if(coreController != null)
		{
			return coreController.GetClientVersion();
		}
		else
		{
			return string.Empty;
		}
	}

	public void StartPracticeGame()
	{
		// This and GetOnDemandGame both pass null as the first JoinGame argument and differ only
		// in the GameFormat.
		coreController.JoinGame(null, GameFormat.SymmetricPracticeGame);
	}
	
	public void ActivateGame()
	{
		coreController.Activate();
	}

	public void GetOnDemandGame()
	{
		coreController.JoinGame(null, GameFormat.CSChallenge);
	}
	
	public void GetOnDemandQuestion( int squareIndex )
	{
		// The practice flag in Global picks which stored command serves the request; only
		// asymmetric game commands offer GetQuestion, so any other command type falls through to
		// the error log.
		if ((gameCommand != null) && (gameCommand is AsymmetricGameCommand) && (!Global.practiceGame))
		{
			AsymmetricGameCommand gc = (AsymmetricGameCommand)gameCommand;
			gc.GetQuestion(squareIndex);
		}
		else if ((gameCommandPractice != null) && (gameCommandPractice is AsymmetricGameCommand) && (Global.practiceGame))
		{
			AsymmetricGameCommand gc = (AsymmetricGameCommand)gameCommandPractice;
			gc.GetQuestion(squareIndex);
		}
		else
		{
			CoreLogger.LogError(this, "No Game Command set: "+gameCommand+", [Practice] "+gameCommandPractice+" , (practice="+Global.practiceGame+")");
		}
	}
	
	#region OnApplicationQuit and OnApplicationPause
	
	//called when the player taps the 'X' on their screen
	public void OnApplicationQuit()
	{
	}
	
	//called when the application is paused => put in background or activated from background
	public void OnApplicationPause(bool paused)
	{
		// Only resuming, when paused is false, triggers the reorientation.
		if (!paused)
			SetOrientationToPortrait();
	}
	
	// This is to stop the game being flipped to landscape if someone goes to the background when in landcape
	public void SetOrientationToPortrait()
	{
		StartCoroutine(InnerSetOrientationToPortrait());
	}
	
	public IEnumerator InnerSetOrientationToPortrait() 
	{  
		// Give ourselves some time for the orientation change to take effect 
		yield return new WaitForSeconds(1f);
		
		CoreLogger.LogDebug(this, "Re-orienting.");  
		// Runs one second after resume as a coroutine on this object, so it stops if the object is
		// destroyed first.
		Screen.orientation = ScreenOrientation.Portrait;  
	}
	
	#endregion
}

/**
 * 
 * Template script to Handle a simple \HUDLayout\Goodies\Page03-SignIn form. The form can handle registration, sign in
 * and competition inputs.
 * 
 **/


using UnityEngine;
using System;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Tools;

public class BasicFormManager : MonoBehaviour 
{

	// ********************************************************************
	// Exposed Members
	public FieldManager formFields;  								// A reference to the FieldManager
	/// <summary>
	/// Order matters: 0 header, 1 title, 2 body, 3 email, 4 password, 5 repeat password.
	/// Registration needs all six.
	/// </summary>
	public GameObject[] baseFields;                                 // These fields have already been set up in Goodies/Page03-SignIn
	/// <summary>
	/// Entries 0 and 1 carry the submit label as a TextBox. Entry 2 is the Button polled in Update.
	/// </summary>
	public GameObject[] actionButton;                               // These action buttons have already been set up in Goodies/Page03-SignIn
	public GameObject tAndCFrame;                                   // The T&C acceptance frame
	public GameObject privacyPolicyFrame;							// The privacy over ride frame
	public GameObject acceptanceFrame;                              // The acceptance frame


    // These are the Script attachments - actions to be run after the functions are completed
	public Script registrationSubmitStart;							// The script which is run after entity event process has STARTED
	public Script registrationSubmitSuccess;						// The script which is run after entity event process has succeeded
    public Script registrationSubmitError;                          // The script which is run after entity event process has failed
	public Script registrationSubmitException;						// The script which is run after entity event process has exception

    public Script signInSubmitStart;								// The script which is run after entity event process has STARTED
	public Script signInSubmitSuccess;								// The script which is run after entity event process has succeeded
	public Script signInSubmitError;								// The script which is run after entity event process has failed
	public Script signInSubmitException;							// The script which is run after entity event process has exception

	public Script enterCompetitionStart;							// The script which is run after entity event process has STARTED
	public Script enterCompetitionSuccess;							// The script which is run after entity event process has succeeded
	public Script enterCompetitionError;							// The script which is run after entity event process has failed
	public Script enterCompetitionException;						// The script which is run after entity event process has exception

    public Script errorPassword;                                    // The script which is run in case of a bad password pair
    public Script errorEMailAddress;                                // The script which is run in case of a bad email address
    
	// ********************************************************************
	// Private Members
	private BasicFormManager.eFormType formType = BasicFormManager.eFormType.EFT_UNSET;
	public enum eFormType
	{
		EFT_UNSET = -1,
		EFT_REGISTRATION,
		EFT_SIGN_IN,
		EFT_ENTER_COMPETITION
	}

	public int pollingState       = 0;
	/// <summary>
	/// 0 waits for the submit button and 1 means a worker thread is submitting. At 2 the result is
	/// ready and is handled on the main thread, then the state returns to 0.
	/// </summary>
	private int processWaitState  = 0;
	/// <summary>
	/// Written by the worker thread before it sets processWaitState to 2; Update reads them only
	/// after that.
	/// </summary>
	private bool processSuccess   = false;
	private bool exceptionFound   = false;

	// Analytics entry names
	public string analyticsRegistrationEntry;
	public string analyticsSignInEntry;
	public string analyticsCompetitionEntry;
	
	// ********************************************************************
	/// <summary>
	/// Perform plug-in initialisation 
	/// </summary>
	void Awake ()
	{
		// A duplicate destroys its whole game object, not just this component.
		if(LocalGlobal.basicFormManager != null )
		{
			// the _instance is set, so we must be a duplicate, and must die
			DestroyObject(gameObject);
		}
		else
		{
			// if the Instance is not set, we're not a duplicate, so we set the _instance to this object
			LocalGlobal.basicFormManager = this;
		}
	}
	// ********************************************************************
	/// <summary>
	/// Initialises and populates the particular form
	/// </summary>
	/// <param name='type'>
	/// Type of form required
	/// </param>
	public void InitialisePage(BasicFormManager.eFormType type)
	{
		formType     = type;
        
        processWaitState = 0;
                
        // Shut all off and let the type process show only what it needs to
		foreach(GameObject gO in baseFields)
		{
			// Everything is hidden first. The form case and the final loop then release only the
			// fields this form uses.
			gO.GetComponent<ShowSystem>().useLocalShow = true;
			gO.GetComponent<ShowSystem>().Show(false);
		}
		
		tAndCFrame.GetComponent<ShowSystem>().useLocalShow = true;
		tAndCFrame.GetComponent<ShowSystem>().Show(false);
		
		acceptanceFrame.GetComponent<ShowSystem>().useLocalShow = true;
		acceptanceFrame.GetComponent<ShowSystem>().Show(false);
		
		privacyPolicyFrame.GetComponent<ShowSystem>().useLocalShow = true;
		privacyPolicyFrame.GetComponent<ShowSystem>().Show(false);
		
		switch(formType)
		{
		case BasicFormManager.eFormType.EFT_REGISTRATION:
			CoreLogger.LogDebug(this, "BASIC_FORM: Registration setup");
            			
			// Registration uses the first six base fields, sign-in the first five and competition
			// the first four.
			formFields.fields       = new GameObject[6];
			formFields.fields[0]    = baseFields[0];
			formFields.fields[1]    = baseFields[1];
			formFields.fields[2]    = baseFields[2];
			formFields.fields[3]    = baseFields[3];
			formFields.fields[4]    = baseFields[4];
			formFields.fields[5]    = baseFields[5];
			
			Global.FindFirst<TextBox>(formFields.fields[0]).SetText("#CM_REGISTRATION_HEADER");
			Global.FindFirst<TextBox>(formFields.fields[1]).SetText("#CM_REGISTRATION_TITLE");
			Global.FindFirst<TextBox>(formFields.fields[2]).SetText("#CM_REGISTRATION_BODY");
            
            var emailTxt = Global.FindFirst<TextBox>(formFields.fields[3]);
			emailTxt.SetDefaultText("#CM_GENERAL_EMAIL_ADDRESS_ENTRY");
            // Must follow SetDefaultText, since it shows the stored defaultText.
            emailTxt.ShowDefault();
            emailTxt.entryStyle = TextBox.eEntryStyles.EES_EMAIL;
			
            var pwdText = Global.FindFirst<TextBox>(formFields.fields[4]);
			pwdText.SetDefaultText("#CM_GENERAL_PASSWORD_ENTRY");
            pwdText.ShowDefault();
            pwdText.entryStyle = TextBox.eEntryStyles.EES_PASSWORD;
			
            var pwdText2 = Global.FindFirst<TextBox>(formFields.fields[5]);
			pwdText2.SetDefaultText("#CM_GENERAL_REPEAT_PASSWORD");
            pwdText2.ShowDefault();
            pwdText2.entryStyle = TextBox.eEntryStyles.EES_PASSWORD;
			
			actionButton[0].GetComponent<TextBox>().SetText("#CM_REGISTRATION_SUBMIT");
			actionButton[1].GetComponent<TextBox>().SetText("#CM_REGISTRATION_SUBMIT");

			// These have their local visualisations normally ignored as other items control them - but need these on for this form
			acceptanceFrame.GetComponent<ShowSystem>().useLocalShow    = false;			
			tAndCFrame.GetComponent<ShowSystem>().useLocalShow         = false;
			privacyPolicyFrame.GetComponent<ShowSystem>().useLocalShow = false;

        	COMRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage(analyticsRegistrationEntry);


			break;

		case BasicFormManager.eFormType.EFT_SIGN_IN:
			CoreLogger.LogDebug(this, "BASIC_FORM: Sign In setup");

			formFields.fields       = new GameObject[5];
			formFields.fields[0]    = baseFields[0];
			formFields.fields[1]    = baseFields[1];
			formFields.fields[2]    = baseFields[2];
			formFields.fields[3]    = baseFields[3];
			formFields.fields[4]    = baseFields[4];
			
			Global.FindFirst<TextBox>(formFields.fields[0]).SetText("#CM_SIGN_IN_HEADER");
			Global.FindFirst<TextBox>(formFields.fields[1]).SetText("#CM_SIGN_IN_TITLE");
			Global.FindFirst<TextBox>(formFields.fields[2]).SetText("#CM_SIGN_IN_BODY");
			
			var emailTxt2 = Global.FindFirst<TextBox>(formFields.fields[3]);
			emailTxt2.SetDefaultText("#CM_GENERAL_EMAIL_ADDRESS_ENTRY");
            emailTxt2.ShowDefault();
            emailTxt2.entryStyle = TextBox.eEntryStyles.EES_EMAIL;
			
            var pwdText2x = Global.FindFirst<TextBox>(formFields.fields[4]);
			pwdText2x.SetDefaultText("#CM_GENERAL_PASSWORD_ENTRY");
            pwdText2x.ShowDefault();
            pwdText2x.entryStyle = TextBox.eEntryStyles.EES_PASSWORD;
			
			actionButton[0].GetComponent<TextBox>().SetText("#CM_SIGN_IN_SUBMIT");
			actionButton[1].GetComponent<TextBox>().SetText("#CM_SIGN_IN_SUBMIT");

        	COMRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage(analyticsSignInEntry);


			break;

		case BasicFormManager.eFormType.EFT_ENTER_COMPETITION:
			CoreLogger.LogDebug(this, "BASIC_FORM: Enter competition setup");
			
			formFields.fields       = new GameObject[4];
			formFields.fields[0]    = baseFields[0];
			formFields.fields[1]    = baseFields[1];
			formFields.fields[2]    = baseFields[2];
			formFields.fields[3]    = baseFields[3];

			Global.FindFirst<TextBox>(formFields.fields[0]).SetText("#CM_COMPETITION_HEADER");
			Global.FindFirst<TextBox>(formFields.fields[1]).SetText("#CM_COMPETITION_TITLE");
			Global.FindFirst<TextBox>(formFields.fields[2]).SetText("#CM_COMPETITION_BODY");
			
			var emailTxt3 = Global.FindFirst<TextBox>(formFields.fields[3]);
			emailTxt3.SetDefaultText("#CM_GENERAL_EMAIL_ADDRESS_ENTRY");
            emailTxt3.ShowDefault();
            emailTxt3.entryStyle = TextBox.eEntryStyles.EES_EMAIL;
			// Called after ShowDefault: an empty stored address keeps the placeholder, otherwise
			// the address is prefilled.
			emailTxt3.SetText(Global.basketCommand.GetEmailAddress());

			actionButton[0].GetComponent<TextBox>().SetText("#CM_COMPETITION_SUBMIT");
			actionButton[1].GetComponent<TextBox>().SetText("#CM_COMPETITION_SUBMIT");

			// Shows T&C's only if there is some defined in the WebService
			tAndCFrame.GetComponent<ShowSystem>().useLocalShow = (string.IsNullOrEmpty(Global.basketEntryManager.localIc.TermsAndConditions));

        	COMRepository.GetAnalyticsCOMInstance().SendDefaultOpenPage(analyticsCompetitionEntry);
			

			break;

        default:
			CoreLogger.LogError(this, "BasicForm: Unhandled form type: " + formType);
            break;
		}
				
		foreach(GameObject gO in formFields.fields)
		{
			// Releases only this form's fields from the Show(false) applied above.
			gO.GetComponent<ShowSystem>().useLocalShow = false;
		}

		formFields.RegenerateLimits();
	}
	// ********************************************************************
	// Update is called once per frame
	void Update ()
	{
		Global.AddDebugText("BasicFormManager: " + formType + " (" + processWaitState + ")");
		switch(processWaitState)
		{
		case 0:
			// Polled only while idle, so presses during a submit are ignored.
			if(actionButton[2].GetComponent<Button>().o_released)
			{
				switch(formType)
				{
				case BasicFormManager.eFormType.EFT_REGISTRATION:

					// Opt-in is true only when the acceptance button's state is 1.
					bool optIn = (Global.FindFirst<StateButton>(acceptanceFrame).buttonState == 1);
					
					var emailTxtBox = Global.FindFirst<TextBox>(formFields.fields[3]);
					// A box still showing its placeholder returns empty text, not the hint.
					string emailTxt = emailTxtBox.GetValidText();
					
					var pwdTxtBox = Global.FindFirst<TextBox>(formFields.fields[4]);
					string pwdTxt = pwdTxtBox.GetValidText();
					
					var pwd2TxtBox = Global.FindFirst<TextBox>(formFields.fields[5]);
					string pwd2Txt = pwd2TxtBox.GetValidText();
					
                    // Email is checked first, so each press runs at most one error script.
                    if(!Global.IsValidEmail(emailTxt))
                    {
                        errorEMailAddress.Run();
                    }
					else if(pwdTxt.Length < Global.MIN_PASSWORD_LENGTH || pwdTxt.Equals(pwd2Txt) == false)
					{
						// Passwords under 6 characters or differing from the repeat are rejected:
						// "abc12" fails even when both entries match.
						CoreLogger.LogDebug(this, "Registration submit bad password: " + emailTxt);
                        errorPassword.Run();
					}
					else
					{
						CoreLogger.LogDebug(this, "Registration submit: " + emailTxt + "    OptIn:" + optIn);
						
				        // Analytics are sent when the submit starts, whatever the server result.
				        COMRepository.GetAnalyticsCOMInstance().SendRegistrationEvent("/MainMenu/Goodies/Registration/Register", emailTxt);

						SubmitRegistration(emailTxt, pwdTxt, optIn, false);
                        registrationSubmitStart.Run();
					}
					
					break;

				case BasicFormManager.eFormType.EFT_SIGN_IN:
					
					var emailTxtBox2 = Global.FindFirst<TextBox>(formFields.fields[3]);
					string emailTxt2 = emailTxtBox2.GetValidText();
					
					var pwdTxtBox2 = Global.FindFirst<TextBox>(formFields.fields[4]);
					string pwdTxt2 = pwdTxtBox2.GetValidText();
					
					if(Global.IsValidEmail(emailTxt2))
					{
				        COMRepository.GetAnalyticsCOMInstance().SendSignInEvent("/MainMenu/Goodies/Registration/SignIn", emailTxt2);

						// Sign-in reuses the registration call with no opt-in (null) and
						// isSigningIn true. The password is not length-checked here.
						SubmitRegistration(emailTxt2, pwdTxt2, null, true);
                        signInSubmitStart.Run();
					}
					else
					{
                        errorEMailAddress.Run();
					}

					break;

				case BasicFormManager.eFormType.EFT_ENTER_COMPETITION:
					
					var emailTxtBox3 = Global.FindFirst<TextBox>(formFields.fields[3]);
					string emailTxt3 = emailTxtBox3.GetValidText();
					
					if(Global.IsValidEmail(emailTxt3))
					{
				        // activeBasketId is read here for analytics and read again on the worker
				        // thread for the entry itself.
				        COMRepository.GetAnalyticsCOMInstance().SendCompetitionEntryEvent("/MainMenu/Goodies/Content/EnterCompetition", Global.basketManager.activeBasketId, emailTxt3);
				        COMRepository.GetAnalyticsCOMInstance().SendDefaultSubBaskeItemPageOpenEvent("/MainMenu/Goodies/Content/SubmitCompetition", Global.basketManager.activeBasketId);

						SubmitCompetition(emailTxt3);
		                enterCompetitionStart.Run();
					}
					else
					{
                        errorEMailAddress.Run();
					}
					
					break;

				}
			}
			break;
			
		case 1:
			break;

		case 2:
			switch(formType)
			{
			case BasicFormManager.eFormType.EFT_REGISTRATION:
				
				// Checked before processSuccess, because a thrown call leaves processSuccess
				// holding the previous attempt's value.
				if(exceptionFound)
				{
					CoreLogger.LogWarning(this, "Registration EXCEPTION");
					registrationSubmitException.Run();
				}
	            else if(processSuccess)
                {
                    // The entry page is refreshed before the success script runs.
                    Global.basketEntryManager.InitialisePage(Global.basketEntryManager.localIc);

					registrationSubmitSuccess.Run();
                }
                else
				{
					CoreLogger.LogWarning(this, "Registration ERROR");
                    registrationSubmitError.Run();
				}
				
				break;

			case BasicFormManager.eFormType.EFT_SIGN_IN:
				
				if(exceptionFound)
				{
					CoreLogger.LogWarning(this, "SignIn EXCEPTION");
					signInSubmitException.Run();
				}
	            else
                if(processSuccess)
                {
                    Global.basketEntryManager.InitialisePage(Global.basketEntryManager.localIc);

					signInSubmitSuccess.Run();
                }
				else
				{
					CoreLogger.LogWarning(this, "SignIn ERROR");
		            signInSubmitError.Run();
				}
				
				break;

			case BasicFormManager.eFormType.EFT_ENTER_COMPETITION:
				
				if(exceptionFound)
				{
					CoreLogger.LogWarning(this, "Competition EXCEPTION");
					enterCompetitionException.Run();
				}
	            else if(processSuccess)
                {
                    Global.basketEntryManager.InitialisePage(Global.basketEntryManager.localIc);

					enterCompetitionSuccess.Run();
                }
				else
				{
					CoreLogger.LogWarning(this, "Competition ERROR");
					enterCompetitionError.Run();
				}

                break;

			default:
				CoreLogger.LogError(this, "BasicFormManager: Unhandled process end type: " + formType);
				break;
			}
						
			// Back to idle so the button is polled again; each result is handled only once.
			processWaitState = 0;
			break;
		}
	}
	// ********************************************************************
	private void SubmitRegistration(string emailAddress, string password, bool? optIn, bool isSigningIn)
	{
		// Set before the thread starts so Update stops polling the button straight away.
		processWaitState = 1;
		System.Threading.Thread thread = new System.Threading.Thread(delegate() 
		                                                             { 
			                                                         	// Runs off the main thread, where Unity objects
			                                                         	// cannot be used. Results reach Update only through
			                                                         	// the state fields.
			                                                         	Inner_SubmitRegistration(emailAddress, password, optIn, isSigningIn); 
		                                                             });
		thread.Start();
	}
	// ********************************************************************
	private void Inner_SubmitRegistration(string emailAddress, string password, bool? optIn, bool isSigningIn)
	{
		// Cleared for each attempt, while processSuccess is not; this is why exceptionFound wins
		// in Update.
		exceptionFound = false;
		try
		{
			processSuccess = Global.basketCommand.RegisterWithEmail(emailAddress, password, optIn, isSigningIn);
		}
		catch(ApplicationException)
		{
			exceptionFound = true;
		}
		
		// Set last so the result fields are written before Update sees state 2.
		processWaitState = 2;
	}
	// ********************************************************************
	private void SubmitCompetition(string emailAddress)
	{
		processWaitState = 1;
		System.Threading.Thread thread = new System.Threading.Thread(delegate() 
		                                                             { 
			                                                         	Inner_SubmitCompetition(emailAddress); 
		                                                             });
		thread.Start();
	}
	// ********************************************************************
	private void Inner_SubmitCompetition(string emailAddress)
	{
		exceptionFound = false;
		try
		{
			// activeBasketId is read when the worker runs, not when the button was pressed.
			processSuccess = Global.basketCommand.EnterCompetition(Global.basketManager.activeBasketId, emailAddress);
		}
		catch(ApplicationException)
		{
			exceptionFound = true;
		}
		
		processWaitState = 2;
	}
}

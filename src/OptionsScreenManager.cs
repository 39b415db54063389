/*
 * Lays out the options page. Each frame until it is done, it reads which of the six entries the
 * options configuration enables, stacks the enabled ones at a fixed spacing and hides the rest. It
 * stops once every entry's ShowSystem reports it is initialised.
 */
using UnityEngine;
using TaldeVex.Backend.Com;

public class OptionsScreenManager : MonoBehaviour {
		
	//					OBJ REFS 					 //
	public GameObject[] entries = new GameObject[NUM_ENTRIES];
	//=========================================//

	private const int NUM_ENTRIES = 6;
	//============================================//

	//					MEMBERS 			//
	private bool initialized = false;
	private bool[] showEntry = new bool[NUM_ENTRIES];

	public float separationPerc = 10;
	//============================================//

	// Update is called once per frame
	void Update () 
	{
		if (!initialized)
		{
			PopulateShowEntryFromConfig();
			SetPageElementPositions();
			if (SetPageElementVisibility())
				initialized = true;
		}
	}	
	
	private void SetPageElementPositions()
	{
		// Position entries
		int vertPosCounter = 0;
		// The k-th shown entry is offset by k spacing units from entries[0]; with entries 0, 2 and
		// 3 shown, they take offsets 0, 1 and 2.
		float sepPercUnit = PercentagePosition.GetPercentagePositionY(50+separationPerc);
		// showEntry has six slots and is indexed with the same i, so entries must hold no more
		// than six objects.
		for (int i = 0; i < entries.Length; i++)
		{
			if (showEntry[i])
			{
				entries[i].transform.position = new Vector3(entries[0].transform.position.x, 
                                                            entries[0].transform.position.y + (sepPercUnit*vertPosCounter),
                                                            entries[i].transform.position.z);
				vertPosCounter += 1;
			}
		}
	}


	private bool SetPageElementVisibility()
	{
		for (int i = 0; i < entries.Length; i++)
		{
			// Returning early leaves the later entries untouched; Update retries the whole layout
			// on the next frame.
			if (!entries[i].GetComponent<ShowSystem>().Initialised)
				return false;

            entries[i].GetComponent<ShowSystem>().SetLocalShowRecursive(!showEntry[i]);

			if (!showEntry[i])
				entries[i].GetComponent<ShowSystem>().LocalShow(false);
		}
		return true;

	}
	
	private void PopulateShowEntryFromConfig()
	{
		OptionsCOM options = COMRepository.GetOptionsCOMInstance();
		showEntry[0] = options.SettingsEnabled;
		showEntry[1] = options.SendToFriendEnabled;
		showEntry[2] = options.HelpEnabled;
		showEntry[3] = options.TsAndCsEnabled;
		showEntry[4] = options.CreditsEnabled;
		showEntry[5] = options.PrivacyPolicyEnabled;
	}
}

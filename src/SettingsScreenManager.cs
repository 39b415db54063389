using TaldeVex.Backend.Com;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using UnityEngine;

/// <summary>
/// Drives the settings page. Index 0 is sound, 1 is vibration and 2 is app wake-up. That index is
/// shared across entries, entriesButtons and showEntry, so the three arrays must stay the same
/// length and order.
/// </summary>
public class SettingsScreenManager : MonoBehaviour
{
    public float separationPerc; //0 of 1
    public GameObject[] entries = new GameObject[ 3 ];
    public GameObject[] entriesButtons = new GameObject[ 3 ];
    public bool[] showEntry = new bool[ 3 ];

    private bool initialized;
    private Settings settings;

    /**
     * Method is called on startup when this game object can be found in the 
     * scene. <p>
     * 
     * A static instance is registered that can be globally accessed. If one 
     * is already registered, this game object is destroyed.
     */
    private void Awake() {

        if (Global.settingsScreenManager != null) {
            DestroyObject( gameObject );
        }
        else {
            Global.settingsScreenManager = this;
        }
    }

    public void StartSettingsPage() {
        SetPageElementVisibility();
    }

    /**
     * Method called every frame to handle events. <p>
     * 
     * It checks if the initialization is run in which case it determines 
     * if it has to handle that. Update loop will eventually initialize the 
     * page. Until then no other processing is done. <p>
     * 
     * When the page is completely initialized. The methods for handling such 
     * things are called to properly display the settings window.
     */
    private void Update() {
        if( !initialized ) {

            // lets check if the showsystems have initialized
            bool showSystemsStillInitializing = false;
            for( int i = 0; i < entries.Length; i++ ) {
                // Entries without a ShowSystem do not hold up this first check.
                if( entries[ i ].GetComponent<ShowSystem>() && ( ! entries[ i ].GetComponent<ShowSystem>().Initialised ) ){
                    showSystemsStillInitializing = true;
                }
            }

            if( !showSystemsStillInitializing ) {
                // last thing to do is to check if the main loading has finished and that the settings page has loaded
                if( Global.controlCOM.finishedMainLoading < 1 || !PageElementsInitialised() ){
                    return;
                }

                // showEntry must be filled from config before the layout and visibility passes
                // below, because both read it.
                PopulateShowEntryFromConfig();
                // This copy is the baseline that PersistSettingsIfChanged compares against. It is
                // only set once initialization reaches this point.
                settings = COMRepository.GetSettingsCOMInstance().GetSettings();

                UpdateToggleButtonStates( settings );

                SetPageElementPositions();
                SetPageElementVisibility();

                initialized = true;
            }
        }
    }

    void OnApplicationQuit() {
        PersistSettingsIfChanged();
    }

    private void SetPageElementPositions() {
        int processed = 0; // Number of processed elements

        // The value is negative so visible entries stack downward from entries[0]. With a 50 px
        // separation, the second visible entry sits at y-50 and the third at y-100.
        float elementSeparationInPixels = - PercentagePosition.GetPercentagePositionSizeY( separationPerc );
        // We check all entries
        for( int i = 0; i < entries.Length; i++ ) {
            // Hidden entries take no slot, so the visible ones close up without gaps.
            if( showEntry[ i ] ) {
                // Every entry is placed relative to entries[0]. When entries[0] is visible it gets
                // processed 0 and stays where it is.
                entries[ i ].transform.position = new Vector3( entries[ 0 ].transform.position.x,
                        entries[ 0 ].transform.position.y + ( elementSeparationInPixels ) * processed,
                        entries[ 0 ].transform.position.z );
                processed++;
            }
        }

    }

    /**
     * Method which sets all the visibilities for all the page elements. <p>
     * 
     * It checks the corresponding booleans to determine if the element is 
     * visible or not.
     */
    private void SetPageElementVisibility() {
        for( int i = 0; i < entries.Length; i++ ) {
            // As we have the logical variable show and we are using the boolean useLocalShow that hides at start, node to use opposite vales.
            if( entries[ i ].GetComponent<ShowSystem>() ) {
                entries[ i ].GetComponent<ShowSystem>().useLocalShow = !showEntry[ i ];
            }
        }
    }

    private bool PageElementsInitialised() {

        for( int i = 0; i < entries.Length; i++ ) {
            if( entries[ i ].GetComponent<ShowSystem>() && !entries[ i ].GetComponent<ShowSystem>().Initialised ) {
                return false;
            }
        }

        return true;
    }

    private void PopulateShowEntryFromConfig() {
        showEntry[ 0 ] = COMRepository.GetSettingsCOMInstance().SoundEnabled;
        showEntry[ 1 ] = COMRepository.GetSettingsCOMInstance().VibrateEnabled;
        showEntry[ 2 ] = COMRepository.GetSettingsCOMInstance().AppWakeupEnabled;
    }

    private void UpdateToggleButtonStates( Settings settings ) {
        entriesButtons[ 0 ].GetComponent<StateButton>().StartState( GetStateIndex( settings.SoundOn ) );
        entriesButtons[ 1 ].GetComponent<StateButton>().StartState( GetStateIndex( settings.VibrateOn ) );
        entriesButtons[ 2 ].GetComponent<StateButton>().StartState( GetStateIndex( settings.AppWakeupOn ) );
    }

    /// <summary>
    /// A button state of 1 means on and 0 means off. GetState reads any index other than 1 as off.
    /// </summary>
    private int GetStateIndex( bool state ) {
        if( state ) {
            return 1;
        } else {
            return 0;
        }
    }

    private bool GetState( int stateIndex ) {
        return stateIndex == 1;
    }

    private Settings GetCurrentSettings() {
        return new Settings() {
            SoundOn = GetState( entriesButtons[ 0 ].GetComponent<StateButton>().buttonState ),

            VibrateOn = GetState( entriesButtons[ 1 ].GetComponent<StateButton>().buttonState ),

            AppWakeupOn = GetState( entriesButtons[ 2 ].GetComponent<StateButton>().buttonState ),

        };
    }

    /**
     * A method that compares the current saved settings and only saves 
     * new settings if there are were some changes. One reason for this is 
     * a performance gain. Saving settings frequently can mean quite a few 
     * SD card accesses which we should avoid. This method can be called 
     * whenever some setting has been changed to save.
     */
    public void PersistSettingsIfChanged() {
        // Without a baseline the page never initialized, so the buttons hold no real settings.
        if( settings == null ) {
            return;
        }
        // The new values come from the on-screen button states, not from the config.
        Settings newSettings = GetCurrentSettings();

        CoreLogger.LogWarning(this, "Saving settings: " + newSettings.SoundOn + "   " + newSettings.VibrateOn + "    " + newSettings.AppWakeupOn);

        //the settings object can equal itself
        if( !settings.Equals( newSettings ) ) {
            settings = newSettings;
            PersistSettings();
        }
    }

    private void PersistSettings() {
        COMRepository.GetSettingsCOMInstance().SetSettings( settings );
    }
}

using System.Collections.Generic;
using System;
using TaldeVex.Core.Tools;
using TaldeVex.Core.Controller;
using UnityEngine;

public class TextManager : MonoBehaviour
{

    /** If set this will produce a lot of debug messages */
    private bool verbose = false;

    Dictionary<string, string>[] textDatabase = new Dictionary<string, string>[Global.MAX_NUM_LANGUAGES];
    [HideInInspector]
    public int globalFontIndex = 0;

    /**
     * Method is called on startup when this game object can be found in the 
     * scene. <p>
     * 
     * A static instance is registered that can be globally accessed. If one 
     * is already registered, this game object is destroyed.
     */
    private void Awake() {

        if( Global.textManager != null ) {
            DestroyObject( gameObject );
        }
        else {
            Global.textManager = this;
        }
    }

    /**
      * Method called on startup after Awake to start the page element.
      */
    private void Start() {

        Initialise();
    }

    /**
     * Setup the basic attributes for text language and database.
     */
    private void Initialise() {
        for( int i = 0; i < textDatabase.Length; i++ ) {
            textDatabase[ i ] = new Dictionary<string, string>();
        }

        LoadTextDatabase();
        SetLanguage();
    }

    /**
     * Loads the available text database.
     */
    private void LoadTextDatabase() {
        //atm, games must re-specify their own text databases.
        // load the language database
        LoadText( Global.TEXT_DATABASE_FILENAME );
#if (!UNITY_EDITOR && !UNITY_STANDALONE_WIN)        

        // Reload translated string
        LoadText( Global.LOCAL_TEXT_DATABASE_FILENAME );

#endif

    }

    /**
     * Loads the text database from the resources.
     * 
     * @param filename The name of the text file to load.
     */
    private void LoadText( string filename ) {
        // Load file from Resources, this is a scratch game so we need to overload the loading directory
        TextAsset txt = (TextAsset)Resources.Load( filename, typeof( TextAsset ) );
        if( !txt ) {
            CoreLogger.LogError( this, "Could not find language database." );
            return;
        }

        int maxSpots = 0;

        //Split the file into 'lines', then proccess the lines.  Here, we will build the dictionary for text strings.
        foreach( string line in txt.text.Split( new string[]{ "\n" }, StringSplitOptions.RemoveEmptyEntries ) ) {
            if( verbose ) {
                CoreLogger.LogDebug( this, "TXT: " + line );
            }

            string[] exCollumns = line.Split( new string[]{ "\t" }, StringSplitOptions.None );

            if( exCollumns[ 0 ].Length > 0 ) {
                for( int i = 2; i < exCollumns.Length; i++ ) {
                    if( i - 2 < textDatabase.Length ) {
                        //trim off the leading and trailing quotes from the string.
                        string contentString = exCollumns[ i ];
                        contentString = contentString.TrimStart( new char[]{ '"' } );
                        contentString = contentString.TrimEnd( new char[]{ '"' } );
                        contentString = contentString.Replace( "\\n", "\n" );

                        if( verbose ) {
                            CoreLogger.LogDebug( this, "Entry: [" + ( i - 2 ) + "][\"" + exCollumns[ 0 ].ToUpper() + "\"]= \"" + contentString + "\"" );
                        }

                        if( textDatabase[ i - 2 ].ContainsKey( exCollumns[ 0 ].ToUpper() ) ) {
                            CoreLogger.LogDebug( this, "Text key replaced: " + exCollumns[ 0 ].ToUpper() + " in language " + i );
                        }
                        textDatabase[ i - 2 ][ exCollumns[ 0 ].ToUpper() ] = contentString;
                    }
                    else {
                        CoreLogger.LogDebug( this, "Too many languages in language file. Shorten language or increase game maximum limit" );
                    }
                }
            }

            if( maxSpots < exCollumns.Length - 2 ) {
                maxSpots = exCollumns.Length - 2;
            }
        }
        CoreLogger.LogDebug( this, "Text database loaded. Found " + textDatabase[ 0 ].Count + " strings over " + maxSpots + " languages." );
    }

    /**
     * getText
     * 
     * @param inputString The key to search in the text database.
     * @return The text with the specific key or the key itself if not found.
     */
    public string GetText( string inputString ) {
        //Add a check to make sure we were passed a string immediately
        if( inputString.Length == 0 || inputString[0] != '#' ) return inputString;

        if( !textDatabase[ Global.currentLanguage ].ContainsKey( inputString.ToUpper() ) ) {
            if( Global.debugLogging ) return "[*] " + inputString;
            else return inputString;
        }
        return textDatabase[ Global.currentLanguage ][ inputString.ToUpper() ];
    }

    /**
     * Selects the language for the database.
     */
    private void SetLanguage() {
        if( ControllerRepository.GetCoreControllerInstance().languageName.Length > 0 ) {
            CoreLogger.LogDebug( this, "Language line:" + ControllerRepository.GetCoreControllerInstance().languageName );
            for( int i = 0; i < textDatabase.Length; i++ ) {
                if( textDatabase[ i ].ContainsKey( "LANGUAGENAME" ) && textDatabase[ i ][ "LANGUAGENAME" ].ToUpper() == ControllerRepository.GetCoreControllerInstance().languageName.ToUpper() ) {
                    CoreLogger.LogDebug( this, "Selected [" + ControllerRepository.GetCoreControllerInstance().languageName + "] = " + i );
                    Global.currentLanguage = i;
                    return;
                }
            }
        }
        CoreLogger.LogDebug( this, "Failed to set language from config.txt. Entry was: \"" + ControllerRepository.GetCoreControllerInstance().languageName + "\"" );
    }
}

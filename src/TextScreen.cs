/*
 * Fills a shared FieldManager with a title and a set of fields, then fades them in once they are
 * ready. SetTextEx first dismantles the previous content, places either supplied objects or new
 * text boxes made from a prefab, and sets needShowing; Update then polls each field's ShowSystem
 * every frame and, once all report Initialised, regenerates the manager's limits and starts the
 * fade. The first string is the title, and string i+1 belongs to field i.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class TextScreen : MonoBehaviour
{
    public GameObject titleText;
    public GameObject mainTextPrefab;
    public FieldManager fieldManager;
    public float defaultFadeInTime; // if zero, defaults to AnimationTime
    private bool needShowing;

    private void Awake() {

        if( Global.textScreen != null ) {
            DestroyObject( gameObject );
        }
        else {
            Global.textScreen = this;
        }
    }

    public void SetText( string title, string body ) {
        // A single null slot makes SetTextEx build one text box holding the body string.
        GameObject[] arr = new GameObject[ 1 ];
        string[] str = new string[ 2 ] { title, body };

        SetTextEx( arr, str );
    }
    public void SetTextEx( GameObject[] objects, string[] strings ) {
        SetTextEx( objects, strings, null );
    }
    public void SetTextEx( GameObject[] objects, string[] strings, TextAlignment? align ) {
        // Fields holding a TextBox came from the prefab and are destroyed; other objects were
        // supplied by callers and are only detached.
        foreach( GameObject field in fieldManager.fields ) {
            if( field.GetComponent<TextBox>() != null ) {
                DestroyObject( field );
            }
            else {
                // Writing the old local position back after unparenting leaves the object at those
                // coordinates in world space.
                Vector3 tempPos = field.transform.localPosition;

                field.transform.parent = null;
                field.transform.localPosition = tempPos;
            }
        }
        fieldManager.fields = new GameObject[ objects.Length ];

        titleText.GetComponent<TextBox>().SetText( strings[ 0 ] );

        for( int i = 0; i < objects.Length; i++ ) {
            if( objects[ i ] != null ) {
                fieldManager.fields[ i ] = objects[ i ];

                Vector3 tempPos = fieldManager.fields[ i ].transform.localPosition;

                fieldManager.fields[ i ].transform.parent = fieldManager.transform;
                fieldManager.fields[ i ].transform.localPosition = tempPos;
                CoreLogger.LogDebug( this, "Adding Object (" + objects[ i ].name + ") to field manager: " + fieldManager.name );
            }
            else if( strings.Length > i + 1 ) {
                // Used only when slot i has no object; for example strings {title, a, b} with
                // objects {null, null} create two boxes holding a and b.
                fieldManager.fields[ i ] = Instantiate( mainTextPrefab, fieldManager.transform.position, mainTextPrefab.transform.rotation ) as GameObject;
                fieldManager.fields[ i ].transform.parent = fieldManager.transform;
                fieldManager.fields[ i ].GetComponent<TextBox>().SetText( strings[ i + 1 ] );

                if( align != null ) {
                    fieldManager.fields[ i ].GetComponent<TextBox>().SetAlignment( align.Value );
                }
                CoreLogger.LogDebug( this, "Adding string \"" + strings[ i + 1 ] + "\" to field manager: " + fieldManager.name );
            }
            else {
                // The slot is left null in fields.
                CoreLogger.LogError( this, "Missing field in an extended TextScreen (Index: " + i + ")" );
            }
        }

        fieldManager.GetComponent<ShowSystem>().ShowSingle( true, false );

        needShowing = true;
    }

    private void HideAllFields() {
        foreach( GameObject gameObject in fieldManager.fields ) {
            gameObject.GetComponent<ShowSystem>().Show( false );
        }
    }

    /**
     * Method called on startup after Awake to start the page element.
     */
    private void Start() {

    }

    private void Update() {
        // Set by SetTextEx and cleared only after every field has started fading in.
        if( needShowing ) {
            bool allInitialised = true;
            foreach( GameObject gameObject in fieldManager.fields ) {
                if( !( gameObject.GetComponent<ShowSystem>().Initialised ) ) {
                    allInitialised = false;
                }
            }
            if( allInitialised ) {
                // Limits are rebuilt only once every field has initialised, just before they are
                // shown.
                fieldManager.RegenerateLimits();
                foreach( GameObject gameObject in fieldManager.fields ) {
                    gameObject.GetComponent<ShowSystem>().Show( true, ShowSystem.eRevealStyle.ERS_FADE, false, defaultFadeInTime );
                }
                needShowing = false;
                CoreLogger.LogWarning( this, "TextScreen shown" );
            }
        }
        else {
            Global.AddDebugText( "Waiting to show TextScreen elements" );
        }
    }
}

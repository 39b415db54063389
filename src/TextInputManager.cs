/*
 * Draws an invisible text field over a percentage-positioned element and copies what the user
 * types into a child TextBox, which does the visible rendering. Start gathers the style, the child
 * box and the percentage rectangle; OnGUI recomputes the pixel rectangle every pass so it follows
 * the screen size.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

public class TextInputManager : MonoBehaviour
{

    public string inputText = string.Empty;
    private GUIStyle style;
    private Vector3 parentScale;

    private Rect rect;

    private TextBox childText;

    private Rect percentagePosition;
    private bool usesPercentagePositioning;

    // Set the GUI before the first frame
    void Start() {

        style = new GUIStyle();

        // Fully transparent text, so only the child TextBox's copy of the input shows.
        style.normal.textColor = new Color( 0.0f, 0.0f, 0.0f, 0.0f );

        style.fontSize = Screen.height * 7 / 100;
        style.alignment = TextAnchor.MiddleLeft;

        childText = this.GetComponentInChildren<TextBox>();

        // Without either component usesPercentagePositioning stays false and OnGUI draws nothing.
        if( transform.GetComponent<PercentagePosition>() ) {
            percentagePosition = transform.GetComponent<PercentagePosition>().percentagePosition;
            usesPercentagePositioning = true;
        } else if( transform.GetComponent<PatchGenerator>() ) {
            percentagePosition = transform.GetComponent<PatchGenerator>().percentagePosition;
            usesPercentagePositioning = true;
        }

        // Needs both a parent and a grandparent transform, otherwise this line throws.
        parentScale = transform.parent.parent.localScale;


    }

    void Update() {
    }

    void OnGUI() {
        if( usesPercentagePositioning ) {
            // Percentages become pixels, with a fixed 4.5 pixel nudge to the right.
            rect = new Rect( ( Screen.width ) * percentagePosition.x / 100.0f + ( 4.5f ),
                            ( Screen.height ) * percentagePosition.y / 100.0f,
                           ( Screen.width ) * percentagePosition.width / 100.0f,
                           ( Screen.height ) * percentagePosition.height / 100.0f );
            // Font is half the field height: a 10 percent height on a 1080 pixel screen gives 108
            // pixels, so size 54, which is also passed on to the child box.
            style.fontSize = (int)( ( Screen.height ) * percentagePosition.height / 100 / 2.0f );

            // Input is capped at 25 characters.
            inputText = GUI.TextField( rect, inputText, 25, style );
            childText.tbFontSize = style.fontSize;
            childText.useGUILayout = true;
            childText.TbText = inputText;

        }
    }

    bool IsFocused() {
        bool returnBool = false;
        Ray ray;
        // Objects on the HUD layer are hit-tested with the HUD camera, others with the main
        // camera.
        if( gameObject.layer == Global.HUD_LAYER ){
            ray = Global.hudCameraObj.ScreenPointToRay( Input.mousePosition );
        }
        else if( Global.mainCamera ){
            ray = Global.mainCamera.GetComponent<Camera>().ScreenPointToRay( Input.mousePosition );
        }
        else {
            CoreLogger.LogError( this, "No main camera set for this button: " + this.name );
            return false;
        }
        RaycastHit hit = new RaycastHit();

        // True only in the frame Fire1 goes down while the pointer ray hits this collider within
        // 1000 units.
        if( collider.Raycast( ray, out hit, 1000.0f ) ) {
            if( Input.GetButtonDown( "Fire1" ) ) {
                Debug.LogError( "mouse pressed" );
                returnBool = true;
            }
        }
        return returnBool;
    }

}

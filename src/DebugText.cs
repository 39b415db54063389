/*
 * Builds a debug overlay every frame. LateUpdate gathers status flags, optionally every global
 * bool, float and string from LocalGlobal.data, and then the text other code added through
 * newText; it writes the result to the GUIText and to guiLocalText. OnGUI draws the same string
 * again. Start stores the GUIText in Global.debugText and shows the object only when
 * Global.debugDrawing is set.
 */
using UnityEngine;

public class DebugText : MonoBehaviour
{
    /// <summary>
    /// LateUpdate shows this once and then clears it, so text must be added again every frame to
    /// stay on screen.
    /// </summary>
    public string newText;
    public string guiLocalText;
    public bool showGlobals = true;

    // Use this for initialization
    void Start()
    {
        Global.debugText = GetComponent<GUIText>();
        gameObject.SetActive(Global.debugDrawing);
    }

    void Update()
    {
        // G toggles the global listing, but only in debug mode.
        if ((Global.debugMode == true && Input.GetKeyDown(KeyCode.G) == true))
        {
            showGlobals = !showGlobals;
        }
    }

    void LateUpdate()
    {
        string debugString = string.Empty;

        if (LocalGlobal.forceError)
        {
            debugString += "**************  FORCE ERROR  **************" + "\n";
        }

        if (Global.iPhoneTest)
        {
            debugString += "   ---  FORCED IPHONE MODE ---" + "\n";
        }

        if (showGlobals && LocalGlobal.data)
        {
            for (int i = 0; i < (int)GlobalData.eGBools.EGBOOL_NUM; i++)
            {
                debugString += ((GlobalData.eGBools)i) + " = " + LocalGlobal.data.globalBools[i] + "\n";
            }

            for (int i = 0; i < (int)GlobalData.eGFloats.EGFLOAT_NUM; i++)
            {
                if (LocalGlobal.data.globalFloats[i] == null)
                    continue;

                // The pixel scale entry is left out of the listing.
                if (i == (int)GlobalData.eGFloats.EGFLOAT_PIXEL_SCALE)
                    continue;

                debugString += ((GlobalData.eGFloats)i) + " = " + LocalGlobal.data.globalFloats[i] + "\n";
            }

            for (int i = 0; i < (int)GlobalData.eGStrings.EGSTRING_NUM; i++)
            {
                debugString += ((GlobalData.eGStrings)i) + " = " + LocalGlobal.data.globalStrings[i] + "\n";
            }

            debugString += "\n";
        }

        guiLocalText = debugString + newText;
        GetComponent<GUIText>().text = guiLocalText;
        newText = string.Empty;
    }

    // Draw text on the screen. 
    void OnGUI()
    {
        // Drawing the text one pixel down and right in black first gives the yellow text a drop
        // shadow.
        GUI.color = Color.black;
        GUI.Label(new Rect(1, 1, Screen.width, Screen.height), guiLocalText);

        GUI.color = Color.yellow;
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), guiLocalText);

        // Restoring white keeps later GUI drawing from being tinted.
        GUI.color = Color.white;
    }
}

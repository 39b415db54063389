/*
 * Offers developer shortcuts: a vertical list of on-screen buttons, drawn while the backend's
 * showTestButtons flag is set and each running an assigned Script, plus left-Alt digit keys that
 * fire audio-cue test triggers. Start converts the layout to pixels once, and OnGUI reuses it
 * every pass.
 */
using UnityEngine;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;

public class TestButtons : MonoBehaviour
{

    [System.Serializable]
    public class TestButton
    {
        public string buttonText;
        public Script buttonScript;
    }
    public TestButton[] buttons;

    /// <summary>
    /// Given in percent of the screen until Start converts it to pixels.
    /// </summary>
    public Rect firstPos = new Rect( 0, 0, 30, 8 );


    void Start() {
        // Example: the default 30 by 8 percent on a 1920x1080 screen gives a 576 by 86.4 pixel
        // button at the top left; later screen size changes are not picked up.
        firstPos = new Rect( firstPos.x * 0.01f * Screen.width,
                        firstPos.y * 0.01f * Screen.height,
                        firstPos.width * 0.01f * Screen.width,
                        firstPos.height * 0.01f * Screen.height );
    }

    void Update() {
        // GetKeyDown fires each cue once per press, not every frame Alt is held.
        if( Input.GetKey( KeyCode.LeftAlt ) ) {
            if( Input.GetKeyDown( KeyCode.Alpha1 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "100", 0 );
            }
            if( Input.GetKeyDown( KeyCode.Alpha2 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "101", 0 );
            }
            if( Input.GetKeyDown( KeyCode.Alpha4 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "102", 0 );
            }
            if( Input.GetKeyDown( KeyCode.Alpha5 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "103", 0 );
            }
            if( Input.GetKeyDown( KeyCode.Alpha6 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "104", 0 );
            }
            if( Input.GetKeyDown( KeyCode.Alpha7 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "105", 0 );
            }
            if( Input.GetKeyDown( KeyCode.Alpha9 ) ) {
                ControllerRepository.GetSoundCueControllerInstance().TestTrigger( TriggerType.AUDIOCUE, "109", 0 );
            }
        }
    }

    public void OnGUI() {
        if( Global.backendCOM.showTestButtons ) {
            for( int i = 0; i < buttons.Length; i++ ) {
                Rect buttonPos = firstPos;
                // Each button sits one button height below the previous, so 86.4 pixel buttons put
                // the third at y 172.8.
                buttonPos.y += ( buttonPos.height * i );// offset y position
                if( GUI.Button( buttonPos, buttons[ i ].buttonText ) ) {
                    buttons[ i ].buttonScript.Run();
                    // One click hides the whole list.
                    Global.backendCOM.showTestButtons = false;
                }
            }
        }
    }
}

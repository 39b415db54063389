/*
 * Holds the top-up page's info text, its TopupType, two text-entry objects and four Scripts that
 * animate the page in and out; showing, hiding and fading just run those Scripts. Only the first
 * instance registers globally and caches the TextBox found under each entry; a duplicate is
 * destroyed and caches nothing.
 */
using UnityEngine;
using TaldeVex.Domain.Model;
public class TopupScreenManager : MonoBehaviour
{
    public Script showScript;
    public Script hideScript;
    public Script fadeInScript;
    public Script fadeOutScript;

    //Top middle
    public GameObject textEntry1;
    public GameObject textEntry2;

    public GameObject infoTextItem;
    /// <summary>
    /// Set from the inspector, by UpdatePage or through the TopupType property.
    /// </summary>
    public TopupType topupType;

    private TextBox textBox1;
    private TextBox textBox2;

    private void Awake() {

        if( Global.topupScreenManager != null ) {
            DestroyObject( gameObject );
        }
        else {
            Global.topupScreenManager = this;

            //fetch reference to the textbox scripts
            if( textEntry1 != null ) {
                // Searched among children, so a TextBox anywhere under the entry object counts.
                textBox1 = textEntry1.GetComponentInChildren<TextBox>();
            }

            if( textEntry2 != null ) {
                textBox2 = textEntry2.GetComponentInChildren<TextBox>();
            }
        }
    }

    /// <summary>
    /// Replaces the info text and the top-up type together.
    /// </summary>
    public void UpdatePage( string infoText, TopupType topupType ) {
        infoTextItem.GetComponent<TextBox>().TbText = infoText;
        this.topupType = topupType;
    }

    /// <summary>
    /// Shows the payment option page using animations
    /// </summary>
    public void ShowPaymentOptions() {
        showScript.Run();
    }

    /// <summary>
    /// Hides the payment option page using animations
    /// </summary>
    public void HidePaymentOptions() {
        hideScript.Run();
    }

    /// <summary>
    /// Fades in the payment option page as a patch
    /// </summary>
    public void FadeInPaymentOptions() {
        fadeInScript.Run();
    }

    /// <summary>
    /// Fades out the payment option page as a patch
    /// </summary>
    public void FadeOutPaymentOptions() {
        fadeOutScript.Run();
    }

    /// <summary>
    /// Null when the entry or its TextBox was not found in Awake, so callers must check before
    /// using the text.
    /// </summary>
    public string GetText1 {
        get {
            if( textBox1 != null ) {
                return textBox1.TbText;
            }
            return null;
        }
    }

    // Returns the text field 2
    public string GetText2 {
        get {
            if( textBox2 != null ) {
                return textBox2.TbText;
            }
            return null;
        }
    }

    /// <summary>
    /// Clears all text entries
    /// </summary>
    public void ResetTextEntries() {
        if( textBox1 != null ) {
            textBox1.TbText = string.Empty;
        }

        // A TextInputManager copies its inputText into its child TextBox on each GUI pass, so that
        // value is cleared too, or the old text would be written back.
        if( textEntry1 != null && textEntry1.GetComponent<TextInputManager>() ) {
            textEntry1.GetComponent<TextInputManager>().inputText = string.Empty;
        }

        if( textBox2 != null ) {
            textBox2.TbText = string.Empty;
        }

        if( textEntry2 != null && textEntry2.GetComponent<TextInputManager>() ) {
            textEntry2.GetComponent<TextInputManager>().inputText = string.Empty;
        }
    }

    /// <summary>
    /// Read-only access to the inspector-assigned Scripts, which are the same ones the show, hide
    /// and fade methods run.
    /// </summary>
    public Script ShowScript {
        get { return showScript; }
    }

    public Script HideScript {
        get { return hideScript; }
    }

    public Script FadeInScript {
        get { return fadeInScript; }
    }

    public Script FadeOutScript {
        get { return fadeOutScript; }
    }

    public TopupType TopupType {
        get { return topupType; }
        set { this.topupType = value; }
    }
}

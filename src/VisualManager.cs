using UnityEngine;

/// <summary>
/// Base class with no-op defaults for each game's VisualManager to override. Durations default to
/// 0.
/// </summary>
public class VisualManager : MonoBehaviour
{
    /**
   * Method is called on startup when this game object can be found in the 
   * scene. <p>
   * 
   * A static instance is registered that can be globally accessed. If one 
   * is already registered, this game object is destroyed.
   */
    private void Awake() {

        if( Global.visualManager != null ) {
            DestroyObject( gameObject );
        }
        else {
            Global.visualManager = this;
        }
    }


    /**
      * Method called on startup after Awake to start the page element.
      */
    public virtual void Start() { }

    private void Update() {
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual void OnDemand_StartIntro() {
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual void OnDemand_SetTimerDisplay( float time ) {
    }

    public virtual void OnDemand_ShowTimeUp( bool show ) {
    }

    public virtual void OnDemand_ShowTimer( bool show ) {
    }

    public virtual void OnDemand_UpdateGetReady( float time ) {

    }

    /// <summary>
    /// -1 means there is no selection.
    /// </summary>
    public virtual int OnDemand_GetSelection() {
        return -1;// this test has no aspect of selecting
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual bool OnDemand_SelectSquare( int button ) {
        // Returning false means no square was selected.
        return false;
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual float OnDemand_GetQuestionReturnTime() {
        return 0f;
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual float OnDemand_GetGameOverDuration() {
        return 0f;
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual float OnDemand_GetGameOverReportDuration() {
        return 0f;
    }

    // This method is over ridden in the VisualManager for each game.
    public virtual float OnDemand_GetGameDuration() {
        return 0f;
    }

    public virtual void OnDemand_StartReportResult() { }

    public virtual void OnDemand_StartQuestion() { }

    public virtual void OnDemand_StartReportScore() { }

    public virtual void OnDemandSym_StartReportResult() { }

    public virtual float OnDemandSym_GetGameOverReportDuration() {
        return 0f;
    }

    public virtual void Live_RequestNewGame() { }

    public virtual void Live_StartIntro() { }
}

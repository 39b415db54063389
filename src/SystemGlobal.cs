using UnityEngine;

/// <summary>
/// Only registers itself globally. The first instance wins and any later copy destroys its own game
/// object.
/// </summary>
public class SystemGlobal : MonoBehaviour
{
    /**
     * Method is called on startup when this game object can be found in the 
     * scene. <p>
     * 
     * A static instance is registered that can be globally accessed. If one 
     * is already registered, this game object is destroyed.
     */
    private void Awake() {

        if( Global.systemGlobal != null ) {
            DestroyObject( gameObject );
        }
        else {
            Global.systemGlobal = this;
        }
    }

    private void Update() {
    }
}

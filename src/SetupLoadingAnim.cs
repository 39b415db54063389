/*
 * Copies the loading spinner's column, row and frame counts from LocalGlobal.data into the
 * AnimatedTextureExtendedUV on this object. It retries every frame until that data exists and then
 * disables itself.
 */
using UnityEngine;

public class SetupLoadingAnim : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        Initialise();
    }

    // Update is called once per frame
    public void Update()
    {
        Initialise();
    }

    void Initialise()
    {
        if (LocalGlobal.data)
        {
            GetComponent<AnimatedTextureExtendedUV>().colCount = LocalGlobal.data.loadingSpinnerColumns;
            GetComponent<AnimatedTextureExtendedUV>().rowCount = LocalGlobal.data.loadingSpinnerRows;
            GetComponent<AnimatedTextureExtendedUV>().totalCells = LocalGlobal.data.loadingSpinnerFrames;
            enabled = false;
        }
    }
}

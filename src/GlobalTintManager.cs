/*
 * Cross-fades the shared palette in LocalGlobal.data.colours between theme columns and pushes it
 * to registered GlobalTint objects. ChangeTheme restarts the fade. Each Update lerps every table
 * row and recolours dynamic objects; basic objects are recoloured once when the fade ends, after
 * which dynamic tints are disabled and the target becomes current.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalTintManager : MonoBehaviour
{
    [System.Serializable]
    public class GlobalTintTable
    {
        public GlobalData.eColours baseColour;
        /// <summary>
        /// Indexed by theme number; every row needs an entry for each theme passed to ChangeTheme.
        /// </summary>
        public Color[] themeColour;
    }

    float tintTime = 1f;
    float tintDuration = 1f;
    List<GlobalTint> dynamicObjects = new List<GlobalTint>();
    List<GlobalTint> basicObjects = new List<GlobalTint>();
    /// <summary>
    /// Starts true with tintTime equal to tintDuration, so the first Update finishes at once on
    /// theme 0.
    /// </summary>
    bool theming = true;

    int targetTheme = 0;
    int currentTheme = 0;

    public GlobalTintTable[] globalTintTable;

    void Awake()
    {
        // A second manager destroys its own object, so the first registration stays.
        if (Global.globalTintManager != null)
        {
            DestroyObject(gameObject);
            return;
        }
        Global.globalTintManager = this;
    }

    void Start()
    {
    }

    public void ChangeTheme(int themeIndex, float time)
    {
        targetTheme = themeIndex;
        tintTime = 0f;
        tintDuration = time;
        theming = true;
    }

    // Update is called once per frame
    void Update()
    {
        bool basicTint = false;
        if (theming)
        {

            tintTime += Time.deltaTime;

            if (tintTime >= tintDuration)
            {
                tintTime = tintDuration;
                basicTint = true;
            }

            UpdateColours();
            UpdateDynamics();

            if (basicTint)
            {
                UpdateBasics();

                foreach (GlobalTint tintObj in dynamicObjects)
                {
                    tintObj.enabled = false;
                }

                currentTheme = targetTheme;
                theming = false;
            }
        }
    }

    void UpdateColours()
    {
        foreach (GlobalTintTable tintRow in globalTintTable)
        {
            // Half a second into a 2 s change gives fraction 0.25; a zero or negative duration
            // jumps straight to the target.
            if(tintDuration > 0f )
            {
                LocalGlobal.data.colours[(int)tintRow.baseColour] = Color.Lerp(tintRow.themeColour[currentTheme], tintRow.themeColour[targetTheme], tintTime / tintDuration);
            }
            else
            {
                LocalGlobal.data.colours[(int)tintRow.baseColour] = tintRow.themeColour[targetTheme];
            }
        }
    }

    void UpdateDynamics()
    {
        // Destroyed components compare equal to null in Unity and are dropped.
        dynamicObjects.RemoveAll(o => o == null);
        foreach (GlobalTint tintObj in dynamicObjects)
        {
            tintObj.UpdateColour();
        }
    }

    void UpdateBasics()
    {
        basicObjects.RemoveAll(o => o == null);
        foreach (GlobalTint tintObj in basicObjects)
        {
            tintObj.UpdateColour();
        }
    }

    public void AddDynamic(GlobalTint obj)
    {
        dynamicObjects.Add(obj);
    }

    public void AddBasic(GlobalTint obj)
    {
        basicObjects.Add(obj);
    }
}

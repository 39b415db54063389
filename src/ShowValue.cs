/*
 * Keeps a StateButton on this object in step with a global bool. Each frame, when valGBool is set,
 * the button state is 1 if the bool in LocalGlobal.data is true and 0 if not.
 */
using UnityEngine;

public class ShowValue : MonoBehaviour
{
    public GlobalData.eGBools valGBool = GlobalData.eGBools.EGBOOL_UNSET;
    public GlobalData.eGFloats valGFloat = GlobalData.eGFloats.EGFLOAT_UNSET;
    public GlobalData.eGStrings valGString = GlobalData.eGStrings.EGSTRING_UNSET;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Update sound options buttons
        if (valGBool != GlobalData.eGBools.EGBOOL_UNSET)
        {
            var stateButton = GetComponent<StateButton>();
            if (stateButton)
            {
                int setState = (bool)LocalGlobal.data.globalBools[(int)valGBool] ? 1 : 0;
                // StartState is called only when the state changes, not every frame.
                if (stateButton.buttonState != setState)
                {
                    stateButton.StartState(setState);
                }
            }
        }
    }
}

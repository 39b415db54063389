/*
 * Registers with the tint manager at Start as dynamic or basic and then disables itself; the
 * manager calls UpdateColour, which recolours the mesh material or an attached TextBox.
 */
using UnityEngine;

public class GlobalTint : MonoBehaviour
{
    public bool dynamic = false;
    public GlobalData.eColours baseCol;
    int type;

    void Start()
    {
        if(dynamic)
        {
            Global.globalTintManager.AddDynamic(this);
        }
        else
        {
            Global.globalTintManager.AddBasic(this);
        }
        enabled = false;

        // With a TextBox present, it colours text instead and takes its colour key from that box.
        if (GetComponent<TextBox>())
        {
            type = 1;
            baseCol = GetComponent<TextBox>().globalColour;
        }
    }

    public void UpdateColour()
    {
        switch(type)
        {
            case 0:
                GetComponent<MeshRenderer>().material.SetColor("_Color", LocalGlobal.data.GetGlobalColour(baseCol));
                break;
            case 1:
                GetComponent<TextBox>().SetColour(baseCol);
                break;
        }
    }
}

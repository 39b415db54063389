/*
 * Builds a page of panel instances in the sibling FieldManager's fields array. GeneratePanelPage
 * replaces the array and calls RegenerateLimits at once. Update then polls each field's ShowSystem
 * until all report initialised, and then regenerates the limits once more.
 */
using UnityEngine;
using TaldeVex.Core.Tools;

[RequireComponent(typeof(FieldManager))]
public class PanelPageManager : MonoBehaviour
{
    public GameObject basePanelPrefab;
    GameObject[] panels;

    [HideInInspector]
    public FieldManager fm;

    public bool panelPageActive;
    public bool panelsCreated;

    void Awake()
    {
        fm = GetComponent<FieldManager>();
    }

    public void GeneratePanelPage(int numPanels, int extraButtons)
    {
        panelsCreated = false;

        CoreLogger.LogDebug(this, "Generating panel, numPanels= " + numPanels + "  (" + name + ")");

        Global.Assert(fm != null, "No field manager with the PanelPageManager: " + name);

        if (fm.fields.Length > 0)
        {
            Global.DestroyArray(ref fm.fields);
        }

        // The first extraButtons slots are not filled here. With 3 panels and 2 extra buttons,
        // panels occupy slots 2..4 and are named with the prefab name plus 0..2.
        fm.fields = new GameObject[numPanels + extraButtons];

        for (int i = 0; i < numPanels; ++i)
        {
            fm.fields[i + extraButtons] = Instantiate(basePanelPrefab, basePanelPrefab.transform.position, basePanelPrefab.transform.rotation) as GameObject;
            fm.fields[i + extraButtons].name = basePanelPrefab.name + i;
            fm.fields[i + extraButtons].transform.parent = fm.transform;
        }

        fm.RegenerateLimits();

        panelPageActive = true;
    }

    void Update()
    {
        if(panelPageActive && panelsCreated == false)
        {
            bool panelsInitialised = true;

            foreach (GameObject obj in fm.fields)
            {
                if(obj.GetComponent<ShowSystem>().Initialised == false)
                {
                    panelsInitialised = false;
                }
            }

            if(panelsInitialised)
            {
                CoreLogger.LogDebug(this, "PanelPageManager: All initialised - " + name);
                panelsCreated = true;
                fm.RegenerateLimits();
            }

            // Added every frame while waiting, including the frame the wait ends.
            Global.AddDebugText("Waiting for panelpage elements to be initialised: " + name);
        }
    }
}

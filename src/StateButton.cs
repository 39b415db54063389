using UnityEngine;

/// <summary>
/// A button with a number of states, each shown by its own object in stateObjects: the object of
/// the current state is shown and the others hidden. Settings use 0 for off and 1 for on.
/// </summary>
public class StateButton : MonoBehaviour
{
	public GameObject[] stateObjects;		// One per state, in state order
	public int buttonState = 0;

	void Start()
	{
		StartState(buttonState);
	}

	/// <summary>
	/// State objects with a ShowSystem are shown through LocalShow, so they also follow the page
	/// they are on; others are activated.
	/// </summary>
	public void StartState(int state)
	{
		buttonState = state;
		if (stateObjects == null)
		{
			return;
		}
		for (int i = 0; i < stateObjects.Length; i++)
		{
			ShowSystem showSys = stateObjects[i].GetComponent<ShowSystem>();
			if (showSys != null)
			{
				showSys.useLocalShow = true;
				showSys.LocalShow(i == state);
			}
			else
			{
				stateObjects[i].SetActive(i == state);
			}
		}
	}

	/// <summary>
	/// Steps to the next state, back to 0 after the last. With fewer than two state objects it
	/// switches between 0 and 1.
	/// </summary>
	public void ToggleState()
	{
		int numStates = (stateObjects != null && stateObjects.Length > 2) ? stateObjects.Length : 2;
		StartState((buttonState + 1) % numStates);
	}
}

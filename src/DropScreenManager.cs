/*
 * Registers the first instance as Global.dropScreenManager; later instances destroy their own
 * GameObject.
 */
using UnityEngine;

public class DropScreenManager : MonoBehaviour
{
	// ****************************************
	
	void Awake()
	{
		if (Global.dropScreenManager != null)
		{
			Object.DestroyObject(gameObject);
			return ;
		}
		
		Global.dropScreenManager = this;
	}
}

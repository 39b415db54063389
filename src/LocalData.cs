/*
 * Registers the first LocalData instance globally on Awake and destroys any later duplicate's
 * GameObject.
 */
using UnityEngine;
using TaldeVex.Core.Tools;


public class LocalData : MonoBehaviour
{	
	public Texture defaultAvatar;
	
	void Awake()
	{
		if (LocalGlobal.localData != null)
		{
			DestroyObject(gameObject);
		}
		else
		{		
			LocalGlobal.localData = this;
		}
	}

}

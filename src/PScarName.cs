/*
 * Keeps the car name, stored per slot under userCar_<slot>_name, where a slot that was never saved
 * loads as an empty string. It also shows or hides all the crew planes together.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PScarName : MonoBehaviour
{
	public string carName;
	// Only the crew image shows these.
	public GameObject[] crewPlanes;
	
	public virtual void  InitializeName ()
	{
		carName = string.Empty;
	}
	
	public virtual void  SaveName ( int slot  )
	{
		PlayerPrefs.SetString(("userCar_"+slot+"_name"),carName);
	}
	
	public virtual void  LoadName ( int slot  )
	{
		carName = PlayerPrefs.GetString(("userCar_"+slot+"_name"));
	}
	
	public virtual void  ToggleCrewPlanes ( bool show  )
	{
		for(int i=0;i<crewPlanes.Length;i++)
		{
			crewPlanes[i].SetActive(show);
		}
	}
}

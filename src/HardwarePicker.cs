/*
 * Keeps the design's hardware choice and stores it per slot under userCar_<slot>_hardware; a slot
 * that was never saved loads as 0.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HardwarePicker : MonoBehaviour
{
	public int hardwareIndex;
	
	public virtual void  InitializeHardware ()
	{
		hardwareIndex = 0;
	}
	
	public virtual void  SaveHardware ( int slot  )
	{
		PlayerPrefs.SetInt(("userCar_"+slot+"_hardware"),hardwareIndex);
	}
	
	public virtual void  LoadHardware ( int slot  )
	{
		hardwareIndex = PlayerPrefs.GetInt(("userCar_"+slot+"_hardware"));
	}
}

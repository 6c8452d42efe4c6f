/*
 * Keeps the car number and stores it per slot under userCar_<slot>_number; a slot that was never
 * saved loads as 0, like InitializeNumber.
 */
using UnityEngine;
using System;

[System.Serializable]
public class NumberPicker : MonoBehaviour
{
	public int carNumber;
	
	public virtual void  InitializeNumber ()
	{
		carNumber = 0;
	}
	
	public virtual void  SaveNumber ( int slot  )
	{
		PlayerPrefs.SetInt(("userCar_"+slot+"_number"),carNumber);
	}
	
	public virtual void  LoadNumber ( int slot  )
	{
		carNumber = PlayerPrefs.GetInt(("userCar_"+slot+"_number"));
	}
}

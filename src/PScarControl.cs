/*
 * Sets the body colour on the shared body material and saves only its red, green and blue per
 * slot. A loaded colour therefore always gets alpha 1, and a slot that was never saved loads as
 * black.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PScarControl : MonoBehaviour
{
	public Material carBodyMaterial;
	
	public virtual void  InitializeColor ()
	{
		carBodyMaterial.color = Color.white;
	}
	
	public virtual void  SaveColor ( int slot  )
	{
		PlayerPrefs.SetFloat(("userCar_"+slot+"_colorR"),carBodyMaterial.color.r);
		PlayerPrefs.SetFloat(("userCar_"+slot+"_colorG"),carBodyMaterial.color.g);
		PlayerPrefs.SetFloat(("userCar_"+slot+"_colorB"),carBodyMaterial.color.b);
	}
	
	public virtual void  LoadColor ( int slot  )
	{
		carBodyMaterial.color = new Color(PlayerPrefs.GetFloat(("userCar_"+slot+"_colorR")),PlayerPrefs.GetFloat(("userCar_"+slot+"_colorG")),PlayerPrefs.GetFloat(("userCar_"+slot+"_colorB")));
	}
}

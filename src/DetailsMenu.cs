using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class DetailsMenu : MonoBehaviour
{
	// The design's detail layers, an index a layer.
	public int[] layers = new int[0];
	
	public virtual void  LoadLayers ( int slot  )
	{
		layers = new int[PlayerPrefs.GetInt(("userCar_"+slot+"_layerCount"))];
		for(int i=0;i<layers.Length;i++)
		{
			layers[i] = PlayerPrefs.GetInt(("userCar_"+slot+"_layer"+i));
		}
	}
	
	// Saves a layer a frame, so a design with many layers doesn't stall the shop.
	public virtual IEnumerator  SaveLayers ( int slot  )
	{
		DeleteSavedLayers(slot);
		int[] toSave = layers;
		PlayerPrefs.SetInt(("userCar_"+slot+"_layerCount"),toSave.Length);
		for(int i=0;i<toSave.Length;i++)
		{
			PlayerPrefs.SetInt(("userCar_"+slot+"_layer"+i),toSave[i]);
			yield return null;
		}
	}
	
	public virtual void  DiscardLayers ()
	{
		layers = new int[0];
	}
	
	public virtual void  DeleteSavedLayers ( int slot  )
	{
		for(int i=0;i<PlayerPrefs.GetInt(("userCar_"+slot+"_layerCount"));i++)
		{
			PlayerPrefs.DeleteKey(("userCar_"+slot+"_layer"+i));
		}
		PlayerPrefs.DeleteKey(("userCar_"+slot+"_layerCount"));
	}
}

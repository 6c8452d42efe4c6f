using UnityEngine;
using System;

[Serializable]
public class Tutorial : MonoBehaviour
{
	// 1 while this level runs as the tutorial. The main menu sets the "Tutorial" key, and the
	// results window puts it back to 0 for the next run.
	public int tutON;

	public string htext;

	public virtual void Awake()
	{
		tutON = PlayerPrefs.GetInt("Tutorial");
		// The closing hint, shown when the tutorial's pit is over.
		htext = "That's a full pit stop!\n\nNow race for real and see how fast your crew can go.";
	}
}

using UnityEngine;
using System;

[System.Serializable]
public class PScontrol : MonoBehaviour
{
	// The paint shop's current menu; 0 is the design browser.
	public int menuIndex;
}

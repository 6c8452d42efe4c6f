using UnityEngine;
using System;

/// <summary>
/// The level's pit timer. While enabled it counts the pit's time; the level disables it when the
/// car leaves the pit and opens the results window, which reads currentTime and s_timetext.
/// </summary>
[Serializable]
public class PitTimer : MonoBehaviour
{
	public float currentTime;

	public string s_timetext;

	public ModalWindowControl ModalWindowControl;

	public virtual void Update()
	{
		currentTime += Time.deltaTime;
		s_timetext = ModalWindowControl.outReadableTime(currentTime);
	}
}

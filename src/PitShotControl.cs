using UnityEngine;
using System;

/// <summary>
/// On the pit-shot prefab. When it starts it posts postString with the time; once the post is done
/// it destroys its own GameObject, which is what the results window waits for. A failed post leaves
/// it in place, and the plugin's failure reaches the window through the event listener.
/// </summary>
[Serializable]
public class PitShotControl : MonoBehaviour
{
	public string postString;

	public string pitTime_S;

	public bool isTweet;

	public virtual void Start()
	{
		if(isTweet)
			TwitterAndroid.postUpdate(postString + " " + pitTime_S, completionHandler);
		else
			Facebook.instance.postMessage(postString, pitTime_S, completionHandler);
	}

	public virtual void completionHandler(string error, object result)
	{
		if(error == null)
			Destroy(gameObject);
	}
}

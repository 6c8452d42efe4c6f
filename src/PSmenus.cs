using UnityEngine;
using System;

[System.Serializable]
public class PSmenus : MonoBehaviour
{
	public PSfileManager PSfileManager;
	public bool didPost;
	public bool didTweet;
	
	// Whether the shown design was already posted / tweeted, for its share buttons. Saving a
	// design clears both.
	public virtual void  CheckPosts ()
	{
		didPost = PlayerPrefs.GetInt(("didPost_"+PSfileManager.carIndex)) == 1;
		didTweet = PlayerPrefs.GetInt(("didTweet_"+PSfileManager.carIndex)) == 1;
	}
}

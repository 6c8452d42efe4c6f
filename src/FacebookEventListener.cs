using UnityEngine;
using System;

/// <summary>Sets these flags from the Facebook plugin's events, for the results window.</summary>
[Serializable]
public class FacebookEventListener : MonoBehaviour
{
	public bool didLogin;

	public bool didPost;

	public bool didFail;

	public virtual void Awake()
	{
		FacebookAndroid.didLoginEvent += () => didLogin = true;
		Facebook.didPostEvent += () => didPost = true;
		Facebook.didFailEvent += error => didFail = true;
	}
}

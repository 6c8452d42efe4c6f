using UnityEngine;
using System;

/// <summary>Sets these flags from the Twitter plugin's events, for the results window.</summary>
[Serializable]
public class TwitterAndroidEventListener : MonoBehaviour
{
	public bool didLogin;

	public bool didTweet;

	public bool didFail;

	public virtual void Awake()
	{
		TwitterAndroid.didLoginEvent += () => didLogin = true;
		TwitterAndroid.didTweetEvent += () => didTweet = true;
		TwitterAndroid.didFailEvent += error => didFail = true;
	}
}

// Stand-in for the Android Facebook/Twitter plugin. There is no account or network here: a login
// dialog logs in at once, a post or tweet is printed and reported done, and while the device is
// offline (Application.internetReachability) it fails. Reports reach the game through the events.
// Logins are kept on the device (in PlayerPrefs), as the plugin keeps them.
using System;
using UnityEngine;

public static class FacebookAndroid
{
	public static event Action didLoginEvent;

	public static bool isSessionValid() => PlayerPrefs.HasKey("FacebookAndroid.session");

	public static void loginWithRequestedPermissions(string[] permissions)
	{
		PlayerPrefs.SetInt("FacebookAndroid.session", 1);
		Debug.Log("Facebook: logged in, permissions " + string.Join(",", permissions));
		didLoginEvent?.Invoke();
	}
}

public class Facebook
{
	public static event Action didPostEvent;
	public static event Action<string> didFailEvent;
	public static Facebook instance = new Facebook();

	/// <summary>Posts a message with a caption; completionHandler gets (error, result).</summary>
	public void postMessage(string message, string caption, Action<string, object> completionHandler)
	{
		Plugin.Send("Facebook post", message + "\n" + caption, didPostEvent, didFailEvent, completionHandler);
	}
}

public static class TwitterAndroid
{
	public static event Action didLoginEvent;
	public static event Action didTweetEvent;
	public static event Action<string> didFailEvent;

	public static bool isLoggedIn() => PlayerPrefs.HasKey("TwitterAndroid.login");

	public static void showLoginDialog()
	{
		PlayerPrefs.SetInt("TwitterAndroid.login", 1);
		Debug.Log("Twitter: logged in");
		didLoginEvent?.Invoke();
	}

	public static void postUpdate(string status, Action<string, object> completionHandler = null)
	{
		Plugin.Send("Tweet", status, didTweetEvent, didFailEvent, completionHandler);
	}
}

public static class ResultLogger
{
	public static void logObject(object result) { Debug.Log(result); }
}

static class Plugin
{
	/// <summary>Prints what is sent and reports it done, or failed while the device is offline.</summary>
	internal static void Send(string what, string text, Action done, Action<string> failed, Action<string, object> completionHandler)
	{
		string error = Application.internetReachability == NetworkReachability.NotReachable ? "no network" : null;
		Debug.Log(error == null ? what + ": " + text : what + " failed: " + error);
		if (error == null)
			done?.Invoke();
		else
			failed?.Invoke(error);
		completionHandler?.Invoke(error, error == null ? what : null);
	}
}

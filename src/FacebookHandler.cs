/*
 * The FB calls sit behind one lazily made component, which turns each of their callbacks into a
 * string event: fixed messages on success, the SDK's error text on failure. Initialisation also
 * saves the Android key hash to PlayerPrefs before OnInitialized is raised. IsInitialized and
 * IsLogged read the SDK's own flags.
 */
using UnityEngine;
using System;
using Facebook;

public class FacebookHandler : MonoBehaviour
{
	static FacebookHandler _singleton = null;
	public static FacebookHandler singleton
	{
		get
		{
			// Made on first access and gone with its scene, so no scene's handlers outlive it.
			if (_singleton == null)
			{
				GameObject go = new GameObject();
				_singleton = go.AddComponent<FacebookHandler>();

				go.name = "FacebookHandlerSingleton";
			}
			return _singleton;
		}
	}

	public event Action<string> OnInitialized;
	public event Action<string> OnLoginComplete;
	public event Action<string> OnShareComplete;
	public event Action<string> OnShareError;
	public event Action<string> OnError;

	public bool IsInitialized
	{
		get { return FB.IsInitialized; }
	}

	public bool IsLogged
	{
		get { return FB.IsLoggedIn; }
	}

	public void InitializeFacebook()
	{
		FB.Init(() =>
		{
			// GameManagerScript.ShowAndroidKeyhash shows it on the debug panel.
			PlayerPrefs.SetString("AndroidKeyhash", FB.AndroidKeyHash);
			PlayerPrefs.Save();
			Raise(OnInitialized, "initialized");
		});
	}

	public void Login()
	{
		FB.Login(error =>
		{
			if (error == null)
				Raise(OnLoginComplete, "logged in");
			else
				Raise(OnError, error);
		});
	}

	public void Feed(string link, string linkName, string text, string caption)
	{
		FB.Feed(link, linkName, text, caption, error =>
		{
			if (error == null)
				Raise(OnShareComplete, "shared");
			else
				Raise(OnShareError, error);
		});
	}

	/// <summary>
	/// An event nobody has subscribed to is null and is simply skipped.
	/// </summary>
	static void Raise(Action<string> handler, string data)
	{
		if (handler != null)
			handler(data);
	}
}

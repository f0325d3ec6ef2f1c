// Stand-in for the Facebook SDK, the sign-in and sharing service, not rebuilt: nothing leaves this
// machine. Login logs the player in and a post is printed; each answers on the next frame, as a
// server would answer later, with the error a test sets or none.
using System;
using UnityEngine;

namespace Facebook
{
	public static class FB
	{
		public static bool IsInitialized, IsLoggedIn;
		// The key hash that the SDK reports for the app's Android signature; a placeholder here.
		public static string AndroidKeyHash = "stand-in-key-hash";
		public static string error;

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void Login(Action<string> callback)
		{
			Engine.After(0f, () => { IsLoggedIn = error == null; callback(error); });
		}

		public static void Feed(string link, string linkName, string linkDescription, string linkCaption, Action<string> callback)
		{
			Engine.After(0f, () =>
			{
				if (error == null)
					Console.WriteLine("[facebook post] " + linkName + " " + link + " " + linkCaption + ": " + linkDescription);
				callback(error);
			});
		}
	}
}

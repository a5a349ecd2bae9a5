// Stand-in for the Google Play Games plugin's PlayGamesPlatform: no account is ever signed in, so Authenticate answers false.
using System;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform _instance;

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
					_instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		// Answers on the next frame with false: not signed in.
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("PlayGamesPlatform: sign-in unavailable, not signed in");
			EngineHost.Post(() => callback(false));
		}

		public void SignOut()
		{
		}
	}
}

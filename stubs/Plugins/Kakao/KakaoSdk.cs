// Stand-in for the Kakao SDK's sign-in calls: no account is ever signed in, so login and unlink answer failure.
using System;
using UnityEngine;

namespace Kakao
{
	public static class KakaoSdk
	{
		// Answers on the next frame with (false, empty user id): not signed in.
		public static void Login(Action<bool, string> callback)
		{
			Debug.Log("KakaoSdk: sign-in unavailable, not signed in");
			EngineHost.Post(() => callback(false, string.Empty));
		}

		public static void Logout(Action<bool> callback)
		{
			EngineHost.Post(() => callback(true));
		}

		// Unlinking needs a signed-in account, so it fails.
		public static void Unlink(Action<bool> callback)
		{
			EngineHost.Post(() => callback(false));
		}
	}
}

// Stand-in for the Facebook SDK for Unity's FB: no account is ever signed in, so every login answers "not signed in".
using System;
using UnityEngine;

public static class FB
{
	public static bool IsInitialized { get; private set; }

	// The signed-in user's id; empty while nobody is signed in.
	public static string UserId
	{
		get { return string.Empty; }
	}

	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		EngineHost.Post(onInitComplete);
	}

	// Answers on the next frame with false: not signed in.
	public static void LogIn(Action<bool> callback)
	{
		Debug.Log("FB: sign-in unavailable, not signed in");
		EngineHost.Post(() => callback(false));
	}

	public static void LogOut()
	{
	}
}

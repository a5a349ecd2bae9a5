namespace JALRODEX
{
	/// <summary>
	/// What the sign-in wrappers share: a failed connect gives the option popup's connect buttons and the lobby's
	/// frame back, which UIOptionManager.OnConnectForSocial locked before asking the SDK.
	/// </summary>
	public static class SocialSignIn
	{
		public static void Failed(string provider)
		{
			UnityEngine.Debug.Log(provider + ": not signed in");
			if (LobbyManager.Instance == null)
				return;
			LobbyManager.Instance.IsFrameAnimating = false;
			if (LobbyManager.Instance.Option != null)
				LobbyManager.Instance.Option.IsClickConnectBtn = false;
		}
	}
}

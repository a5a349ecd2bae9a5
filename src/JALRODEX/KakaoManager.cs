using Kakao;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Kakao sign-in: holds the signed-in user's id, links it through ConnectForSocial, and after logout or a
	/// confirmed unlink starts the game over from Title.
	/// </summary>
	public class KakaoManager
	{
		private static KakaoManager _instance = new KakaoManager();

		public string userID = string.Empty;

		public static KakaoManager Instance
		{
			get { return _instance; }
		}

		public void KakaoConnect()
		{
			KakaoSdk.Login(OnLogin);
		}

		public void KakaoLogout()
		{
			KakaoSdk.Logout(done => ResumeGame());
		}

		// The server's unlink runs only after the SDK's; its reply (HttpManager.OnKakaoUnlink) calls ResumeGame.
		public void KakaoUnlink()
		{
			KakaoSdk.Unlink(OnUnlink);
		}

		public void ResumeGame()
		{
			userID = string.Empty;
			Sharing.isFirstLogin = true;
			if (LobbyManager.Instance != null && LobbyManager.Instance.Option != null)
				LobbyManager.Instance.Option.ResetGame();
		}

		private void OnLogin(bool signedIn, string id)
		{
			if (!signedIn)
			{
				SocialSignIn.Failed("Kakao");
				return;
			}
			userID = id;
			HttpManager.Instance.CallConnectForSocial((int)LoginType.Kakao, userID);
		}

		private void OnUnlink(bool unlinked)
		{
			if (unlinked)
				HttpManager.Instance.CallKakaoUnlink();
			else
				Debug.Log("Kakao: unlink failed, not signed in");
		}
	}
}

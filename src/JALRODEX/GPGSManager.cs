using GooglePlayGames;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Google Play Games sign-in for linking the account: a signed-in user's id goes to the server's ConnectForSocial.
	/// </summary>
	public class GPGSManager
	{
		private static GPGSManager _instance = new GPGSManager();

		public static GPGSManager Instance
		{
			get { return _instance; }
		}

		public void ConnectGPGS()
		{
			PlayGamesPlatform.Activate().Authenticate(OnAuthenticate);
		}

		public void LogoutGPGS()
		{
			PlayGamesPlatform.Instance.SignOut();
		}

		private void OnAuthenticate(bool signedIn)
		{
			if (signedIn)
				HttpManager.Instance.CallConnectForSocial((int)LoginType.Google, Social.localUser.id);
			else
				SocialSignIn.Failed("Google Play Games");
		}
	}
}

using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Facebook sign-in for linking the account: a signed-in user's id goes to the server's ConnectForSocial.
	/// </summary>
	public class FBHolder
	{
		private static FBHolder _instance = new FBHolder();

		public static FBHolder Instance
		{
			get { return _instance; }
		}

		public void ConnectInitFacebook()
		{
			if (FB.IsInitialized)
				FB.LogIn(OnLogIn);
			else
				FB.Init(() => FB.LogIn(OnLogIn));
		}

		public void LogOutFacebook()
		{
			FB.LogOut();
		}

		private void OnLogIn(bool signedIn)
		{
			if (signedIn)
				HttpManager.Instance.CallConnectForSocial((int)LoginType.FaceBook, FB.UserId);
			else
				SocialSignIn.Failed("Facebook");
		}
	}
}

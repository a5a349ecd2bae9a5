using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Called by HttpManager.CallAPI after a failed request and RetryConnect, with the request's url and form, to resend it.
	/// </summary>
	public delegate void OnNetworkErrorDelegate(string url, WWWForm form);
}

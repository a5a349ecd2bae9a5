using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// "Prefabs/Coupon/CouponInputPopup" (from the options): sends the typed coupon through CallRequestCoupon. The
	/// reply closes it on success (the reward waits in the mailbox) or explains the refusal (HttpRes.RESULT_COUPON).
	/// </summary>
	public class UICouponPopup : MonoBehaviour
	{
		[SerializeField]
		private InputField _input;

		public void OnOkButton()
		{
			string coupon = _input.text.Trim();
			if (coupon.Length == 0)
				return;

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			// The server path takes the coupon as one segment.
			HttpManager.Instance.CallRequestCoupon(WWW.EscapeURL(coupon));
		}

		public void OnCloseButton()
		{
			Destroy(gameObject);
		}
	}
}

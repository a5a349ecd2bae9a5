/*
 * Writes gold and crystal from UserGoodsInfo with "N0" group separators in the current culture,
 * then has the lobby top bar refresh its counters. ShowNotice toggles the notice image.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UICommonInfo : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.UI.Text _gold;
		[SerializeField]
		private UnityEngine.UI.Text _crystal;
		[SerializeField]
		private UnityEngine.UI.Image _notice;

		public void SetGoldAndCrystal()
		{
			_gold.text = UserGoodsInfo.Gold.ToString("N0");
			_crystal.text = UserGoodsInfo.Crystal.ToString("N0");

			LobbyManager.Instance.TopInfo.SetCounters();
		}

		public void ShowNotice(bool bShown)
		{
			_notice.gameObject.SetActive(bShown);
		}
	}
}

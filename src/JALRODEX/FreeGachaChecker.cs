/*
 * Each frame, shows the free-gacha badge when the shop table's free-gacha flag is set and the
 * optional event badge when it is not. Both labels are filled once at start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class FreeGachaChecker : MonoBehaviour
	{
		[SerializeField] private GameObject FreeGachaObj;
		[SerializeField] private Text FreeGachaText;

		[SerializeField] private GameObject EventObj;
		[SerializeField] private Text EventText;

		int[] FreeGachaIndexes;

		void Start()
		{
			FreeGachaText.text = Tables.Instance.GetString(26171);

			if (EventText != null)
			{
				EventText.text = Tables.Instance.GetString(600021);
			}
		}

		void Update()
		{
			// Until the shop table exists, both badges keep whatever active state they already
			// had.
			if (Tables.Instance.GetShopTable() != null)
			{
				// Gacha Free, GachaEvent
				FreeGachaObj.SetActive(Tables.Instance.GetShopTable().FreeGachaFlag());

				if (EventObj != null)
				{
					EventObj.SetActive(!Tables.Instance.GetShopTable().FreeGachaFlag());
				}
			}
		}
	}
}

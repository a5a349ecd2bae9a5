/*
 * Fills the sweep result panel with the run count text, gold, exp, and one UIItem slot per
 * distinct item index showing how many times it dropped. Any slots left unused after the items are
 * placed are switched off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class SweepResult : MonoBehaviour {

		[SerializeField]
		private Text GoldValue;

		[SerializeField]
		private Text ExpValue;

		[SerializeField]
		private Text CountResultText;

		[SerializeField]
		private UIItem[] resultItem;

		public void SetSweepResult(SweepStageResult result, int count)
		{
			CountResultText.text = string.Format (Tables.Instance.GetString(30207), count.ToString());

			GoldValue.text = result.gold.ToString ();
			ExpValue.text = result.exp.ToString ();

			int uiListNum = 0;

			System.Collections.Generic.List<int> results = new System.Collections.Generic.List<int> ();

			for (int i = 0; i < result.items.Length; i++) 
			{
				// Once every UIItem slot is used, later distinct items are not shown.
				if (uiListNum >= resultItem.Length)
					break;

				bool isSameItem = false;

				//똑같은 아이템을 중복 취급하지 않고 처리.
				for (int j = 0; j < results.Count; j++) 
				{
					if (result.items [i].index == results [j]) 
					{
						isSameItem = true;
						break;
					}
				}

				//이미 똑같은 아이템을 보여줬으면 구태여 또 보여주지 않음
				if (isSameItem)
					continue;

				results.Add (result.items [i].index);

				//갯수 구하기
				int itemCount = 0;

				// Counting from i is enough because i is the first occurrence of this index. For
				// example, indices [5, 7, 5] give slot 0 item 5 with count 2 and slot 1 item 7
				// with count 1.
				for (int j = i; j < result.items.Length; j++) 
				{
					//사실 구조체라서 오퍼레이터 오버로딩을 해야 하지만 상수가 index밖에 없으므로 굳이...
					if (result.items[j].index == result.items[i].index)
					{
						itemCount++;
					}
				}


				resultItem[uiListNum].SetItem(ItemFoundation.Create(result.items[i].index) as Item, false);

				resultItem[uiListNum].SetCount(itemCount);

				uiListNum++;
			}

			//비는 리스트는 꺼야함.
			for (int i = uiListNum; i < resultItem.Length; i++) 
			{
				resultItem [i].gameObject.SetActive (false);
			}

		}
	}
}

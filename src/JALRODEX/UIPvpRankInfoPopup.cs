using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// "PvpRankInfoPopup" (the ranking match's help): one row a PvP rank of the RankType table, with its icon, name,
	/// the points it needs and the rank points a win gives and a loss takes.
	/// </summary>
	public class UIPvpRankInfoPopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject _rowPrefab;
		[SerializeField]
		private RectTransform _rowsRoot;

		private static UIPvpRankInfoPopup _instance;

		public static UIPvpRankInfoPopup Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate()
		{
			Table table = Tables.Instance[TableType.RankType];
			for (int i = 0; i < table.Length; i++)
			{
				TRRankType rank = Tables.Instance.GetRankTypeRow(i);
				Transform row = AppHelper.AddChild(_rowsRoot.gameObject, _rowPrefab).transform;
				row.FindChild("Icon").GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(rank.Path);
				row.FindChild("Name").GetComponent<Text>().text = Tables.Instance.GetString(rank.Name);
				row.FindChild("Point").GetComponent<Text>().text = rank.Point.ToString();
				row.FindChild("RankPoint").GetComponent<Text>().text = "+" + rank.WinRP + " / -" + rank.LoseRP;
			}
			gameObject.SetActive(true);
		}
	}
}

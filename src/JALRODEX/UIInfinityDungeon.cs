/*
 * Drives the infinity dungeon lobby panel. Activate clears old map nodes, hides the info window,
 * shows a receiving indicator and requests data from the server. ReceivedData then builds one map
 * node per InfinityDungeon table row, selects the player's current floor, fills the player's
 * record and shows the character tab. The tab state decides whether the title, button text and
 * detail block show character info or ranking. InfinityDungeonManager holds the record set from
 * server data, and enters the chosen dungeon scene after a fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace JALRODEX
{
	public class UIInfinityDungeon : MonoBehaviour
	{
		private const float StartMapPos = 308.275f;
		/// <summary>
		/// Vertical grid offset per floor, used by MoveCurrentFloor.
		/// </summary>
		private const float EachFloorPos = 118.656f;

		/// <summary>
		/// Enum values double as indices into _infoTapStateObj.
		/// </summary>
		private enum InfoTapState
		{
			CharInfo,	// == 0
			RankingInfo,// == 1
		}

		[SerializeField] private Text[] _localText;
		[SerializeField] private GameObject _mapGrid;				// 무한 던전 정보 표시 그리드
		[SerializeField] private GameObject _infoObj;				// 무한 던전 정보 표시 창
		[SerializeField] private Text _myClearTimeText;				// 내 도전 층 수 / 클리어 시간
		[SerializeField] private Text _myRankingText;				// 내 랭킹
		[SerializeField] private Text _titleText;					// 던전 / 던전 정보 / 랭킹 테스트
		[SerializeField] private Text _stateButtonText;				// 던전 정보 / 랭킹 변경 버튼 텍스트
		[SerializeField] private GameObject[] _infoTapStateObj;		// 무한 던전 정보창 탭 상태 오브젝트
		[SerializeField] private UIInfinityDungeonInfo _uiInfinityDungeonInfo;		// 무한 던전 캐릭터 정보
		[SerializeField] private UIInfinityDungeonRankInfo _uiInfinityDungeonRankInfo; // 무한 던전 랭킹 정보

		/// <summary>
		/// One entry per InfinityDungeon table row, in table order, so floor n is at index n - 1.
		/// </summary>
		private List<UIInfinityMapPrefab> _mapList = new List<UIInfinityMapPrefab>();
		private InfoTapState _infoTapState;
		/// <summary>
		/// Table index used to look up the dungeon row for the title and the character info block.
		/// </summary>
		private int _selectDungeonIndex;

		public UIInfinityDungeonInfo GetInfinityDungeonInfo { get { return _uiInfinityDungeonInfo; } }
		public UIInfinityDungeonRankInfo GetInfinityDungeonRankInfo { get { return _uiInfinityDungeonRankInfo; } }

		/// <summary>
		/// The dungeon atlas is loaded while the panel is enabled and released when it is disabled.
		/// </summary>
		private void OnEnable()
		{
			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.InfinityDungeon);
		}

		private void OnDisable()
		{
			// The loader may already be gone when this is disabled, so the unload is skipped in
			// that case.
			if(AssetBundleLoader.Instance != null)
            {
				AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(AtlasGroup.InfinityDungeon);
            }
		}
		
		private void Start()
		{
			// Needs at least one element in _localText.
			_localText[0].text = Tables.Instance.GetString(745011);
		}

		/// <summary>
		/// Only starts the request. The panel is filled later by ReceivedData.
		/// </summary>
		public void Activate()
		{
			DestroyMaps();

			_infoObj.SetActive(false);

			gameObject.SetActive(true);
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallInfinityDungeonInfo();
		}

		public void ReceivedData()
		{
			// CreateMap runs first so the map nodes exist and the current floor has been clicked
			// before the character tab reads _selectDungeonIndex.
			CreateMap();
			OnClickedInfoTap((int)InfoTapState.CharInfo);
			SetMyInfo();
			_infoObj.SetActive(true);
		}

		// 피로도 구매 성공한 경우
		public void ReceivedBuyFatigability()
		{
			OnClickedInfoTap((int)InfoTapState.CharInfo);
		}

		// 던전 정보 탭 버튼 클릭
		public void OnClickedInfoTap(int tapState)
		{
			// 100 is a toggle code: CharInfo becomes RankingInfo and anything else becomes
			// CharInfo. Other values are cast directly to the enum.
			if(tapState == 100)
			{
				if(_infoTapState == 0) _infoTapState = InfoTapState.RankingInfo;
				else _infoTapState = InfoTapState.CharInfo;
			}
			else
			{
				_infoTapState = (InfoTapState)tapState;
			}

			// 탭 상태 설정
			for(int i=0; i<_infoTapStateObj.Length; i++)
			{
				// Exactly one tab object is active, the one whose index equals the tab value.
				if((int)_infoTapState == i) _infoTapStateObj[i].SetActive(true);
				else _infoTapStateObj[i].SetActive(false);
			}

			switch(_infoTapState)
			{
				// 캐릭터 정보
				case InfoTapState.CharInfo:
					_titleText.text = string.Format(Tables.Instance.GetString(745001), Tables.Instance.GetInfinityDungeon(_selectDungeonIndex).Floor);
					_stateButtonText.text = Tables.Instance.GetString(745010);
					_uiInfinityDungeonInfo.SetInfinityDungeonInfo(_selectDungeonIndex);
					break;
				// 랭킹 정보
				case InfoTapState.RankingInfo:
					_titleText.text = Tables.Instance.GetString(745010);
					_stateButtonText.text = Tables.Instance.GetString(745018);
					_uiInfinityDungeonRankInfo.Activate();
					break;
			}
		}

		/// <summary>
		/// Highlights only the node whose dungeon index matches. On the ranking tab only the title
		/// is refreshed, and the rank block is left as it is.
		/// </summary>
		public void SetSelectDungeon(int currentDungeonIndex)
		{
			_selectDungeonIndex = currentDungeonIndex;

			for(int i=0; i<_mapList.Count; i++)
			{
				if(_mapList[i].GetDungeonIndex == _selectDungeonIndex) _mapList[i].SetDungeonImage(true);
				else _mapList[i].SetDungeonImage(false);
			}

			// 탭에 따라 필요한 블록 활성화
			switch(_infoTapState)
			{
				case InfoTapState.CharInfo:						
					_titleText.text = string.Format(Tables.Instance.GetString(745001), Tables.Instance.GetInfinityDungeon(_selectDungeonIndex).Floor);
					_uiInfinityDungeonInfo.SetInfinityDungeonInfo(_selectDungeonIndex);
					break;
				case InfoTapState.RankingInfo:
					_titleText.text = Tables.Instance.GetString(745010);
					break;
			}
		}

		public void OnClickedHelpButton()
		{
			LobbyManager.Instance.HelpMove(HelpType.InfinityDungeon);
		}

		private void CreateMap()
		{
			DestroyMaps();

			for(int i=0; i < Tables.Instance.GetTableLength(TableType.InfinityDungeon); i++)
			{
				UIInfinityMapPrefab mapObj;
				// Even rows use the left prefab and odd rows the right one, so the path zigzags: 0
				// left, 1 right, 2 left.
				if(i % 2 != 0)
				{
					mapObj = AppHelper.AddChild(_mapGrid, AppHelper.LoadResource(Bundles.InfinityDungeon, "InfinityRightDungeon")as GameObject).GetComponent<UIInfinityMapPrefab>();
				}
				else
				{
					mapObj = AppHelper.AddChild(_mapGrid, AppHelper.LoadResource(Bundles.InfinityDungeon, "InfinityLeftDungeon")as GameObject).GetComponent<UIInfinityMapPrefab>();
				}
				
				mapObj.SetDungeon(Tables.Instance.GetInfinityDungeonRow(i));
				_mapList.Add(mapObj);
			}

			InitCurrentFloor();
			// Deferred by name, so the string must match the method name.
			Invoke("MoveCurrentFloor", 0.2f);
		}

		private void DestroyMaps()
		{
			for(int i=0; i<_mapList.Count; i++)
			{
				// Destroy takes effect at frame end, but the list is emptied immediately.
				Destroy(_mapList[i].gameObject);
			}

			_mapList.Clear();
		}

		private void SetMyInfo()
		{
			_myClearTimeText.text = string.Format(Tables.Instance.GetString(745006), InfinityDungeonManager.Instance.Floor) + "<color=#FFFFFF> " + InfinityDungeonManager.Instance.ClearTime + "</color>";
			// Rate is scaled by 100, so 0.125 shows as 12.5%.
			_myRankingText.text = "<size=20><color=#00FF00>( " + Tables.Instance.GetString(28018) + " " + (InfinityDungeonManager.Instance.Rate*100f).ToString(         ) + "% ) </color></size>" + InfinityDungeonManager.Instance.MyRanking.ToString() + Tables.Instance.GetString(28004);
		}

		// 도전 중인 던전 부터 보여줌
		private void InitCurrentFloor()
		{
			int maxFloor = Tables.Instance.GetTableLength(TableType.InfinityDungeon);

			// Clamps to the last node. With 10 rows and Floor 10, GetCurrentFloor is 11, so node 9
			// is clicked. Floor 0 clicks node 0.
			if(InfinityDungeonManager.Instance.GetCurrentFloor > maxFloor) _mapList[maxFloor - 1].OnClickedDungeon();
			else _mapList[(InfinityDungeonManager.Instance.GetCurrentFloor) - 1].OnClickedDungeon();

		}

		// CreateMap에서 Invoke로 0.2초 이후에 호출
		public void MoveCurrentFloor()
		{
			// Scrolls only when Floor is above 3. For example, Floor 5 gives GetCurrentFloor 6 and
			// an offset of 3 × 118.656 = 355.968.
			if(InfinityDungeonManager.Instance.Floor > 3)
			{
				_mapGrid.transform.localPosition = new Vector3(0, (InfinityDungeonManager.Instance.GetCurrentFloor - 3) * EachFloorPos);
			}
		}
	}
}

/// <summary>
/// Holds the player's infinity dungeon record and the paging and selection state used by the
/// panels. It exposes the instance set in Awake.
/// </summary>
public class InfinityDungeonManager : MonoBehaviour
{
    private static InfinityDungeonManager _instance;
	
	private int _myRanking;						// 무한 던전 자기 랭킹
	private int _playerIndex;					// 무한 던전 최고 기록 보유 캐릭 번호
	private int _floor;							// 무한 던전 진행 층
	private string _clearTime;					// 무한 던전 진행 층 클리어 타임
	private float _rate;						// 무한 던전 상위 퍼센트
	private int _fatigability;					// 무한 던전 피로도

	private int _currentRankPage;				// 무한 던전 현재 페이지
	private int _totalRankPage;					// 무한 던전 총 페이지
	private int _currentPlayerIndex;			// 무한 던전 현재 캐릭터 인덱스

	public static InfinityDungeonManager Instance { get { return _instance; } }
	
	private int _currentInfinityDungeonIndex;	// 무한 던전 현재 진행하고 있는 던전 인덱스

	void Awake()
	{
		_instance = this;
	}

	public int MyRanking { get { return _myRanking; } }
	public int ClearPlayerIndex { get { return _playerIndex; } }
	public int Floor { get { return _floor; } }
	public string ClearTime { get { return _clearTime; } }
	public float Rate { get { return _rate; } }
	/// <summary>
	/// One past the stored floor. The panel uses it to pick the current map node.
	/// </summary>
	public int GetCurrentFloor { get { return _floor + 1; } }
	public int Fatigability { get { return _fatigability; } set { _fatigability = value; } }
	public int CurrentRankPage { get { return _currentRankPage; } set { _currentRankPage = value; } }
	public int TotalRankPage { get { return _totalRankPage; } set { _totalRankPage = value; } }
	public int CurrentPlayerIndex { get { return _currentPlayerIndex; } set { _currentPlayerIndex = value; } }

	public int CurrentInfinityDungeonIndex
	{
		get { return  _currentInfinityDungeonIndex;}
		set { _currentInfinityDungeonIndex = value;}
	}

	/// <summary>
	/// Overwrites only the record fields. Page, player and dungeon selection are kept.
	/// </summary>
	public void SetInfinityDungeonData(int ranking, int playerIndex, int floor, string clearTime, float rate, int fatigability)
	{
		_myRanking = ranking;
		_playerIndex = playerIndex;
		_floor = floor;
		_clearTime = clearTime;
		_rate = rate;
		_fatigability = fatigability;
	}

	// 현재 무한 던전 이름(층 수) 구함
	public string GetCurrentInfinityDungeonName()
	{
		// Reads through Instance, which is this object when it is the registered instance.
		int infinityDungeonIndex = InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex;
		TRInfinityDungeon infinityDungeonRow = Tables.Instance.GetInfinityDungeon(infinityDungeonIndex);
		return string.Format(GetStringFromTable(745001), infinityDungeonRow.Floor);
	}

	// 테이블에서 텍스트 읽어옴
	private string GetStringFromTable(int index)
	{
		return Tables.Instance.GetString(index);
	}

	public void StartInfinityDungeon()
	{
		StartCoroutine(EnterInfinityDungeon());
	}

	private IEnumerator EnterInfinityDungeon()
	{
		// The row is looked up before the fade so its Scene is fixed for the load.
		var currentDungeon = Tables.Instance.GetInfinityDungeon(_currentInfinityDungeonIndex);
		
		// Set before the scene load so the dungeon scene starts in infinity dungeon mode.
		JALRODEX.Sharing.IsInfinityDungeon = true;

		JALRODEX.UIIndicator.Instance.Show(IndicatorState.Length);
		UIFadeInOut.Instance.FadeOut(0.3f);
		// Polls every frame until the fade-out completes, and only then loads the dungeon scene.
		while (!UIFadeInOut.Instance.IsFadeOut)
			yield return null;

		JALRODEX.AssetBundleLoader.Instance.LoadLevel(currentDungeon.Scene);
	}
}

/*
 * Builds the attendance popup. Initialize destroys old rows, instantiates one record prefab per
 * event day under the scroll content, computes a scroll offset per row, then scrolls to and marks
 * the day flagged as today. Each row's button, flag and cover depend on whether it is today,
 * whether it was rewarded and whether it comes before today. Close and the hide toggle destroy the
 * popup, and the hide toggle also stores the invisible state that AttendanceController reads from
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAttendance : MonoBehaviour
	{
		public static readonly string PrefInvisibleKey = "AttendanceVisibility";
		/// <summary>
		/// Returned when no day has isToday equal to 1; SelectToday then scrolls to the top and
		/// clears every mark.
		/// </summary>
		public const int InvalidTodayIndex = -1;
		public const int PrefVisibleState = 1;
		public const int PrefInvisibleState = 0;

		[SerializeField] private Image _background;
		[SerializeField] private float _recordHeight = 137f;
		[SerializeField] private RectTransform _contentsRoot;
		[SerializeField] private GameObject _recordPrefab;

		[SerializeField] private ScrollRect _scrollRect;
		[SerializeField] private Text _invisibleToggleText;
		[SerializeField] private Toggle _invisibleToggle;

		private List<UIAttendanceRecord> _uiAttendanceRecordList = new List<UIAttendanceRecord>(8);

		private RectTransform _rectTransform;

		private AttendanceController _attendanceController;

		/// <summary>
		/// Overwritten with the day count on every CreateAttendanceRecord call; it sizes and bounds
		/// the scroll pivots.
		/// </summary>
		private int _maxDayCount = 6;

		/// <summary>
		/// Content y offsets per row. The array is allocated on the first CreateScrollPivotList
		/// call and reused afterwards.
		/// </summary>
		private float[] _scrollPivots;

		public void Initialize(AttendanceController attendanceController, DateTime startEventTime, AttendanceEventDay[] attendanceEventDays)
		{
			_attendanceController = attendanceController;

			ClearAttendanceRecord();
			CreateAttendanceRecord(startEventTime, attendanceEventDays);
			CreateScrollPivotList();
			SelectToday(GetTodayCollectionIndex(attendanceEventDays));
		}

		public void OnCloseClicked()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// Only a checked toggle hides the popup. Unchecking leaves the stored preference
		/// unchanged.
		/// </summary>
		public void OnInvisibilityClicked()
		{
			if (_invisibleToggle.isOn)
			{
				PlayerPrefs.SetInt(PrefInvisibleKey, PrefInvisibleState);

				Destroy(gameObject);
			}
		}

		public void ShowInvisibleToggle()
		{
			_invisibleToggle.gameObject.SetActive(true);
		}

		public void HideInvisibleToggle()
		{
			_invisibleToggle.gameObject.SetActive(false);
		}

		public void SetBackground(string path)
		{
			_background.sprite = AssetBundleLoader.Instance.LoadSprite(path);
		}

		private int GetTodayCollectionIndex(AttendanceEventDay[] attendanceEventDays)
		{
			if (attendanceEventDays == null)
			{
				return InvalidTodayIndex;
			}
			
			for (int i = 0; i < attendanceEventDays.Length; ++i)
			{
				if (attendanceEventDays[i].isToday == 1)
				{
					return i;
				}
			}

			return InvalidTodayIndex;
		}
		
		private void ClearAttendanceRecord()
		{
			for (int i = 0; i < _uiAttendanceRecordList.Count; ++i)
			{
				Destroy(_uiAttendanceRecordList[i].gameObject);
			}
			_uiAttendanceRecordList.Clear();
		}

		private void CreateAttendanceRecord(DateTime startEventTime, AttendanceEventDay[] attendantEventDays)
		{
			DateTime determinsticTime = startEventTime;
			// Stays true until the today row is reached. Days before today get a Clear or Fail
			// flag, and days after today get no flag.
			bool isCurrentRecordReceivablePeriod = true;
			_maxDayCount = attendantEventDays.Length;
			for (int i = 0; i < _maxDayCount; ++i)
			{
				AttendanceEventDay attendantDay = attendantEventDays[i];

				GameObject clone = Instantiate(_recordPrefab) as GameObject;
				UIAttendanceRecord uiRecord = clone.GetComponent<UIAttendanceRecord>();
				uiRecord.RectTransform.SetParent(_contentsRoot);

				MyDebugHelper.Reset(uiRecord.RectTransform);
				uiRecord.HideSelectMark();

				// Every row starts covered, and only today's unrewarded row removes the cover
				// below.
				uiRecord.ShowDisableCover();
				if (attendantDay.isToday == 1)
				{
					isCurrentRecordReceivablePeriod = false;
					if (attendantDay.isRewarded == 1)
					{
						uiRecord.ChangeButtonState(ReceivingButtonState.Complete);
						uiRecord.ShowStateFlag(AttendantRecordState.Clear);
						uiRecord.ShowDisableCover();
					}
					else
					{
						uiRecord.ChangeButtonState(ReceivingButtonState.Receivable);
						uiRecord.HideStateFlag();
						uiRecord.HideDisableCover();
					}
				}
				else
				{
					if (attendantDay.isRewarded == 1)
					{
						uiRecord.ChangeButtonState(ReceivingButtonState.Complete);
					}
					else
					{
						uiRecord.ChangeButtonState(ReceivingButtonState.Receivable);
					}

					if (isCurrentRecordReceivablePeriod)
					{
						if (attendantDay.isRewarded == 1)
						{
							uiRecord.ShowStateFlag(AttendantRecordState.Clear);
						}
						else
						{
							uiRecord.ShowStateFlag(AttendantRecordState.Fail);
						}
					}
					else
					{
						uiRecord.HideStateFlag();
					}
				}

				// The display number is dayNum plus one, so dayNum 0 shows DAY1. The date is the
				// start date plus the row's position in days, so row 2 of an event starting on the
				// 10th shows the 12th.
				uiRecord.Initialize(_attendanceController, attendantDay.dayNum + 1, determinsticTime, attendantEventDays[i]);

				determinsticTime = determinsticTime.AddDays(1d);

				_uiAttendanceRecordList.Add(uiRecord);
			}
			// 0 is the bottom of a vertical ScrollRect; SelectToday later sets the content
			// position directly.
			_scrollRect.verticalNormalizedPosition = 0;
		}

		private void CreateScrollPivotList()
		{
			if (_scrollPivots == null)
			{
				_scrollPivots = new float[_maxDayCount];
			}

			for (int i = 0; i < _maxDayCount; ++i)
			{
				// With the default 137 height, row 2 gets offset 274.
				_scrollPivots[i] = _recordHeight * i;
			}
		}

		/// <summary>
		/// Indices 0 to 3 scroll to that row, negative values clamp to 0, and any index above 3
		/// jumps to the last row. For example, with 7 days, index 4 scrolls to row 6.
		/// </summary>
		private void SetScrollPosition(int index)
		{
			const int lastScrollableIndex = 3;
			int lastIndexInDay = _maxDayCount - 1;

			if (index < 0)
			{
				index = 0;
			}
			else if (index > lastScrollableIndex)
			{
				index = lastIndexInDay;
			}

			// Only y is replaced; the content's x position is kept.
			Vector2 SizeArea = _contentsRoot.anchoredPosition;
			SizeArea.y = _scrollPivots[index];
			_contentsRoot.anchoredPosition = SizeArea;
		}

		private void SelectToday(int index)
		{
			if (index == InvalidTodayIndex)
			{
				SetScrollPosition(0);

				// 혹시 모르니 선택 리셋
				for (int i = 0; i < _uiAttendanceRecordList.Count; ++i)
				{
					_uiAttendanceRecordList[i].HideSelectMark();
				}
				return;
			}
			
			SetScrollPosition(index);

			// The index comes from the same days array the rows were built from, so it falls
			// inside the list.
			UIAttendanceRecord uiRecord = _uiAttendanceRecordList[index];
			uiRecord.ShowSelectMark();
		}

		private void SetFont()
		{
			Font font = ControlTower.Instance.GetFont(LangSettings.Current);
			_invisibleToggleText.font = font;
		}

		private void SetText()
		{
			_invisibleToggleText.text = Tables.Instance.GetString(29996);
		}

		void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		// Use this for initialization
		void Start()
		{
			MyDebugHelper.Reset(_rectTransform);
			SetFont();
			SetText();
		}
	}
}

/*
 * One day row of the attendance popup. UIAttendance sets its button, flag, cover and mark, then
 * calls Initialize with the controller, a one-based day number, a date and the day's data.
 * Initialize writes the DAY and date texts and fills one UIAttendanceItem per reward info. The
 * receive button asks the controller for this day's reward using the zero-based number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAttendanceRecord : MonoBehaviour
	{
		[SerializeField] private Text _dayCount;
		[SerializeField] private Text _monthAndDay;

		[SerializeField] private Text _receivingButtonTitle;
		[SerializeField] private Image _receivingButtonImage;
		/// <summary>
		/// Index 0 is the receivable look and index 1 the complete look.
		/// </summary>
		[SerializeField] private Sprite[] _receivingButtonSprites;
		[SerializeField] private GameObject _selectMark;
		[SerializeField] private GameObject _disableCover;

		[SerializeField] private Image _stateFlag;
		/// <summary>
		/// Indexed by the AttendantRecordState value cast to int.
		/// </summary>
		[SerializeField] private Sprite[] _stateFlagSprites;

		[SerializeField] private Vector2 _itemSizeDelta;
		[SerializeField] private UIAttendanceItem[] _attendanceItems;
		[SerializeField] private HorizontalLayoutGroup[] _itemInfoList;
		
		private RectTransform _rectTransform;

		private AttendanceController _attendanceController;

		private int _dayNumber;
		private int _itemInfoCount;

		public RectTransform RectTransform
		{
			get { return _rectTransform; }
		}

		public void OnReceivingButtonClicked()
		{
			// _dayNumber is dayNum plus one, so subtracting one sends the original dayNum.
			_attendanceController.RequestReward(_dayNumber - 1);
		}

		public void ShowStateFlag(AttendantRecordState state)
		{
			_stateFlag.gameObject.SetActive(true);
			_stateFlag.sprite = _stateFlagSprites[(int)state];
		}

		public void HideStateFlag()
		{
			_stateFlag.gameObject.SetActive(false);
		}

		public void ShowSelectMark()
		{
			_selectMark.gameObject.SetActive(true);
		}

		public void HideSelectMark()
		{
			_selectMark.gameObject.SetActive(false);
		}
		
		public void ShowDisableCover()
		{
			_disableCover.gameObject.SetActive(true);
		}

		public void HideDisableCover()
		{
			_disableCover.gameObject.SetActive(false);
		}

		/// <summary>
		/// States other than the two listed leave the sprite and text unchanged.
		/// </summary>
		public void ChangeButtonState(ReceivingButtonState state)
		{
			switch (state)
			{
				case ReceivingButtonState.Receivable:
					{
						_receivingButtonImage.sprite = _receivingButtonSprites[0];
						_receivingButtonTitle.text = GetStringFromTable(29012);
						break;
					}
				case ReceivingButtonState.Complete:
					{
						_receivingButtonImage.sprite = _receivingButtonSprites[1];
						_receivingButtonTitle.text = GetStringFromTable(1013);
						break;
					}
			}
		}

		/// <summary>
		/// 출석 정보가 채워진다.
		/// </summary>
		public void Initialize(AttendanceController attendanceController, int dayNumber, DateTime dateTime, AttendanceEventDay attendantEventDay)
		{
			_attendanceController = attendanceController;
			_dayNumber = dayNumber;
			SetDayCount(_dayNumber);
			SetMonthAndDay(dateTime);
			
			// All info rows are hidden first so a row filled with fewer rewards shows no leftover
			// entries.
			for (int i = 0; i < _itemInfoList.Length; ++i)
			{
				_itemInfoList[i].gameObject.SetActive(false);
			}

			AttendanceEventItemInfo[] attentanceEventDayInfo = attendantEventDay.itemInfo;

			// Info i fills slot i, so there must be no more reward infos than entries in
			// _itemInfoList and _attendanceItems.
			for (int i = 0; i < attentanceEventDayInfo.Length; ++i)
			{
				_itemInfoList[i].gameObject.SetActive(true);
				_attendanceItems[i].Initialize((CommonRewardType)attentanceEventDayInfo[i].resType,
												attentanceEventDayInfo[i].resValue, attentanceEventDayInfo[i].resCount, _itemSizeDelta);
			}

			// A single reward gets spacing 20 in the first layout group; two or more set it to 0.
			if (attentanceEventDayInfo.Length == 1)
			{
				_itemInfoList[0].spacing = 20f;
			}
			else
			{
				_itemInfoList[0].spacing = 0;
			}
		}

		private void SetDayCount(int dayCount)
		{
			_dayCount.text = "DAY" + dayCount.ToString();
		}

		private void SetMonthAndDay(DateTime dateTime)
		{
			// Builds "(" + month + table string 1052 + day + table string 1053 + ")".
			_monthAndDay.text = "(" + dateTime.Month.ToString()
								+ GetStringFromTable(1052) + dateTime.Day.ToString()
								+ GetStringFromTable(1053) + ")";
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}

		private void SetFont()
		{
			Font font = ControlTower.Instance.GetFont(LangSettings.Current);
			_dayCount.font = font;
			_monthAndDay.font = font;
			_receivingButtonTitle.font = font;
		}

		void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
			
		}
		
		// Use this for initialization
		void Start()
		{
			// Runs after the Initialize call that follows instantiation, so the texts are already
			// filled when the font is applied.
			SetFont();
		}
	}
}

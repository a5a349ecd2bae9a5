/*
 * Drives the attendance popup. It reads the shared attendance event data, sorts its days by day
 * number and passes the start date and days to the UIAttendance component on the same object,
 * which builds the rows. A record's receive button calls back into RequestReward, which sends the
 * event id and day number over HttpManager and shows a waiting indicator. A static PlayerPrefs
 * check decides whether the popup may show today.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
	public class AttendanceController : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs key holding the short date string of the last day the visibility check ran;
		/// a mismatch with today's string marks a new day.
		/// </summary>
		public static readonly string PrefsLastTime = "attendanceLastTime";

		private UIAttendance _uiAttendance;

		/// <summary>
		/// 외부에서 호출한다.
		/// </summary>
		/// <param name="uiAttendance"></param>
		public void Initialize(UIAttendance uiAttendance)
		{
			// With no shared event data nothing is drawn, and _uiAttendance keeps whatever it held
			// before.
			if (Sharing.AttendanceEventData == null)
			{
				return;
			}

			_uiAttendance = uiAttendance;
			AttendanceEventData attendanceData = Sharing.AttendanceEventData;

			// The shared array is sorted in place before the UI reads it, because UIAttendance
			// uses array position as row order and as the today index.
			SortDayEvent();
			// DateTime.Parse uses the current culture, so startDate must be in a form it accepts
			// or this call throws.
			_uiAttendance.Initialize(this, DateTime.Parse(attendanceData.startDate), attendanceData.days);
		}

		public void Reinitialize()
		{
			//서버 통신 후 client reset 시기에 server data로 잘못 그려질 수 있어 client data 무시하고 다시 그린다.
			Initialize(_uiAttendance);
		}

		/// <summary>
		/// Returns true on the first call of a new day, after resetting the stored preference to
		/// visible. Later the same day, it returns true only while the preference is still 1. For
		/// example, once the hide toggle stores 0, later calls that day return false, and the next
		/// day's reset shows the popup again.
		/// </summary>
		public static bool CanUIAttendacneVisible()
		{
			bool isLastTime = PlayerPrefs.GetString(PrefsLastTime) == System.DateTime.Now.ToShortDateString();
			if (isLastTime)
			{
				if (PlayerPrefs.HasKey(UIAttendance.PrefInvisibleKey) && PlayerPrefs.GetInt(UIAttendance.PrefInvisibleKey) == UIAttendance.PrefVisibleState)
				{
					Debug.Log(MyDebugHelper.Colored("CanUIAttendacneVisible()- today", DebugLogColorType.fuchsia));
					return true;
				}
			}
			else
			{
				PlayerPrefs.SetInt(UIAttendance.PrefInvisibleKey, UIAttendance.PrefVisibleState);
				PlayerPrefs.SetString(PrefsLastTime, System.DateTime.Now.ToShortDateString());
				Debug.Log(MyDebugHelper.Colored("CanUIAttendacneVisible()- today", DebugLogColorType.brown));
				return true;
			}

			return false;
		}

		/// <summary>
		/// dayNumber is zero-based here, because UIAttendanceRecord passes its one-based display
		/// number minus one.
		/// </summary>
		public void RequestReward(int dayNumber)
		{
			HttpManager.Instance.CallGetAttendanceEvent(Sharing.AttendanceEventData.pkid, dayNumber);
			UIIndicator.Instance.Show(IndicatorState.Waiting);
		}

		public void SetPopupBackground(string path)
		{
			_uiAttendance.SetBackground(path);
		}

		/// <summary>
		/// 이벤트 페이지의 출석 이벤트에서 호출한다.
		/// </summary>
		public void HideInvisibleToggle()
		{
			_uiAttendance.HideInvisibleToggle();
		}
		
		private void SortDayEvent()
		{
			AttendanceEventData attendanceData = Sharing.AttendanceEventData;
			// Sorts ascending by dayNum. Array.Sort is not stable, so days with equal dayNum may
			// swap order.
			Array.Sort<AttendanceEventDay>(attendanceData.days, (day1, day2) =>
			{
				if (day1.dayNum < day2.dayNum)
				{
					return -1;
				}
				else if (day1.dayNum > day2.dayNum)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			});
		}

		// Use this for initialization
		void Start()
		{
			Initialize(_uiAttendance);
		}

		void Awake()
		{
			// Initialize and the setters use this reference, so UIAttendance is expected on the
			// same GameObject.
			_uiAttendance = GetComponent<UIAttendance>();
			LobbyManager.Instance.AttendanceController = this;
		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}

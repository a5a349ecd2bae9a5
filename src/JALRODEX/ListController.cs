/*
 * Keeps a static registry, keyed by ListType, of refresh callbacks, new-flag callbacks and a
 * stored bool flag. Awake registers handlers from several UI classes, and other code then runs or
 * reads them by type through the singleton. The Get and On methods call AppHelper.Quit and return
 * null or false when a type has no entry; the On methods do the same when the wanted callback is
 * empty. Because the dictionary is static, entries stay when a controller instance is replaced.
 */
using UnityEngine;

using System.Collections.Generic;

namespace JALRODEX {
    public delegate bool OnRefrashListDelegate();
    //bool = new flag
    public delegate void OnCheckNewFlagDelegate(); 


    public class ListController : MonoBehaviour
    {
        private static ListController _instance;
        /// <summary>
        /// One registry entry: a multicast refresh callback, a multicast new-flag callback and a
        /// stored bool, each of which stays null or false until set.
        /// </summary>
        public class ListInfo
        {
			private OnRefrashListDelegate _refrashDelegate;
			private OnCheckNewFlagDelegate _checkFlagDelegate;

			private bool _flag;

			public OnRefrashListDelegate RefrashDelegate
			{
				get { return _refrashDelegate; }
				set { _refrashDelegate = value; }
			}

            public OnCheckNewFlagDelegate CheckNewFlag
            {
				get { return _checkFlagDelegate; }
				set { _checkFlagDelegate = value; }
            }

			public bool Flag
			{
				get { return _flag; }
				set { _flag = value; }
			}
        }

        public static ListController Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// Static, so registrations outlive the component; a handler already registered for a type
        /// is not added again.
        /// </summary>
        private static Dictionary<ListType, ListInfo> _listInfos = new Dictionary<ListType, ListInfo>();

        private void Awake()
        {
            Inisialize();
        }

        /// <summary>
        /// Lobby and Mail are the only types given a refresh callback here; the rest get only
        /// new-flag checks. Registering again re-adds the same static methods without duplicates,
        /// because delegates for the same static method compare equal.
        /// </summary>
        private void Inisialize()
        {
			_instance = this;
            AddRefrashDele(ListType.Lobby, new OnRefrashListDelegate(UserMailList.GetMailList));
            AddCheckFlagDele(ListType.Lobby, new OnCheckNewFlagDelegate(UserMailList.CheckNewFlag));
            // Lobby's checks run UserMailList.CheckNewFlag first and then
            // UITeamMarkNew.CheckNewFlag, in registration order.
            AddCheckFlagDele(ListType.Lobby, new OnCheckNewFlagDelegate(UITeamMarkNew.CheckNewFlag));

            AddRefrashDele(ListType.Mail, new OnRefrashListDelegate(UserMailList.GetMailList));
            AddCheckFlagDele(ListType.Mail, new OnCheckNewFlagDelegate(UIMail.ChcekTabsNewFlag));

            AddCheckFlagDele(ListType.HeroList, new OnCheckNewFlagDelegate(UIHeroList.CheckNewFlag));
            AddCheckFlagDele(ListType.HeroList, new OnCheckNewFlagDelegate(UIHeroList.CheckNewFlagCards));

            AddCheckFlagDele(ListType.HeroListInfo, new OnCheckNewFlagDelegate(UIHeroListPlayerInfo.CheckLeftTabNewFlag));

            AddCheckFlagDele(ListType.Affinity, new OnCheckNewFlagDelegate(UILobbyMain.CheckAffinityNewFlag));

            AddCheckFlagDele(ListType.Mission, new OnCheckNewFlagDelegate(UIMission.CheckMissionsForNewFlag));

            AddCheckFlagDele(ListType.Quest, new OnCheckNewFlagDelegate(UIQuest.CheckQuestForNewFlag));

            AddCheckFlagDele(ListType.BlackSmith, new OnCheckNewFlagDelegate(BlacksmithChecker.SetBlacksmithChecker));
        }

		/// <summary>
		/// Dele 이벤트를 추가한다 TypeEnum종류별 추가할 수 있다.
		/// </summary>
		public void AddRefrashDele(ListType type, OnRefrashListDelegate tempEvent)
		{
			// Removing before adding leaves one copy of the handler at the end of the invocation
			// list; removing from a null delegate leaves null, so an entry created by SetFlag
			// still gets the handler.
			if (_listInfos.ContainsKey(type))
			{
				var info = _listInfos[type];
				info.RefrashDelegate -= tempEvent;
				info.RefrashDelegate += tempEvent;
			}
			else
			{
				var info = new ListInfo();
				info.RefrashDelegate = tempEvent;
				_listInfos.Add(type, info);
			}
		}

        /// <summary>
        /// Dele 이벤트를 추가한다 TypeEnum종류별 추가할 수 있다.
        /// </summary>
        public void AddCheckFlagDele(ListType type, OnCheckNewFlagDelegate tempEvent)
        {
            // Same remove-then-add rule as AddRefrashDele, applied to the new-flag callbacks.
            if (_listInfos.ContainsKey(type))
            {
                var info = _listInfos[type];
                info.CheckNewFlag -= tempEvent;
                info.CheckNewFlag += tempEvent;
            }
            else
            {
                var info = new ListInfo();
                info.CheckNewFlag = tempEvent;
                _listInfos.Add(type, info);
            }
        }


        /// <summary>
        /// 리스트컨트롤러에게 플래그를 바로 셋팅한다.
        /// </summary>
        public void SetFlag(ListType type,bool flag)
        {
            // A new type gets an entry with both callbacks null, so OnRefrashDelegate and
            // OnCheckDelegate still quit for it until callbacks are added.
            if (_listInfos.ContainsKey(type))
            {
                var info = _listInfos[type];
                info.Flag = flag;
            }
            else
            {
                var info = new ListInfo();
                info.Flag = flag; 
                _listInfos.Add(type, info);
            }
        }


        /// <summary>
        /// 델리게이트를 받아온다
        /// </summary>
        public OnRefrashListDelegate GetRefrashDelegate(ListType type)
		{
			// An unregistered type calls AppHelper.Quit and returns null; a registered type can
			// still return null if no refresh callback was ever added.
			if (_listInfos.ContainsKey(type))
			{
				var info = _listInfos[type];
				return info.RefrashDelegate;
			}
			else
			{
                AppHelper.Quit();
				return null;
			}
		}


        /// <summary>
        /// 델리게이트를 받아온다
        /// </summary>
        public OnCheckNewFlagDelegate GetFlagDelegate(ListType type)
        {
            if (_listInfos.ContainsKey(type))
            {
                var info = _listInfos[type];
                return info.CheckNewFlag;
            }
            else
            {
                AppHelper.Quit();
                return null;
            }
        }
        /// <summary>
        /// 플래그를 받아온다
        /// </summary>
        public bool GetFlag(ListType type)
        {
            // Returns false both for a registered type whose flag was never set and, after
            // AppHelper.Quit, for a missing type.
            if (_listInfos.ContainsKey(type))
            {
                var info = _listInfos[type];
                return info.Flag;
            }
            else
            {
                AppHelper.Quit();
                return false;
            }
        }

        /// <summary>
        /// 리스트의 리프레시 이벤트를 실행한다.
        /// </summary>
        public bool OnRefrashDelegate(ListType type)
        {
            // A multicast bool delegate returns only its last handler's result; that result is
            // discarded here, and true is returned whenever the handlers ran.
            if (_listInfos.ContainsKey(type) && _listInfos[type].RefrashDelegate!=null)
            {
                _listInfos[type].RefrashDelegate();
                return true;
            }
            else
            {
                AppHelper.Quit();
                return false;
            }
        }


        /// <summary>
        /// NewFlag를 반환하는 이벤트를 실행한다.
        /// </summary>
        public bool OnCheckDelegate(ListType type)
        {
            // Runs every registered check in registration order; a missing type or an empty
            // callback list calls AppHelper.Quit and returns false.
            if (_listInfos.ContainsKey(type) && _listInfos[type].CheckNewFlag != null)
            {
                _listInfos[type].CheckNewFlag();
                return true;
            }
            else
            {
                AppHelper.Quit();
                return false;
            }
        }

    }
}

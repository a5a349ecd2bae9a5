/*
 * Runs a raid list panel with tabs: activating it or switching tabs deselects the old tab,
 * disables the scroll and shows a receiving indicator, and OnReceived later fills the scroll from
 * Raids.Instance.Items. _currentTabIndex starts at -1, so the first Activate selects the first tab
 * and later activations only reload the current one. Selecting an item stores the raid in Raids
 * and asks HttpManager for it by server index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRaidList : MonoBehaviour, IUITabButtonUser
    {
        [SerializeField]
        private UITabButton[] _tabs;
        [SerializeField]
        private Image[] _tabTexts;
        [SerializeField]
        private UISmartVertScroll _scroll;
        [SerializeField]
        private GameObject _itemPrefab;
        int _currentTabIndex = -1;

        #region UnityMethods

        void Awake()
        {
            useGUILayout = false;

            // Tabs report clicks through OnTabButton, so each needs this panel as its user.
            for (int i = 0; i < _tabs.Length; ++i) _tabs[i].User = this;

            var basename = new string[] { "TabDoing", "TabResult" };
            for (int i = 0; i < _tabTexts.Length; i++)
            {
                // The sprite name joins the tab's base name and the language short name; basename
                // order must match _tabTexts.
                _tabTexts[i].sprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RaidTexts, basename[i] + "_" + LangSettings.GetShortName());
                if (_tabTexts[i].sprite == null)
                {
                    // A missing tab sprite quits the application, and return skips the remaining
                    // tabs.
                    AppHelper.Quit();
                    return;
                }
            }
        }
        void OnDestroy()
        {
            for (int i = 0; i < _tabTexts.Length; i++)
            {
                _tabTexts[i].sprite = null;
            }
        }
        #endregion

        void RequestList()
        {
            _scroll.Disable();
            UIIndicator.Instance.Show(IndicatorState.Receiving);
        }
        void OnSetItem(UISmartScrollItem item)
        {
            UIRaidListItem itemData = item as UIRaidListItem;
            itemData.Set(this);
        }
        public void Activate()
        {
            if (_currentTabIndex == -1) OnTabButton(_tabs[0]);
            else RequestList();
            gameObject.SetActive(true);
        }
        public void OnTabButton(UITabButton sender)
        {
            int j = 0;
            // An unknown sender leaves j equal to _tabs.Length, which the check below ignores, as
            // it does a click on the already selected tab.
            for (; j < _tabs.Length; ++j) if (_tabs[j] == sender) break;
            if (_currentTabIndex != j && j < _tabs.Length)
            {
                if (_currentTabIndex != -1) _tabs[_currentTabIndex].IsSelected = false;

                _currentTabIndex = j;
                _tabs[_currentTabIndex].IsSelected = true;

                RequestList();
            }
        }
        public void OnClose()
        {
            gameObject.SetActive(false);
        }
        public void OnReceived()
        {
            // The row count comes from Raids.Instance.Items.Count, and OnSetItem passes this panel
            // to each created item.
            _scroll.SetScroll<UIRaidListItem>(690.0f, 125f, 1, 4, Raids.Instance.Items.Count, _itemPrefab, OnSetItem);
        }

        public void OnItemSelected(RaidInfo raid)
        {
            Raids.Instance.SetSelectedRaid(raid);
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallFriendRaidGet(raid.ServerIndex);
        }
    }
}

/*
 * Drives the daily dungeon screen, whose tabs stand for days of the week indexed as DayOfWeek,
 * from Sunday 0 to Saturday 6. Enabling loads the daily dungeon atlas group and asks the server
 * for the date, and disabling unloads the atlas. SetActivate and SetAnotherDay relabel every tab,
 * set its icon and uncover only the tab for the chosen day. They then hand that day to
 * UIDungeon.SetAnotherStage, which fills the three difficulty panels with that day's stages.
 * SetActivate uses the current date and may start a tutorial, while SetAnotherDay takes the day
 * from its caller.
 */
namespace JALRODEX
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    
    public class UIDailyDungeon : MonoBehaviour
    {
        [SerializeField]
        private UITabController tabController;
        [SerializeField]
        private UIDungeonStageInfo dungeonDetailInfo;
        [SerializeField]
        private UIDungeon uiDungeon;

        /// <summary>
        /// Tab icons are indexed by tab, so entry i goes with the tab for DayOfWeek i. This array
        /// and the label arrays below each hold seven entries, so at most seven tabs can be filled.
        /// </summary>
        private string[] sprites = { "shop_icon_gold4", "material_2_08", "material_2_01", "material_2_02", "material_2_06",
            "material_2_04", "material_2_03" };

        public UIDungeonStageInfo DungeonDetailInfo { get { return dungeonDetailInfo; } }
        public bool IsOpenDetailInfo { get { return dungeonDetailInfo.gameObject.activeSelf; } }

        void OnEnable()
        {
            AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.DailyDungeon);
            // 서버의 시간을 가져오는 패킷을 보낸다.
            HttpManager.Instance.CallGetDate();
        }

        void OnDisable()
        {
            // Skips the unload when no loader instance is available at disable time.
            if (AssetBundleLoader.Instance != null)
            {
                AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(AtlasGroup.DailyDungeon);
            }
        }

        public void Activate()
        {
            SetActivate();
        }

        void SetActivate()
        {
            gameObject.SetActive(true);

            // The tutorial is queued only while this tutorial slot is not 10000 and the team level
            // has reached the unlock level of the event attack content.
            if (Sharing.Tutorial[(int)FirstTutorialID.DailyDungeonAttack] != 10000)
            {
                if(UserGoodsInfo.TeamLevel >= Tables.Instance.GetUnlock((int)ContentsUnLock.EVENTATTACK).UnlockLevel)
                {
                    TutorialManager.Instance.SetTutorialInputCommand(TutorialType.DailyDungeonTutorial);
                }
            }
            dungeonDetailInfo.gameObject.SetActive(false);

            int tabCount = tabController.GetTabCount();

            // Casting DayOfWeek gives 0 for Sunday through 6 for Saturday, and the loop compares
            // that with each tab index. For example, on Wednesday (3) only tab 3 loses its cover.
            int dayOfTheWeek = (int)Sharing.currentDate.DayOfWeek;
            string[] tempTexts = { Tables.Instance.GetString(337),Tables.Instance.GetString(331), Tables.Instance.GetString(332), Tables.Instance.GetString(333),
                                    Tables.Instance.GetString(334), Tables.Instance.GetString(335), Tables.Instance.GetString(336)};
            for (int i = 0; i < tabCount; i++)
            {
                UITabButton tab = tabController.GetTab(i);
                Text label = tab.transform.Find("Text").gameObject.GetComponent<Text>(); 
                label.text = tempTexts[i];

                Image partsIcon = tab.transform.Find("Icon").gameObject.GetComponent<Image>();
                if(partsIcon != null)
                {
                    partsIcon.sprite = AssetBundleLoader.Instance.LoadSprite(sprites[i]);
                }

                //오늘 요일 스테이지는 활성화
                //아니면 비활성화
                GameObject coverObj = tab.transform.Find("Cover").gameObject;
                // Every tab is covered first and only today's tab is then uncovered, so no tab
                // keeps its state from an earlier call.
                coverObj.SetActive(true);

                if(dayOfTheWeek == i)
                {
                    coverObj.SetActive(false);
                }
            }

            uiDungeon.SetAnotherStage(dayOfTheWeek);
        }

        public void SetAnotherDay(int dayNum)
        {
            dungeonDetailInfo.gameObject.SetActive(false);

            int tabCount = tabController.GetTabCount();
            string[] tempTexts = { Tables.Instance.GetString(337),Tables.Instance.GetString(331), Tables.Instance.GetString(332), Tables.Instance.GetString(333),
                                    Tables.Instance.GetString(334), Tables.Instance.GetString(335), Tables.Instance.GetString(336)};
            for (int i = 0; i < tabCount; i++)
            {
                UITabButton tab = tabController.GetTab(i);
                Text label = tab.transform.Find("Text").gameObject.GetComponent<Text>();
                label.text = tempTexts[i];

                Image partsIcon = tab.transform.Find("Icon").gameObject.GetComponent<Image>();
                if (partsIcon != null)
                {
                    partsIcon.sprite = AssetBundleLoader.Instance.LoadSprite(sprites[i]);
                }

                // Uses the same cover rule as SetActivate but for the requested day, so browsing
                // another day shows that tab as open.
                if (dayNum == i)
                {
                    GameObject coverObj = tab.transform.Find("Cover").gameObject;
                    coverObj.SetActive(false);
                }
                else
                {
                    GameObject coverObj = tab.transform.Find("Cover").gameObject;
                    coverObj.SetActive(true);
                }
            }

            uiDungeon.SetAnotherStage(dayNum);
        }


        public void OnClickHelpBtn()
        {
            LobbyManager.Instance.HelpMove(HelpType.DailyDungeon);
        }
    }
}

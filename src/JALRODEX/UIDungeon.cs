/*
 * Shows the three difficulty panels of the daily dungeon for one day and starts the chosen stage.
 * Stage ids are built as 20100000 + 10 × day + 1 + difficulty, so each day owns three consecutive
 * ids. Start fills the panels for the current date, SetAnotherStage refills them for a given day,
 * and both record that day in dayNumber. OnDungeonClick rebuilds the id from dayNumber and the
 * clicked difficulty, so it follows whichever day was shown last.
 */
namespace JALRODEX
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;

    public class UIDungeon : MonoBehaviour
    {
        /// <summary>
        /// Ordered to match panel indexes 0 to 2, which the panel arrays and levelFrame also use.
        /// </summary>
        public enum LEVEL
        {
            EASY,
            NORMAL,
            HARD
        }
      
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text AvailableCountText;
        [SerializeField]
        private Text count;
        [SerializeField]
        private Image[] levelIcons;
        [SerializeField]
        private Image[] bgImgs;
        [SerializeField]
        private Text[] btnText;
        [SerializeField]
        private Image[] frameImgs;

        [SerializeField]
        private Text[] attackPowerTitle;
        [SerializeField]
        private Text[] attackPowerValue;

        [SerializeField]
        private UIDungeonStageInfo dungeonStageInfo;
        
        private string[] levelFrame = { "dailyStage_backpanel_easy", "dailyStage_backpanel_normal", "dailyStage_backpanel_hard" };

        private int dayNumber;

        void Start()
        {
            AvailableCountText.text = Tables.Instance.GetString(32004);
            // Shows the entries used so far against a limit of three, the same limit that
            // OnDungeonClick enforces.
            count.text = UserGoodsInfo.DailyDungeonCount + "/" + "3";

            dayNumber = (int)Sharing.currentDate.DayOfWeek; 

            int stageNum = 20100000;
            //스테이지 번호 생성
            stageNum += 10 * (int)Sharing.currentDate.DayOfWeek;
            // For Tuesday (2) this gives 20100021, and the loop below reads 20100021, 20100022 and
            // 20100023 for panels 0, 1 and 2.
            ++stageNum;

            for (int i = 0; i < btnText.Length; ++i)
            {
                btnText[i].text = Tables.Instance.GetString(1020);
            }

            //스테이지활성화
            for (int i = 0; i < 3; ++i)
            {
                int index = stageNum + i;

                TRStage currentStage = Tables.Instance.GetStage(index);

                TREnemy currentEnemy = Tables.Instance.GetEnemy(currentStage.Monsters[0]);

                // The panel icon comes from the first monster listed in the stage.
                levelIcons[i].sprite = AssetBundleLoader.Instance.LoadSprite("Daily_" + currentEnemy.ImageIcon);

                bgImgs[i].sprite = AssetBundleLoader.Instance.LoadSprite(levelFrame[i]);
                frameImgs[i].sprite = AssetBundleLoader.Instance.LoadSprite("dailyStage_frame_monsterpanel");
                attackPowerTitle[i].text = Tables.Instance.GetString(612);
                attackPowerValue[i].text = currentStage.RecommendedAttackPower.ToString();

                // Resizes each image to match the sprite just assigned.
                bgImgs[i].SetNativeSize();
                levelIcons[i].SetNativeSize();
            }
        }

        void Update()
        {
        
        }

        /// <summary>
        /// Unlike Start, this leaves attack power titles and button labels as set before.
        /// </summary>
        public void SetAnotherStage(int dayNum)
        {
            // Recorded so that a later OnDungeonClick builds ids for this day rather than the
            // current one.
            dayNumber = dayNum;

            count.text = UserGoodsInfo.DailyDungeonCount + "/" + "3";

            //스테이지 번호 생성
            int stageNum = 20100000;
            stageNum += 10 * dayNum;
            ++stageNum;

            //스테이지활성화
            for (int i = 0; i < 3; ++i)
            {
                int index = stageNum + i;

                TRStage currentStage = Tables.Instance.GetStage(index);

                TREnemy currentEnemy = Tables.Instance.GetEnemy(currentStage.Monsters[0]);

                levelIcons[i].sprite = AssetBundleLoader.Instance.LoadSprite("Daily_" + currentEnemy.ImageIcon);

                bgImgs[i].sprite = AssetBundleLoader.Instance.LoadSprite(levelFrame[i]);
                frameImgs[i].sprite = AssetBundleLoader.Instance.LoadSprite("dailyStage_frame_monsterpanel");
                attackPowerValue[i].text = currentStage.RecommendedAttackPower.ToString();
                bgImgs[i].SetNativeSize();
                levelIcons[i].SetNativeSize();
            }
        }

        
        public void OnDungeonClick(int level)
        {
            SoundManager.Instance.PlaySound(SoundType.SOUND, (int)SoundID.Touch_Normal, 0f);

            // At three or more used entries, a single-button popup shows string 20401 and no stage
            // is selected.
            if (UserGoodsInfo.DailyDungeonCount >= 3)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(20401));
                return;
            }

            int stageNum = 20100000;
            stageNum += 10 * dayNumber;
            // level is the 0-based panel index, so day 3 with level 2 gives 20100000 + 30 + 3 =
            // 20100033, the same id the panel loop built for panel 2.
            stageNum += level + 1;

            //선택한 스테이지 지정.
            Sharing.SetCurrentStage(stageNum);
            dungeonStageInfo.Show();
        }

    }

}

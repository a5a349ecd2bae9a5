/*
 * Fills one list entry for an ongoing raid from server raid data and the boss tables, then counts
 * its remaining time down every frame. SetRaidInfo is the entry point: it sets fonts, finds the
 * boss, fills the labels and HP bar, starts the timer and leaves the entry unselected. Select,
 * Unselect and HideSelect switch between the two selection markers. The other public methods swap
 * the background sprite, show or hide the clear mark and toggle the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRaidOngoingPrefab : MonoBehaviour
	{
		public ServerRaidInfo RaidInformation;
		public TRBoss BossInfo;
		private int BossIndex;

		public Image BossIcon;
		public Text BossLvTitle;
		public Text BossLv;
		public Text BossName;
		public Text BossHP;
		public Image BossHPGage;
		public Text TryCnt;
		public GameObject UnselectMark;
		public GameObject SelectLine;

		public Text LimitTime;
		private float timeLeft;

		public Text Local_DeadTime;
		public Text Local_JoinCount;

        [SerializeField]
        private Text _finderTitle;
        [SerializeField]
        private Text _finderName;

        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _clearMark;
        [SerializeField]
        private Sprite[] _backgrounds;

        [SerializeField]
        private Button _button;

		private readonly int TryMaxCount = 3;

		public Button GetButton { get { return _button; } }

		public void SetRaidInfo(ServerRaidInfo raidInfo)
		{
            SetFont();

            Local_JoinCount.text = string.Empty;

			RaidInformation = raidInfo;
			// The boss comes from the first entry of the stage's monster list, so a stage whose
			// list is empty throws here.
			BossIndex = Tables.Instance.GetStage(RaidInformation.stageIndex).Monsters[0];
			BossInfo = Tables.Instance.GetBoss(BossIndex);

			BossIcon.sprite = UILobbyRaid.GetBossIcon(BossInfo.Path);
			BossLv.text = RaidInformation.bossLevel.ToString();
			BossName.text = BossInfo.Name;
			BossHP.text =  raidInfo.bossRemainHp.ToString() + " / " + raidInfo.bossMaxHp.ToString();
			// HP bar fill fraction: for example, 300 remaining of 1200 gives 0.25. The float casts
			// keep the division fractional instead of truncating it.
			BossHPGage.fillAmount = (float)raidInfo.bossRemainHp / (float)raidInfo.bossMaxHp;

            _finderTitle.text = Tables.Instance.GetString(29041);

            _finderName.text = raidInfo.finder;

            TryCnt.text = string.Empty;

			// Seeding the timer and formatting it at once means the label is correct before the
			// first Update runs.
			timeLeft = raidInfo.timeLeft;
			SetTime();

			Unselect();
		}

		public void Select()
		{
			UnselectMark.SetActive(false);
			SelectLine.SetActive(true);
		}

		public void Unselect()
		{
			UnselectMark.SetActive(true);
			SelectLine.SetActive(false);
		}
		
		public void HideSelect()
		{
			UnselectMark.SetActive(false);
			SelectLine.SetActive(false);
		}

		void Update()
		{
			// When the countdown reaches zero it is clamped there, and the label is no longer
			// refreshed after that frame.
			if (timeLeft > 0)
			{
				timeLeft -= TimeHelper.DeltaRealTime;
				if (timeLeft < 0)
					timeLeft = 0;

				SetTime();
			}
		}

		void SetTime()
		{
			// Splits the remaining seconds into hours, minutes and seconds. For example, 3725.9
			// gives 1, 2 and 5, shown as 01:02:05 after the prefix string.
			int h = (int)(timeLeft / 3600);
			int m = (int)(timeLeft % 3600 / 60);
			int s = (int)(timeLeft % 60);

            string str1 = Tables.Instance.GetString(28008);
            string str2 = Tables.Instance.GetString(28009);

            string str = Tables.Instance.GetString(29008);

            LimitTime.text = string.Format("{0} {1:00}:{2:00}:{3:00}", str, h, m, s);
		}

        void SetFont()
        {
            BossLvTitle.font = ControlTower.Instance.GetFont(0);
            BossLv.font = ControlTower.Instance.GetFont(0);
            BossName.font = ControlTower.Instance.GetFont(0);
            BossHP.font = ControlTower.Instance.GetFont(0);
            TryCnt.font = ControlTower.Instance.GetFont(0);
            LimitTime.font = ControlTower.Instance.GetFont(0);
            Local_JoinCount.font = ControlTower.Instance.GetFont(0);
            _finderTitle.font = ControlTower.Instance.GetFont(0);
            _finderName.font = ControlTower.Instance.GetFont(0);
        }

        void SetBackground(Sprite sprite)
        {
            _background.sprite = sprite;
        }

        public void ShowClearMark()
        {
            _clearMark.gameObject.SetActive(true);
        }

        public void HideClearMark()
        {
            _clearMark.gameObject.SetActive(false);
        }

        public void SetBackground(RaidOngoingBoss type)
        {
            // The enum value is used directly as an index into the serialized sprite array, so
            // both must stay in the same order. SetNativeSize then resizes the image to the chosen
            // sprite.
            _background.sprite = _backgrounds[(int)type];
            _background.SetNativeSize();
        }

        public void EnableButton()
        {
            // Toggles only the Button component, so the entry stays visible but stops responding
            // to clicks when disabled.
            _button.enabled = true;
        }

        public void DisableButton()
        {
            _button.enabled = false;
        }
    }
}

/*
 * Shows the boss raid result screen when a raid battle ends. Awake registers the single instance,
 * records the boss's remaining HP and hides the panel. Show then fills the localized labels and
 * the party slots, and takes the first monster of the current raid stage as the boss. It animates
 * the HP gauge from the recorded HP down to the boss's current hitpoints, reports the result to
 * Raids and plays the wing and sword intro. The buttons go through OnButton, which sets
 * Sharing.SceneParameter and fades out before BattleManager leaves the battle. iTween calls
 * GageAnimation and SwordAniEnd by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRaidResult : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake and cleared by OnDestroy, so Instance is null before the panel wakes and
        /// after it is destroyed; the panel that woke most recently wins.
        /// </summary>
        private static UIRaidResult _instance;
        public static UIRaidResult Instance { get { return _instance; } }

        [SerializeField] private Image[] _buttonTexts = null;                       // 로비, 다시하기 버튼의 text들
        [SerializeField] private Text _total = null;                                // 누적 데미지
        [SerializeField] private Text _current = null;                              // 이번 데미지
        [SerializeField] private Text _playTime = null;                             // 플레이타임
        [SerializeField] private Image _bossIcon = null;                            // 보스 아이콘
        [SerializeField] private Text _bossName = null;                             // 보스 이름
        [SerializeField] private Image _hpGage = null;                              // 에너미 HP 게이지
        [SerializeField] private Text _hpText = null;                               // 에너미 HP
        [SerializeField] private GameObject _leftWing = null;
        [SerializeField] private GameObject _rightWing = null;
        [SerializeField] private GameObject _leftSword = null;
        [SerializeField] private GameObject _rightSword = null;
        [SerializeField] private GameObject _result = null;
        
        /// <summary>
        /// HP the boss had when this panel woke; Show uses it as the gauge's starting point.
        /// </summary>
        private int _starthp;
        /// <summary>
        /// Cached in Show for GageAnimation, which divides by it on every tween step.
        /// </summary>
        private int _bossMaxHP;

        public UIResultPlayer[] ResultPlayer;   // 플레이어 인포

        /// <summary>
        /// Static labels filled from the string table each time Show runs.
        /// </summary>
        public Text Local_PlayTime;
        public Text Local_RaidBoss;
        public Text Local_Damage;
        public Text Local_Lobby;
        public Text Local_Regame;
        
        private void Awake()
        {
            // Skips Unity's legacy OnGUI layout pass for this component.
            useGUILayout = false;

            _instance = this;


            // Captured at wake-up, before Show reports the battle result to Raids, so the gauge
            // can start from this earlier value.
            _starthp = Sharing.RaidInformation.bossRemainHp;



            // Hidden right after registering, so Instance can be used while the panel stays
            // invisible until Show.
            gameObject.SetActive(false);
        }
        private void OnDestroy()
        {
            _instance = null;
        }

        // 보스 레이드 결과 창과 연출 출력
        public void Show(int damage, int totalDamage)
        {
            SoundManager.Instance.PlayBGMOnce("BGM_Win");

            Local_PlayTime.text = Tables.Instance.GetString(110004);
            Local_RaidBoss.text = Tables.Instance.GetString(31013);
            Local_Damage.text = Tables.Instance.GetString(29019);
            Local_Lobby.text = Tables.Instance.GetString(29026);
            Local_Regame.text = Tables.Instance.GetString(100009);


            // Each slot takes the party member at the same index, so CurrentParty needs at least
            // ResultPlayer.Length entries; a null member hides that slot in Load.
            for(int i = 0; i < ResultPlayer.Length; ++i)
            {
                ResultPlayer[i].Load(Sharing.CurrentParty[i]);
                ResultPlayer[i].Initialize();
            }



            _playTime.text = BattleManager.Instance.GetPlayTime();

            var enemyIndex = Tables.Instance.GetStage(Raids.Instance.GetStageIndex()).Monsters[0];
            var enemyTable = Tables.Instance.GetBoss(enemyIndex);
            _bossIcon.sprite = AssetBundleLoader.Instance.LoadSprite("mon_raid_" + enemyTable.Path);
            _bossName.text = enemyTable.Name;

            // 보스 HP 게이지
            _bossMaxHP = Sharing.RaidInformation.bossMaxHp;
            // Example: 750 remaining of 1000 starts the gauge at 0.75.
            _hpGage.fillAmount = (float)_starthp / (float)_bossMaxHP;
            _hpText.text = _starthp.ToString("N0") + " / " + _bossMaxHP.ToString("N0");

            // After a 1 second delay the value eases over 2 seconds from the recorded HP to the
            // boss's current hitpoints, and iTween passes each intermediate value to
            // GageAnimation.
            Hashtable param = new Hashtable();
            param.Add("from", _starthp);
            param.Add("to", (int)CharActivities.Boss.GetStatus(StatusType.Hitpoint));
            param.Add("onCompleteTarget", gameObject);
            param.Add("onupdate", "GageAnimation");
            param.Add("easeType", "easeOutCubic");
            param.Add("time", 2.0f);
            param.Add("delay", 1.0f);
            iTween.ValueTo(gameObject, param);

            _total.text = totalDamage.ToString("N0");
            // With N0 formatting a damage of 1200 shows as (+1,200), using the current culture's
            // grouping.
            _current.text = "(+" + damage.ToString("N0") + ")";

            Raids.Instance.OnRaidBattleResult(CharActivities.Boss.GetStatus(StatusType.Hitpoint));

            // Activated only after every field and the gauge tween are set up, so the panel
            // appears already filled.
            gameObject.SetActive(true);

            // 결과창 연출 애니매이션
            WingAni();
            // With the delays in SwordAni, SwordAniEnd runs about 0.8 seconds after Show (a 0.65 s
            // delay plus a 0.15 s move).
            SwordAni();

            AdjustUIText();
        }
        
        private void AdjustUIText()
        {
            
        }

        private void SetFont()
        {
            // Font 0 from ControlTower goes to both the value texts and the label texts.
            Font font = ControlTower.Instance.GetFont(0);

            _total.font = font;
            _current.font = font;
            _playTime.font = font;
            _bossName.font = font;
            _hpText.font = font;


            Local_PlayTime.font = font;
            Local_RaidBoss.font = font;
            Local_Damage.font = font;
            Local_Lobby.font = font;
            Local_Regame.font = font;
        }

        // 버튼
        public void OnButton(int index)
        {
            SoundManager.Instance.PlaySound(1, 16);

            // A value that matches neither case leaves SceneParameter unchanged, and the exit
            // below still runs.
            RaidResultButtonType uiIndex = (RaidResultButtonType)(index);
            switch (uiIndex)
            {
                case RaidResultButtonType.Lobby:
                    Sharing.SceneParameter = 0;
                    break;
                case RaidResultButtonType.Retry:
                    Sharing.SceneParameter = 5;
                    break;
            }

            // Both buttons leave the same way; only SceneParameter differs between them.
            StartCoroutine(GoToLobby());
        }
        private IEnumerator GoToLobby()
        {
            Sharing.IsRaidBattle = false;

            UIFadeInOut.Instance.FadeOut(0.3f);
            // The raid flag is already cleared; this loop checks once per frame, so
            // BattleManager.GoToLobby runs only after the fade-out reports finished.
            while (!UIFadeInOut.Instance.IsFadeOut)
                yield return null;

            BattleManager.Instance.GoToLobby();
        }

        // 에너미 HP 게이지
        public void GageAnimation(int _value)
        {
            // Called by name from the tween set up in Show, so renaming it stops the gauge
            // animation; for example, 500 with a max of 1000 shows 500 / 1,000 and a half-filled
            // gauge.
            _hpText.text = _value.ToString("N0") + " / " + _bossMaxHP.ToString("N0");
            _hpGage.fillAmount = (float)_value / (float)_bossMaxHP;
        }





        // 보스레이드 연출 추가
        private void WingAni()
        {
            // Turns both wings to zero local rotation over 0.8 seconds; easeOutBack overshoots
            // slightly before settling.
            Hashtable param = new Hashtable();
            param.Add("rotation", new Vector3(0, 0, 0));
            param.Add("islocal", true);
            param.Add("time", 0.8f);
            param.Add("easetype", iTween.EaseType.easeOutBack);
            iTween.RotateTo(_leftWing, param);
            iTween.RotateTo(_rightWing, param);
        }
        private void SwordAni()
        {
            // The left sword starts after 0.45 s and the right after 0.65 s, and each moves for
            // 0.15 s to mirrored local positions.
            Hashtable param = new Hashtable();
            param.Add("position", new Vector3(-50.7f, 45.5f, 0.0f));
            param.Add("islocal", true);
            param.Add("time", 0.15f);
            param.Add("delay", 0.45f);
            param.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.MoveTo(_leftSword, param);

            Hashtable param2 = new Hashtable();
            param2.Add("position", new Vector3(50.7f, 45.5f, 0.0f));
            param2.Add("islocal", true);
            param2.Add("time", 0.15f);
            param2.Add("delay", 0.65f);
            // Only the right sword's tween, which is the later of the two, triggers SwordAniEnd.
            param2.Add("onCompleteTarget", gameObject);
            param2.Add("onComplete", "SwordAniEnd");
            param2.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.MoveTo(_rightSword, param2);
        }
        /// <summary>
        /// Invoked by name by iTween when the right sword lands. It makes the result image fully
        /// opaque and scales it to 1 over 0.2 seconds.
        /// </summary>
        private void SwordAniEnd()
        {
            _result.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            Hashtable param = new Hashtable();
            param.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
            param.Add("islocal", true);
            param.Add("time", 0.2f);
            param.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.ScaleTo(_result, param);
        }
    }
}

/*
 * Drives the PvP matchmaking screen. Start builds card and shadow asset names for every player in
 * Players and loads the shadow sprites. StartCardRotation flips a placeholder card between 0° and
 * 90°. Each time the card is edge-on, CheckPvPMatching either swaps in a random shadow and name
 * while isSearching is true, or, once SearchingEnd has stored the opponent, fills in the opponent
 * and starts the reveal. The reveal chains LastSpinCard, CardScaleUpEnd and GoToBattleScene
 * through iTween callbacks and ends by starting the lobby's PvP StartGame coroutine. Separately,
 * the wait-time display enables Cancel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIMatchingResult : MonoBehaviour
    {
        /// <summary>
        /// Wait time at or above which Cancel becomes clickable: 1 leaves it disabled, 2 enables
        /// it.
        /// </summary>
        private const int CancelAvailableLimitTime = 2;

        [SerializeField]
        private Image _player1;

        [SerializeField]
        private Image _player2;

        [SerializeField]
        private UIPlayerInfo[] _uiPlayerInfo;

        [SerializeField]
        private Text _estimateTime;

        [SerializeField]
        private Text _waitTime;

        public GameObject CancelObject;
        public Button CancelBtn;
        /// <summary>
        /// Set true by StartCardRotation and false by SearchingEnd. It is only read when a flip
        /// reaches 90°, so a change takes effect at the next edge-on point.
        /// </summary>
        public bool isSearching;

        public GameObject SearchingPlayer;
        public Text SearchingPlayerName;

        /// <summary>
        /// Parallel to ShadowNames and to Players, indexed by player index.
        /// </summary>
        private string[] CharNames;
        private string[] ShadowNames;
        /// <summary>
        /// Replaced in Start by the loaded shadow sprites, so any values assigned in the Inspector
        /// are overwritten.
        /// </summary>
        public Sprite[] img;
        /// <summary>
        /// Indices of the last random picks, kept so the next pick differs. Both start at 0, so the
        /// first picks can never be 0 and 0 respectively.
        /// </summary>
        private int ranCharNum;
        private int ranUserNameNum;
        public Text[] Local_Text;

        public GameObject Effect_Fire;
        public GameObject Effect_Glass_Right;
        public GameObject Effect_Glass_Left;
        public GameObject Effect_VS;

        [System.Serializable]
        private class UIPlayerInfo
        {
            [SerializeField]
            public Image _rankImage;

            [SerializeField]
            public Text _name;

            [SerializeField]
            public Text _rankPoint;

            [SerializeField]
            public Text _teamAttackPowerTitle;

            [SerializeField]
            public Text _teamAttackPowerValue;
        }

        private class PvPEnemyInfo
        {
            public int MatchingPlayerIndex;
            public int PlayerIndex;
            public string NickName;
            public int RankPoint;
            public int Rank;
            public int TeamAttackPower;
        }

        /// <summary>
        /// Filled by SearchingEnd and read by CheckPvPMatching once searching has stopped.
        /// </summary>
        PvPEnemyInfo enemyInfo = new PvPEnemyInfo();

        void Awake()
        {
        }

        /// <summary>
        /// Resets the screen each time it is shown. Cancel is visible but stays disabled until
        /// SetWaitTime reaches the limit, and only the fire effect is on.
        /// </summary>
        void OnEnable()
        {
            _waitTime.text = string.Empty;
            CancelObject.SetActive(true);
            CancelBtn.interactable = false;
            Effect_Fire.SetActive(true);
            Effect_Glass_Right.SetActive(false);
            Effect_Glass_Left.SetActive(false);
            Effect_VS.SetActive(false);
        }


        void Start()
        {
            // Has to run first, because the loop below reads ShadowNames. Players needs at least
            // one entry, or the random index into img is out of range.
            SetPlayerImages();
            Local_Text[0].text = Tables.Instance.GetString(31011);

            img = new Sprite[Players.Count];

            for (int i = 0; i < img.Length; i++)
            {
                img[i] = AssetBundleLoader.Instance.LoadSprite(ShadowNames[i]);
            }
            SearchingPlayer.GetComponent<Image>().sprite = img[UnityEngine.Random.Range(0, img.Length)];
        }

        void SetPlayerImages()
        {
            CharNames = new string[Players.Count];
            ShadowNames = new string[Players.Count];

            for (int i = 0; i < Players.Count; i++)
            {
                string prefabPath = Players.GetSelf(i).Definition.Path;
                CharNames[i] = "pvpchar_card_" + prefabPath;
                ShadowNames[i] = "pvpchar_shadow_" + prefabPath;
            }
        }

        public void SetPlayer1(Sprite sprite)
        {
            _player1.sprite = sprite;
        }

        public void SetPlayer2(Sprite sprite)
        {
            _player2.sprite = sprite;
        }

        public void SetPlayerInfo(
            int index,
            string name,
            string rankPoint,
            Sprite rankImage,
            int teamAttackPower)
        {
            _uiPlayerInfo[index]._name.text = name;
            _uiPlayerInfo[index]._rankPoint.text = rankPoint;
            _uiPlayerInfo[index]._rankImage.sprite = rankImage;

            _uiPlayerInfo[index]._teamAttackPowerTitle.text = Tables.Instance.GetString(610);
            _uiPlayerInfo[index]._teamAttackPowerValue.text = teamAttackPower.ToString();
        }

        /// <summary>
        /// Hides the opponent's card and resets the placeholder to 0° before starting the flip
        /// loop.
        /// </summary>
        public void StartCardRotation()
        {
            _player2.gameObject.SetActive(false);
            isSearching = true;
            SearchingPlayer.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

            SearchingRotTo90();
        }

        /// <summary>
        /// A linear 0.5 s turn to 90° around Y, where the card is edge-on and cannot be seen, so
        /// CheckPvPMatching can swap its sprite unnoticed.
        /// </summary>
        void SearchingRotTo90()
        {
            Hashtable ht = new Hashtable();
            ht.Add("rotation", new Vector3(0f, 90f, 0f));
            ht.Add("islocal", true);
            ht.Add("onCompleteTarget", this.gameObject);
            ht.Add("onComplete", "CheckPvPMatching");
            ht.Add("time", 0.5f);
            ht.Add("easetype", iTween.EaseType.linear);
            iTween.RotateTo(SearchingPlayer, ht);
        }
        /// <summary>
        /// Completes the loop: 0.5 s back to face-on, then SearchingRotTo90 again, so the card
        /// changes about once per second.
        /// </summary>
        void SearchingRotTo0()
        {
            Hashtable ht = new Hashtable();
            ht.Add("rotation", new Vector3(0f, 0f, 0f));
            ht.Add("islocal", true);
            ht.Add("onCompleteTarget", this.gameObject);
            ht.Add("onComplete", "SearchingRotTo90");
            ht.Add("time", 0.5f);
            ht.Add("easetype", iTween.EaseType.linear);
            iTween.RotateTo(SearchingPlayer, ht);
        }
        /// <summary> 매칭 끝나고 카드 확인 연출 시작 </summary>
        void LastSpinCard()
        {
            Hashtable val = new Hashtable();
            // Spins from 90° to -(1800 + 90) = -1890°, i.e. 1980° or 5.5 turns in 1.5 s. The final
            // angle, -1890 mod 360 = -90, leaves the card edge-on.
            float frame = 90f;
            float degree = -(360f * 5 + 90);

            // The real card starts edge-on, so CardScaleUpEnd can turn it face-on after swapping
            // it in.
            _player2.gameObject.transform.localRotation = Quaternion.Euler(0f, frame, 0f);

            val.Add("from", frame);
            val.Add("to", degree);
            val.Add("onCompleteTarget", this.gameObject);
            // Each frame iTween sends the tweened angle to SetDgree on this GameObject, which
            // applies it to the placeholder.
            val.Add("onupdate", "SetDgree");
            val.Add("easeType", iTween.EaseType.linear);
            val.Add("time", 1.5f);
            val.Add("delay", 0.0f);

            iTween.ValueTo(this.gameObject, val);

            Hashtable ht2 = new Hashtable();
            ht2.Add("scale", new Vector3(3f, 3f, 1f));
            ht2.Add("islocal", true);
            ht2.Add("onCompleteTarget", this.gameObject);
            ht2.Add("onComplete", "CardScaleUpEnd");
            ht2.Add("time", 0.9f);
            // The scale-up starts 0.5 s in and lasts 0.9 s, so it ends at 1.4 s, before the 1.5 s
            // spin. CardScaleUpEnd therefore fires while the spin is still running.
            ht2.Add("delay", 0.5f);
            ht2.Add("easetype", iTween.EaseType.easeInOutCubic);
            iTween.ScaleTo(SearchingPlayer, ht2);
        }

        /// <summary>  Update SearchingPlayer Degree  </summary>
        void SetDgree(float value)
        {
            SearchingPlayer.transform.localRotation = Quaternion.Euler(0, value, 0);
        }

        /// <summary>  Event after Card's Scale Up  </summary>
        void CardScaleUpEnd()
        {
            // Swaps the placeholder for the real card at the same 3× scale. The card then turns to
            // 0° and shrinks to 1× in 0.08 s, and the scale tween's completion triggers
            // GoToBattleScene.
            SearchingPlayer.SetActive(false);
            _player2.gameObject.SetActive(true);
            _player2.transform.localScale = new Vector3(3f, 3f, 1f);

            Hashtable val = new Hashtable();
            val.Add("rotation", new Vector3(0f, 0f, 0f));
            val.Add("islocal", true);
            val.Add("time", 0.08f);
            val.Add("easetype", iTween.EaseType.easeOutQuint);
            iTween.RotateTo(_player2.gameObject, val);

            Hashtable ht2 = new Hashtable();
            ht2.Add("scale", new Vector3(1f, 1f, 1f));
            ht2.Add("islocal", true);
            ht2.Add("onCompleteTarget", this.gameObject);
            ht2.Add("onComplete", "GoToBattleScene");
            ht2.Add("time", 0.08f);
            ht2.Add("easetype", iTween.EaseType.easeOutQuint);
            iTween.ScaleTo(_player2.gameObject, ht2);
        }

        void GoToBattleScene()
        {
            Effect_Glass_Right.SetActive(true);
            Effect_Glass_Left.SetActive(true);

            Hashtable ht2 = new Hashtable();
            ht2.Add("scale", new Vector3(2f, 2f, 1f));
            ht2.Add("islocal", true);
            ht2.Add("time", 0.3f);
            ht2.Add("delay", 2f);
            ht2.Add("easetype", iTween.EaseType.linear);
            // The whole screen zooms to 2× only after a 2 s delay, while StartGame below starts at
            // once.
            iTween.ScaleTo(this.gameObject, ht2);


            // The coroutine runs on this MonoBehaviour, so it stops if this GameObject is
            // deactivated or destroyed.
            StartCoroutine(LobbyManager.Instance.PvP.StartGame());
        }

        void CheckPvPMatching()
        {
            if (isSearching)
            {
                // These locals shadow the fields of the same name; this. refers to the stored
                // previous picks.
                int ranCharNum;
                int ranUserNameNum;

                // Re-rolls until the index differs from the previous one, so every flip visibly
                // changes the card.
                while (true)
                {
                    ranCharNum = UnityEngine.Random.Range(0, CharNames.Length);
                    if (ranCharNum != this.ranCharNum)
                    {
                        this.ranCharNum = ranCharNum;
                        break;
                    }
                }

                while (true)
                {
                    ranUserNameNum = UnityEngine.Random.Range(1, 51); // 10001~10050 까지 랜덤으로 뽑아옴
                    if (ranUserNameNum != this.ranUserNameNum)
                    {
                        this.ranUserNameNum = ranUserNameNum;
                        break;
                    }
                }


                SearchingPlayer.GetComponent<Image>().sprite = img[ranCharNum];
                // A pick of 37, for example, shows table string 10037.
                SearchingPlayerName.text = Tables.Instance.GetString(10000 + this.ranUserNameNum);
                SearchingRotTo0();
            }
            else
            {
                // The card is looked up with PlayerIndex + 1, e.g. index 0 asks for 1.
                Sprite sprite = PlayerInfo.GetPvPCard(enemyInfo.PlayerIndex + 1);

                SetPlayer2(sprite);
                // MatchingPlayerIndex chooses which _uiPlayerInfo slot receives the opponent's
                // details.
                SetPlayerInfo(
                    enemyInfo.MatchingPlayerIndex,
                    enemyInfo.NickName,
                    enemyInfo.RankPoint.ToString(),
                    LobbyManager.Instance.PvP.GetRankImage(enemyInfo.Rank),
                    enemyInfo.TeamAttackPower);

                LastSpinCard();
            }
        }

        /// <summary>
        /// Only stores the result and clears isSearching. The reveal itself starts at the next 90°
        /// point of the flip loop.
        /// </summary>
        public void SearchingEnd(
            int matchingPlayerIndex,
           int playerIndex,
           string nickName,
           int rankPoint,
           int rank,
           int teamAttackPower)
        {
            enemyInfo.MatchingPlayerIndex = matchingPlayerIndex;
            enemyInfo.PlayerIndex = playerIndex;
            enemyInfo.NickName = nickName;
            enemyInfo.RankPoint = rankPoint;
            enemyInfo.Rank = rank;
            enemyInfo.TeamAttackPower = teamAttackPower;

            isSearching = false;
        }

        public void SetEstimateTime(int estimateTime)
        {
            // Builds "<label> : <n><unit>" from table strings 28011 and 28010, e.g. 30 gives
            // "<28011> : 30<28010>".
            string estimateTimeString = string.Format(
                "{0} : {1}{2}",
                Tables.Instance.GetString(28011),
                estimateTime.ToString(),
                Tables.Instance.GetString(28010));

            _estimateTime.text = estimateTimeString;
        }

        public void SetWaitTime(int waitTime)
        {
            string waitTimeString = string.Format(
                "{0} : {1}{2}",
                Tables.Instance.GetString(28012),
                waitTime.ToString(),
                Tables.Instance.GetString(28010));

            _waitTime.text = waitTimeString;

            // Evaluated on every update, so Cancel is disabled again whenever a later wait time
            // drops below the limit.
            if (waitTime >= CancelAvailableLimitTime)
            {
                CancelBtn.interactable = true;
            }
            else
            {
                CancelBtn.interactable = false;
            }
        }
    }
}

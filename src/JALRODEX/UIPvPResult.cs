/*
 * Runs the single result panel shown after a PvP battle. Awake registers the instance, loads the
 * rank sprites through UIPvP.LoadResource and hides the panel. Show writes the localized labels
 * and fills the win streak and rank progress from Sharing.SeasonInfoData, then plays the wing and
 * sword tweens. The last sword tween reveals the result image through SwordAniEnd. The lobby,
 * ranking and restart buttons clear the PvP flags, fade out and return through BattleManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace JALRODEX
{
    //StagePvP Result 
    public class UIPvPResult : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; if more than one instance wakes, the last one is kept.
        /// </summary>
        static UIPvPResult _instance;
        [SerializeField]
        Image _rankIcon = null;
        [SerializeField]
        Text _rankPoint = null;
        [SerializeField]
        Image _remainRankPointProgressBar = null;
        [SerializeField]
        Text _remainRankPointText = null;
        [SerializeField]
        Text _winCount = null;
        [SerializeField]
        Text _clearTime = null;
        [SerializeField]
        Text _honorPoint = null;

        Sprite[] _rankImages;

        public GameObject _leftWing;
        public GameObject _rightWing;
        public GameObject _leftSword;
        public GameObject _rightSword;
        public GameObject _result;

        public Text Local_NextRP; //다음 등급 획득 RP 획득까지
        public Text Local_PlayTime; //플레이 시간
        public Text Local_RankPoint; //랭킹포인트
        public Text Local_HornorPoint; //명예 포인트
        public Text Local_CurrentWin; //연승 현황
        public Text Local_Lobby;
        public Text Local_Regame;

        public static UIPvPResult Instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            useGUILayout = false;
            // The instance is registered before the panel hides itself, so callers reach it
            // through Instance while it is inactive.
            _instance = this;
            LoadResources();
            gameObject.SetActive(false);
        }
        void LoadResources()
        {
            UIPvP.LoadResource(out _rankImages);
        }
        void WingAni()
        {
            // A single hashtable drives both wings to zero local rotation over 0.5 s.
            Hashtable hash = new Hashtable();
            hash.Add("rotation", new Vector3(0, 0, 0));
            hash.Add("islocal", true);
            hash.Add("time", 0.5f);
            hash.Add("easetype", iTween.EaseType.easeOutBack);
            iTween.RotateTo(_leftWing, hash);
            iTween.RotateTo(_rightWing, hash);
        }

        /// <summary>
        /// The left sword moves after 0.45 s and the right after 0.65 s, each for 0.15 s. The right
        /// sword finishes at 0.8 s and then sends SwordAniEnd to this object.
        /// </summary>
        void SwordAni()
        {
            Hashtable hash = new Hashtable();
            hash.Add("position", new Vector3(-50.7f, 45.5f, 0));
            hash.Add("islocal", true);
            hash.Add("time", 0.15f);
            hash.Add("delay", 0.45f);
            hash.Add("easetype", iTween.EaseType.easeInOutBack);

            iTween.MoveTo(_leftSword, hash);

            Hashtable hash1 = new Hashtable();
            hash1.Add("position", new Vector3(50.7f, 45.5f, 0));
            hash1.Add("islocal", true);
            hash1.Add("time", 0.15f);
            hash1.Add("delay", 0.65f);
            hash1.Add("onCompleteTarget", gameObject);
            hash1.Add("onComplete", "SwordAniEnd");
            hash1.Add("easetype", iTween.EaseType.easeInOutBack);

            iTween.MoveTo(_rightSword, hash1);
        }

        void SwordAniEnd()
        {
            // Makes the result image fully opaque white, then scales it to 1 over 0.2 s.
            _result.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            Hashtable hash2 = new Hashtable();
            hash2.Add("scale", new Vector3(1f, 1f, 1f));
            hash2.Add("islocal", true);
            hash2.Add("time", 0.2f);
            hash2.Add("easetype", iTween.EaseType.easeInOutBack);

            iTween.ScaleTo(_result, hash2);
        }

        /// <summary>
        /// Labels and values are written before the panel activates, and the tweens start after it.
        /// </summary>
        public void Show(bool enabled)
        {
            Local_NextRP.text = Tables.Instance.GetString(29032);
            Local_PlayTime.text = Tables.Instance.GetString(110004);
            Local_RankPoint.text = Tables.Instance.GetString(29033);
            Local_HornorPoint.text = Tables.Instance.GetString(29034);
            Local_CurrentWin.text = Tables.Instance.GetString(29035);
            Local_Lobby.text = Tables.Instance.GetString(29026);
            Local_Regame.text = Tables.Instance.GetString(29031);

            SetCurrentWin();
            SetRankPointRatio();

            gameObject.SetActive(enabled);

            WingAni();
            SwordAni();
        }
        /// <summary>
        /// 랭크 포인트 세팅
        /// </summary>
        public void SetRankPoint(int rankPoint)
        {
            // Positive changes get a plus sign, so a current value of 1200 and a gain of 15 show
            // "1200(+15)". A loss of 10 shows "1200(-10)" and zero shows "1200(0)".
            if (rankPoint > 0)
            {
                _rankPoint.text = string.Format("{0}(+{1})", UserGoodsInfo.RankPoint, rankPoint.ToString());
            }
            else
            {
                _rankPoint.text = string.Format("{0}({1})", UserGoodsInfo.RankPoint, rankPoint.ToString());
            }
        }
        /// <summary>
        /// 랭크 이미지 세팅
        /// </summary>
        public void SetRankImage(int index)
        {
            // Indices outside 1 to 6 return early and leave the previous icon in place.
            if (index < 1 || index > UIPvP.MaxRank)
                return;

            _rankIcon.sprite = _rankImages[index - 1];
        }
        /// <summary>
        /// 승패 텍스트 세팅
        /// </summary>
        public void SetResult(bool isWin)
        {
        }
        /// <summary>
        /// 진행 시간 텍스트 세팅
        /// </summary>
        public void SetClearTime(string time)
        {
            _clearTime.text = time;
        }
        /// <summary>
        /// 명예점수 세팅
        /// </summary>
        public void SetHonorPoint(int honorPoint)
        {
            // Uses the same sign rule as SetRankPoint, applied to honor points.
            if (honorPoint > 0)
            {
                _honorPoint.text = string.Format("{0}(+{1})", UserGoodsInfo.HonorPoint, honorPoint.ToString());
            }
            else
            {
                _honorPoint.text = string.Format("{0}({1})", UserGoodsInfo.HonorPoint, honorPoint.ToString());
            }
        }

        //다음 등급 필요한 랭크 포인트량 세팅
        void SetRankPointDesc()
        {

        }
        void SetCurrentWin()
        {
            // A streak of 3 shows "3 WIN".
            int winCount = Sharing.SeasonInfoData.userInfo.currentWins;

            string winResult = string.Format("{0} WIN", winCount);
            _winCount.text = winResult;
        }
        /// <summary>
        /// The bar fill comes from the ratio helper, and the text reads current over promotion
        /// threshold, such as "850 / 1000".
        /// </summary>
        void SetRankPointRatio()
        {
            int ratingPoint = Sharing.SeasonInfoData.userInfo.rankInfo.Point;
            int maxPointToPromote = Sharing.GetRankMaxBaseOnPoint(ratingPoint);

            _remainRankPointProgressBar.fillAmount = Sharing.GetRatioBeseOnPoint(ratingPoint);

            _remainRankPointText.text = ratingPoint.ToString() + " / " + maxPointToPromote.ToString();
        }

        public void OnGoToLobby()
        {
			SoundManager.Instance.PlaySound(1, 16);
            // The PvP and PvP AI flags are cleared before the fade coroutine starts.
            DisablePvPMode();
            StartCoroutine(GoToLobby());
        }

        public void OnGoToRanking()
        {
			SoundManager.Instance.PlaySound(1, 16);
            DisablePvPMode();
            StartCoroutine(GoToRanking());
        }


        public void OnRestart()
        {
			SoundManager.Instance.PlaySound(1, 16);
            DisablePvPMode();

            // GoToLobby does not set SceneParameter, so the value is set here; GoToRanking sets
            // the same value itself.
            Sharing.SceneParameter = 103;

            StartCoroutine(GoToLobby());
        }

        public void DisablePvPMode()
        {
            Sharing.IsPvPMode = false;
            Sharing.IsPvPAIMode = false;
        }

        /// <summary>
        /// Checks every frame until the fade reports done, then lets BattleManager return to the
        /// lobby.
        /// </summary>
        IEnumerator GoToLobby()
        {
            UIFadeInOut.Instance.FadeOut(0.3f);

            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }
            BattleManager.Instance.GoToLobby();
        }

        IEnumerator GoToRanking()
        {
            Sharing.SceneParameter = 103;

            UIFadeInOut.Instance.FadeOut(0.3f);

            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }
            BattleManager.Instance.GoToLobby();
        }

    }
}

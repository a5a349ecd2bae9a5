/*
 * Fills the PvP battle header for both sides: name, rank badge, rank points, a labeled total
 * attack power and an HP gauge with percent text. UserGoodsInfo.IsPvPPositionAtRight picks the
 * layout. When true, the local user fills the _player* widgets in green and the opponent from
 * Sharing.PvPUserInfo fills the _pvp* widgets in red; when false, the sides swap. Start writes the
 * fixed parts once, and Update refreshes both gauges every frame from BattleManager.
 */
using UnityEngine;
using UnityEngine.UI;
namespace JALRODEX
{
    public class UIPvPHPGauge : MonoBehaviour
    {
        [SerializeField]
        private UIFillGauge _playerGauge;
        [SerializeField]
        private UIFillGauge _pvpPlayerGauge;
        [SerializeField]
        private Text _playerName;
        [SerializeField]
        private Text _pvpPlayerName;
        [SerializeField]
        private Image _playerRank;
        [SerializeField]
        private Image _pvpPlayerRank;
        [SerializeField]
        private Text _playerRankPoint;
        [SerializeField]
        private Text _pvpPlayerRankPoint;      
        [SerializeField]
        private Text _pvpPlayerAttackPowerTitle;
        [SerializeField]
        private Text _pvpPlayerAttackPowerValue;
        [SerializeField]
        private Text _playerAttackPowerTitle;
        [SerializeField]
        private Text _playerAttackPowerValue;

        /// <summary>
        /// Rank badges in rank order; a rank value r selects _gradeNames[r - 1], so ranks 1 to 6
        /// are the valid range.
        /// </summary>
        private Sprite[] _gradeNames;
        public UIFillGauge PlayerGauge
        {
            get
            {
                return _playerGauge;
            }
        }
        public UIFillGauge PvPPlayerGauge
        {
            get
            {
                return _pvpPlayerGauge;
            }
        }
        /// <summary>
        /// The badges are loaded here so they exist before Start indexes them.
        /// </summary>
        void Awake()
        {
            useGUILayout = false;

            _gradeNames = new Sprite[6];
            _gradeNames[0] = AssetBundleLoader.Instance.LoadSprite("pvp_rank_bronze");
            _gradeNames[1] = AssetBundleLoader.Instance.LoadSprite("pvp_rank_silver");
            _gradeNames[2] = AssetBundleLoader.Instance.LoadSprite("pvp_rank_gold");
            _gradeNames[3] = AssetBundleLoader.Instance.LoadSprite("pvp_rank_platinum");
            _gradeNames[4] = AssetBundleLoader.Instance.LoadSprite("pvp_rank_master");
            _gradeNames[5] = AssetBundleLoader.Instance.LoadSprite("pvp_rank_grandmaster");
        }

        // Use this for initialization
        void Start()
        {
            if (UserGoodsInfo.IsPvPPositionAtRight==true)
            {
                _playerName.text = UserGoodsInfo.Nickname;
                _playerName.color 
                    = Color.green;
                _playerRankPoint.text = UserGoodsInfo.RankPoint.ToString();
                // Example: Rank 3 picks index 2, the gold badge loaded third in Awake.
                _playerRank.sprite = _gradeNames[UserGoodsInfo.Rank-1];

                _playerAttackPowerTitle.text = Tables.Instance.GetString(610);

                // Attack power is the sum of CalculatePower over every party member; the
                // opponent's side sums Sharing.PvPEnemies in the same way.
                int power = 0;
                for (int i = 0; i < Sharing.Party.Length; ++i)
                {
                    power += Sharing.Party[i].CalculatePower(false);
                }
                _playerAttackPowerValue.text = power.ToString();

                _pvpPlayerName.text = Sharing.PvPUserInfo.name;
                _pvpPlayerName.color
                    = Color.red;
                _pvpPlayerRankPoint.text = Sharing.PvPUserInfo.rankPoint.ToString();
                _pvpPlayerRank.sprite = _gradeNames[Sharing.PvPUserInfo.rank - 1];

                _pvpPlayerAttackPowerTitle.text = Tables.Instance.GetString(610);

                int pvpPower = 0;
                for (int i = 0; i < Sharing.PvPEnemies.Length; ++i)
                {
                    pvpPower += Sharing.PvPEnemies[i].CalculatePower(false);
                }
                _pvpPlayerAttackPowerValue.text = pvpPower.ToString();
            }
            else
            {
                _playerName.text = Sharing.PvPUserInfo.name;
                _playerName.color
                    = Color.red;
                _playerRankPoint.text = Sharing.PvPUserInfo.rankPoint.ToString();
                _playerRank.sprite = _gradeNames[Sharing.PvPUserInfo.rank - 1];
                
                _playerAttackPowerTitle.text = Tables.Instance.GetString(610);

                int power = 0;
                for (int i = 0; i < Sharing.PvPEnemies.Length; ++i)
                {
                    // In this layout the enemies' power is computed with CalculatePower(true),
                    // while the other three sums pass false.
                    power += Sharing.PvPEnemies[i].CalculatePower(true);                   
                }
                _playerAttackPowerValue.text = power.ToString();

                _pvpPlayerName.text = UserGoodsInfo.Nickname;
                _pvpPlayerName.color
                    = Color.green;
                _pvpPlayerRankPoint.text = UserGoodsInfo.RankPoint.ToString();
                _pvpPlayerRank.sprite = _gradeNames[UserGoodsInfo.Rank - 1];

                _pvpPlayerAttackPowerTitle.text = Tables.Instance.GetString(610);

                int pvpPower = 0;
                for (int i = 0; i < Sharing.Party.Length; ++i)
                {
                    pvpPower += Sharing.Party[i].CalculatePower(false);
                }
                _pvpPlayerAttackPowerValue.text = pvpPower.ToString();
            }

        }

        // Update is called once per frame
        void Update()
        {
            // Each gauge's Ratio is current HP over max HP for the side it shows, matching the
            // layout chosen in Start.
            if (UserGoodsInfo.IsPvPPositionAtRight == true)
            {               
                _playerGauge.Ratio = BattleManager.Instance.GetCurrentHPToPlayer() / BattleManager.Instance.GetMaxHPToPlayer();

                _pvpPlayerGauge.Ratio = BattleManager.Instance.GetCurrentHPToEnmey() / BattleManager.Instance.GetMaxHPToPvPEnemy();

                // A gauge at or above 1.0 reads Max instead of a percentage.
                if(_playerGauge.Ratio >= 1.0f)
                {
                    _playerGauge._text.text = "Max";
                }else
                {
                    _playerGauge._text.text = GetPercentText(_playerGauge.Ratio) + "%";
                }

                if(_pvpPlayerGauge.Ratio >= 1.0f)
                {
                    _pvpPlayerGauge._text.text = "Max";
                }else
                {
                    _pvpPlayerGauge._text.text = GetPercentText(_pvpPlayerGauge.Ratio) + "%";
                }
            }
            else
            {                
                _playerGauge.Ratio     = BattleManager.Instance.GetCurrentHPToEnmey() / BattleManager.Instance.GetMaxHPToPvPEnemy();

                _pvpPlayerGauge.Ratio = BattleManager.Instance.GetCurrentHPToPlayer() / BattleManager.Instance.GetMaxHPToPlayer();

                if (_playerGauge.Ratio >= 1.0f)
                {
                    _playerGauge._text.text = "Max";
                }
                else
                {
                    _playerGauge._text.text = GetPercentText(_playerGauge.Ratio) + "%";
                }

                if (_pvpPlayerGauge.Ratio >= 1.0f)
                {
                    _pvpPlayerGauge._text.text = "Max";
                }
                else
                {
                    _pvpPlayerGauge._text.text = GetPercentText(_pvpPlayerGauge.Ratio) + "%";
                }
            }
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// Formats a 0..1 ratio as a percentage with one decimal, without the % sign: 0.4567
        /// becomes 45.67 and then "45.7", so the gauge reads 45.7%.
        /// </summary>
        public string GetPercentText(float currentTime)
        {             
            return string.Format("{0:f1}", currentTime*100);
        }
    }

}

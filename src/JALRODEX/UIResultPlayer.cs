/*
 * Fills one party member's slot on a battle result screen and plays its level-up flash. Load binds
 * a PlayerInfo, or hides the slot when it is null, and must come first because Initialize and
 * AddExp read the bound player. Initialize picks the single-player or multiuser layout through
 * Sharing.IsMultiuser: both show the level, a dead or alive tint and the battle records, while
 * multiuser hides the experience gauge and level-up image. AddExp adds experience and, on a
 * level-up, starts LevelupEffectInfo, whose fade Update advances every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIResultPlayer : MonoBehaviour
    {
        [SerializeField] private Image _face = null;    // 얼굴
        [SerializeField] private Text _level = null;    // 레벨 text
        [SerializeField] private UIFillGauge _exp = null;    // 경험치
        [SerializeField] private Image _levelup = null; // "LEVEL UP" 이미지
        [SerializeField] private Text _name = null;     // 캐릭터 명
        
        [SerializeField] private Text[] _recordName = null;
        [SerializeField] private Text[] _recordValue = null;

        private PlayerInfo _self = null; // 나(캐릭터)
        /// <summary>
        /// A struct held in a non-readonly field, so Levelup and Update change this stored copy;
        /// calling them on a copy in a local variable would leave the effect unchanged.
        /// </summary>
        private LevelupEffectInfo _levelupEffect = new LevelupEffectInfo();
        private int _contributeValue;
        public int ContributeValue
        {
            get { return _contributeValue; }
        }

        /// <summary>
        /// The level-up image starts fully transparent; the effect raises and lowers only alpha.
        /// </summary>
        private readonly Color InitialLevelUpColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        private readonly Color DeadFaceColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        private readonly Color LiveFaceColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        private void Awake()
        {
            _levelup.color = InitialLevelUpColor;
            // The name font is picked by indexing ControlTower.Fonts with the current language
            // value.
            _name.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
        }
        private void Update()
        {
            // Drives the level-up fade each frame and stops assigning colors once IsDoing turns
            // false.
            if (null != _levelup && _levelupEffect.IsDoing)
            {
                _levelup.color = _levelupEffect.Update();
            }
        }
        private void OnDestroy()
        {
            _self = null;
            _face.sprite = null;
        }
        
        struct LevelupEffectInfo
        {
            private Color _color;
            private float _target;
            
            /// <summary>
            /// True while any alpha remains or a fade-in is still pending. The default value has
            /// alpha 0 and target 0, so nothing runs until Levelup.
            /// </summary>
            public bool IsDoing
            {
                get { return _color.a > 0.0f || _target == 1.0f; }
            }
            /// <summary>
            /// Starts from the image's current color, so a second level-up in the middle of a fade
            /// rises from the current alpha instead of from zero.
            /// </summary>
            public void Levelup(Color color)
            {
                _color = color;
                _target = 1.0f;
            }
            public Color Update()
            {
                // Fades in at 5 alpha per second (0 to 1 in 0.2 s) and clamps at the target, then
                // drops the target to 0 so later frames fade out.
                if (_color.a < _target)
                {
                    _color.a += Time.deltaTime * 5.0f;
                    _color.a = (_color.a > _target) ? (_target) : (_color.a);
                    if (_color.a == _target)
                    {
                        _target = 0.0f;
                    }
                }
                else
                {
                    // Fades out at 1 alpha per second, clamped at 0; together with the fade-in,
                    // LEVEL UP stays visible for about 1.2 s.
                    _color.a -= Time.deltaTime;
                    _color.a = (_color.a < _target) ? (_target) : (_color.a);
                }

                return _color;
            }
        }
        
        public void Load(PlayerInfo self)
        {
            if (self == null)
            {
                // A missing party member hides the slot and returns before any player is bound.
                gameObject.SetActive(false);
                return;
            }
            
            // The face sprite is loaded by adding a prefix to the character definition's path.
            _face.sprite = AssetBundleLoader.Instance.LoadSprite("charimage_resultface_" + self.Definition.Path);
            // Multiuser games show the network nickname; other games show the character name.
            _name.text = Sharing.IsMultiuser ? self.NetworkInfo.Nickname : self.Definition.Name;
            _self = self;
        }
        public void Initialize()
        {
            if (Sharing.IsMultiuser)
            {
                InitializeInTeamBattle();
            }
            else
            {
                InitializeInStage();
            }
        }
        
        private void SetPlayerLevel()
        {
            // Produces text such as Lv.12.
            _level.text = "Lv." + _self.Level;
        }
        private void ChangeDeadPlayerColor(bool isDead)
        {
            if (isDead)
            {
                // Dead players are greyed to half brightness; in both cases the name copies the
                // face color.
                _face.color = DeadFaceColor;
                _name.color = _face.color;
                return;
            }

            _face.color = LiveFaceColor;
            _name.color = _face.color;
        }

        public void InitializeInStage()
        {
            if (_self != null)
            {
                SetPlayerLevel();
                // Set without animation; for example, 30 of 120 experience fills a quarter.
                _exp.ImmediateRatio = _self.Exp / (float)_self.MaxExp;
                ChangeDeadPlayerColor(_self.IsDead);

                // Records are keyed by the character's definition index here, and by network
                // session id in team battle.
                var record = BattleStatistics.Instance.GetRecord(_self.Definition.Index);
                // Slots 0 to 2 show TotalDamage, TotalAttackedDamage and TotalHeal; any further
                // slot gets an empty name and 0. _recordValue needs at least as many entries as
                // _recordName.
                for (int i = 0; i < _recordName.Length; ++i)
                {
                    string recordName = string.Empty;
                    // A player with no record shows 0 in every slot.
                    string value = "0";

                    switch (i)
                    {
                        case 0:
                            recordName = Tables.Instance.GetString(955);
                            if (record != null)
                            {
                                value = record.TotalDamage.ToString();
                            }
                            break;
                        case 1:
                            recordName = Tables.Instance.GetString(956);
                            if (record != null)
                            {
                                value = record.TotalAttackedDamage.ToString();
                            }
                            break;
                        case 2:
                            recordName = Tables.Instance.GetString(957);
                            if (record != null)
                            {
                                value = record.TotalHeal.ToString();
                            }
                            break;
                    }

                    // Text objects that are inactive are left untouched.
                    if (_recordName[i].gameObject.activeSelf && _recordValue[i].gameObject.activeSelf)
                    {
                        _recordName[i].text = recordName;
                        _recordValue[i].text = value;
                    }
                }
            }
        }
        public void InitializeInTeamBattle()
        {
            // Guards direct calls; Initialize already sends only multiuser games here.
            if (Sharing.IsMultiuser == false)
            {
                return;
            }

            if (_self != null)
            {
                SetPlayerLevel();
                // Experience and level-up visuals are hidden in team battle.
                _exp.gameObject.SetActive(false);
                _levelup.gameObject.SetActive(false);
                ChangeDeadPlayerColor(_self.IsDead);

                var record = BattleStatistics.Instance.GetRecord(_self.NetworkInfo.SessId);
                for (int i = 0; i < _recordName.Length; ++i)
                {
                    string recordName = string.Empty;
                    string value = "0";

                    switch (i)
                    {
                        case 0:
                            recordName = Tables.Instance.GetString(955);
                            if (record != null)
                            {
                                value = record.TotalDamage.ToString();
                            }
                            break;
                        case 1:
                            recordName = Tables.Instance.GetString(956);
                            if (record != null)
                            {
                                value = record.TotalAttackedDamage.ToString();
                            }
                            break;
                        case 2:
                            recordName = Tables.Instance.GetString(957);
                            if (record != null)
                            {
                                value = record.TotalHeal.ToString();
                            }
                            break;
                    }

                    if (_recordName[i].gameObject.activeSelf && _recordValue[i].gameObject.activeSelf)
                    {
                        _recordName[i].text = recordName;
                        _recordValue[i].text = value;
                    }
                }
            }
        }
        
        public void AddExp(long exp, bool bImmediately)
        {
            // Dead or unbound players gain nothing.
            if (_self == null || _self.IsDead)
            {
                return;
            }

            // A true result from PlayerInfo.AddExp is treated as a level-up: the flash starts and
            // the level text is refreshed.
            if (_self.AddExp(_self.Reinforce, exp))
            {
                // "LEVEL UP" Celebrate
                _levelupEffect.Levelup(_levelup.color);
                SetPlayerLevel();
            }
            // Immediate mode sets the gauge at once; otherwise the Ratio property is set instead.
            if (bImmediately)
            {
                _exp.ImmediateRatio = _self.Exp / (float)_self.MaxExp;
            }
            else
            {
                _exp.Ratio = _self.Exp / (float)_self.MaxExp;
            }
        }
    }
}

/*
 * Shows one player as a card: leader or party art, a hidden or revealed name and face based on
 * server status, stats, level, an experience fill, a reinforcement badge, and a lock panel that
 * reports how many opening items are still needed. Either public Set overload fills everything
 * through the private Set, stores the player and index, keeps the click callback and activates the
 * card. OnClickButton plays a sound and hands the card itself to that callback. While the card is
 * enabled with a player set, OnRefresh is registered with UIHeroList so the lock panel follows
 * inventory changes. Update keeps the new-flag image matched to the player's flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// UserPlayerCard 준비. UserPlayer 하나의 카드 형태와 정보 표시.
    /// </summary>
    public class UIPlayerCard : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _back;
        [SerializeField]
        private Image _face;
        [SerializeField]
        private Image _partyIcon;
        [SerializeField]
        private GameObject _lock;
        [SerializeField]
        private Text _lockText1;
        [SerializeField]
        private Text _lockText2;
        [SerializeField]
        private Text _lockText3;
        [SerializeField]
        private Image _needOpenImage;
        [SerializeField]
        private Text _needOpenValue;
        [SerializeField]
        private Image _needOpenContractImage;
        [SerializeField]
        private Image _class;
        [SerializeField]
        private Text _level;
        [SerializeField]
        private Image _affinity;
        [SerializeField]
        private Text _affinityLv;
        [SerializeField]
        private Text _playerName;
        [SerializeField]
        private Image _selector;
        [SerializeField]
        private Image _selectorPartyIcon;
        [SerializeField]
        private Text _HP;
        [SerializeField]
        private Text _ATK;
        [SerializeField]
        private Text _DEF;
        [SerializeField]
        private Image _expGage;
        [SerializeField]
        private Image _classBackPanel;
        [SerializeField]
        private Text _reinforceValue;
        [SerializeField]
        private Image _newFlagImage;
        /// <summary>
        /// Null until Set runs; Update and OnEnable skip their work while it is null, and
        /// SetStatus, ShowSelector and OnRefresh read it directly.
        /// </summary>
        private PlayerInfo _playerSelf;
        /// <summary>
        /// Index passed to Set and exposed through Index; the card itself does not use it.
        /// </summary>
        private int _index;
        /// <summary>
        /// Invoked with this card from OnClickButton; replaced by OnEventCallback or by either
        /// public Set overload.
        /// </summary>
        private OnSimpleMessageDelegate OnEvent;

        /// <summary>
        /// These three lock-panel strings are read once in Awake from the string table and reused
        /// by Set and OnRefresh.
        /// </summary>
        private string enableContract;
        private string preContract; // 개방
        private string edContract; // 만큼 필요

        public PlayerInfo PlayerSelf
        {
            get
            {
                return _playerSelf;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
        }

        public OnSimpleMessageDelegate OnEventCallback
        {
            set
            {
                OnEvent = value;
            }
        }

        public Button Button
        {
            get
            {
                return _button;
            }
        }

        private void Awake()
        {
            // Turns off Unity's OnGUI layout pass for this behaviour.
            useGUILayout = false;
            enableContract = Tables.Instance.GetString(26500);
            preContract = Tables.Instance.GetString(26501);
            edContract = Tables.Instance.GetString(26502);
            // Taken from this object's own Button component, replacing any serialized reference.
            _button = GetComponent<Button>();
        }

        /// <summary>
        /// Polls the player's _newFlag every frame but calls SetActive only when the marker's state
        /// differs from it.
        /// </summary>
        private void Update()
        {
            if (_playerSelf == null)
                return;

            if (_newFlagImage.gameObject.activeSelf != _playerSelf._newFlag)
                _newFlagImage.gameObject.SetActive(_playerSelf._newFlag);
        }

        /// <summary>
        /// On re-enable with a player already set, stats are recomputed from the current leader
        /// skill and OnRefresh is registered; a card that was never Set does neither.
        /// </summary>
        private void OnEnable()
        {
            if (_playerSelf != null)
                SetStatus();
            if (_playerSelf != null)
                UIHeroList.Instance.SetOnRefreshInventoryEvent(OnRefresh);
        }

        /// <summary>
        /// Unregisters every time, pairing with the registration in OnEnable.
        /// </summary>
        private void OnDisable()
        {
            UIHeroList.Instance.RemoveRefreshInventoryEvent(OnRefresh);
        }

        private void OnDestroy()
        {
            _playerSelf = null;
            _face.sprite = null;
            _class.sprite = null;
            _affinity.sprite = null;
        }

        /// <summary>
        /// Writes the HP, ATK and DEF text. The leader skill's change type picks which stat is
        /// boosted: that stat is GetStatus plus GetStatus times Weight, truncated to int, and the
        /// others use the GetStatusWithServerStatus strings. For example, attack 120 with Weight
        /// 0.25 gives 120 + 30, shown as "150".
        /// </summary>
        private void SetStatus()
        {
            SEPChangeStatus _leaderSkill = SkillContainer.GetLeaderSkill();
            Debug.Log(_leaderSkill.Definition.ChangeType);
            switch (_leaderSkill.Definition.ChangeType)
            {
                case StatusChangerType.IncreaseAttack:
                    if (_ATK != null)
                        _ATK.text = ((int)(_playerSelf.GetStatus(StatusType.Attack) + (_playerSelf.GetStatus(StatusType.Attack) * (float)_leaderSkill.Definition.Weight))).ToString();
                    if (_DEF != null)
                        _DEF.text = _playerSelf.GetStatusWithServerStatus(StatusType.Defense);
                    break;
                case StatusChangerType.IncreaseDefense:
                    if (_ATK != null)
                        _ATK.text = _playerSelf.GetStatusWithServerStatus(StatusType.Attack);
                    if (_DEF != null)
                        _DEF.text = ((int)(_playerSelf.GetStatus(StatusType.Defense) + (_playerSelf.GetStatus(StatusType.Defense) * (float)_leaderSkill.Definition.Weight))).ToString();
                    break;
                // Any other change type shows both attack and defense unboosted.
                default:
                    if (_ATK != null)
                        _ATK.text = _playerSelf.GetStatusWithServerStatus(StatusType.Attack);
                    if (_DEF != null)
                        _DEF.text = _playerSelf.GetStatusWithServerStatus(StatusType.Defense);
                    break;
            }
            // HP is never boosted, and each stat Text is optional, so a prefab without one just
            // skips it.
            if (_HP != null)
                _HP.text = _playerSelf.GetStatusWithServerStatus(StatusType.Hitpoint);
        }

        /// <summary>
        /// Fills every visual from playerSelf, then stores it and the index before SetStatus and
        /// the lock panel run, because both read _playerSelf.
        /// </summary>
        private void Set(PlayerInfo playerSelf, int index)
        {
            // Leader is checked before party membership, so a leader who is also in the party gets
            // the leader art; a card outside the party gets the common_alpha_100 sprite as its
            // icon.
            if (Sharing.LeaderIndex == playerSelf.Definition.Index)
            {
                _partyIcon.sprite = AssetBundleLoader.Instance.LoadSprite("hero_panel_leader");
                _back.sprite = AssetBundleLoader.Instance.LoadSprite("hero_panel_character_leader");
            }
            else if (Sharing.IsParty(playerSelf.Definition.Index))
            {
                _partyIcon.sprite = AssetBundleLoader.Instance.LoadSprite("hero_panel_party");
                _back.sprite = AssetBundleLoader.Instance.LoadSprite("hero_panel_character_party");
            }
            else
            {
                _partyIcon.sprite = AssetBundleLoader.Instance.LoadSprite("common_alpha_100");
                _back.sprite = AssetBundleLoader.Instance.LoadSprite("hero_panel_character_normal");
            }


            // A _serverStatus of 0 hides the player's identity with "???" and the closed face
            // sprite; the same value turns on the lock panel below.
            if (playerSelf._serverStatus == 0)
            {
                _playerName.text = "???";
                _face.sprite = playerSelf.CardCloseFace;
            }
            else
            {
                _playerName.text = playerSelf.Definition.Name;
                _face.sprite = playerSelf.CardFace;
            }

            _class.sprite = playerSelf.GetClassIcon();
            _affinityLv.text = playerSelf.Affinity.ToString();

            // Float division of Exp by MaxExp; for example, 30 of 120 fills a quarter of the
            // gauge.
            if (_expGage != null)
                _expGage.fillAmount = (float)playerSelf.Exp / playerSelf.MaxExp;

            // Badge is shown only above zero; a value of 3 shows "+3".
            if (playerSelf.Reinforce > 0)
            {
                _classBackPanel.gameObject.SetActive(true);
                _reinforceValue.text = "+" + playerSelf.Reinforce.ToString();
            }
            else
                _classBackPanel.gameObject.SetActive(false);

            _level.text = playerSelf.LevelWithServer;

            // Selector images start hidden; ShowSelector turns them on later.
            if (_selector != null)
            {
                _selector.gameObject.SetActive(false);
                _selectorPartyIcon.gameObject.SetActive(false);
            }

            this._playerSelf = playerSelf;
            this._index = index;

            SetStatus();

            // The lock panel is optional. For a locked player, the owned count of the opening item
            // is compared with OpenItemValue. Reaching that value shows only the ready text.
            // Falling short shows the remaining amount, the item icon and the owned count: with 10
            // needed and 4 owned, lockText3 reads "6" followed by edContract and needOpenValue
            // reads "X 4". OnRefresh repeats this block, so the two must change together.
            if (_lock != null)
            {
                if (_playerSelf._serverStatus == 0)
                {
                    _lock.gameObject.SetActive(true);
                    int generateTimes = Items.Instance.GetHasReinforceCount(_playerSelf.Definition.OpenItemIndex);

                    if (generateTimes >= _playerSelf.OpenItemValue)
                    {
                        _lockText1.text = enableContract; // 계약 가능하다
                        _lockText1.gameObject.SetActive(true);
                        _lockText2.gameObject.SetActive(false);
                        _lockText3.gameObject.SetActive(false);
                        _needOpenImage.gameObject.SetActive(false);
                        _needOpenValue.gameObject.SetActive(false);
                        _needOpenContractImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        _lockText2.text = preContract; // 개방
                        _lockText3.text = (_playerSelf.OpenItemValue - generateTimes).ToString() + edContract.ToString(); // 만큼 필요
                        _needOpenValue.text = "X " + generateTimes;
                        _lockText1.gameObject.SetActive(false);
                        _lockText2.gameObject.SetActive(true);
                        _lockText3.gameObject.SetActive(true);

                        // The icon sprite name is built from the definition's Path.
                        _needOpenImage.sprite = AssetBundleLoader.Instance.LoadSprite("hero_icon_contract_" + _playerSelf.Definition.Path); // 계약서 이미지
                        _needOpenImage.gameObject.SetActive(true);
                        _needOpenValue.gameObject.SetActive(true);
                        _needOpenContractImage.gameObject.SetActive(true);
                    }
                }
                else
                    _lock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Set runs before activation, so if the card was inactive, OnEnable at SetActive sees
        /// _playerSelf and registers OnRefresh. SetParent keeps the world transform by default, so
        /// the local position and unit scale are applied afterwards.
        /// </summary>
        public void Set(PlayerInfo playerSelf, int index, Vector3 position, RectTransform parent, OnSimpleMessageDelegate onEventCallback)
        {
            Set(playerSelf, index);
            RectTransform myTranform = GetComponent<RectTransform>();
            this.OnEvent = onEventCallback;
            myTranform.SetParent(parent);
            myTranform.localPosition = position;
            myTranform.localScale = Vector3.one;
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Same as the overload above, but leaves the card's parent and placement as they are.
        /// </summary>
        public void Set(PlayerInfo playerSelf, int index, OnSimpleMessageDelegate onEventCallback)
        {
            Set(playerSelf, index);
            this.OnEvent = onEventCallback;
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// The party icon follows bShown only for party members; for others it keeps its current
        /// state. Set must run first because this reads _playerSelf.
        /// </summary>
        public void ShowSelector(bool bShown)
        {
            if (_selector != null)
            {
                _selector.gameObject.SetActive(bShown);
                if (Sharing.IsParty(_playerSelf.Definition.Index))
                    _selectorPartyIcon.gameObject.SetActive(bShown);
            }
        }

        /// <summary>
        /// Passes the card itself, so the receiver can read PlayerSelf and Index.
        /// </summary>
        public void OnClickButton()
        {
            SoundManager.Instance.PlaySound(SoundType.BGM, 17);

            if (OnEvent != null)
                OnEvent(this);
        }

        /// <summary>
        /// Clears the runtime listeners first, so repeated calls leave a single OnClickButton
        /// handler.
        /// </summary>
        public void SetButtonClickFunc()
        {
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(OnClickButton);
        }


        /// <summary>
        /// Called through UIHeroList's inventory refresh. It rebuilds only the lock panel with the
        /// same rules as the end of Set, so the needed count follows item changes while the other
        /// fields stay untouched.
        /// </summary>
        public void OnRefresh()
        {
            if (_lock != null)
            {
                if (_playerSelf._serverStatus == 0)
                {
                    _lock.gameObject.SetActive(true);
                    int generateTimes = Items.Instance.GetHasReinforceCount(_playerSelf.Definition.OpenItemIndex);

                    if (generateTimes >= _playerSelf.OpenItemValue)
                    {
                        _lockText1.text = enableContract; // 계약 가능하다
                        _lockText1.gameObject.SetActive(true);
                        _lockText2.gameObject.SetActive(false);
                        _lockText3.gameObject.SetActive(false);
                        _needOpenImage.gameObject.SetActive(false);
                        _needOpenValue.gameObject.SetActive(false);
                        _needOpenContractImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        _lockText2.text = preContract; // 개방
                        _lockText3.text = (_playerSelf.OpenItemValue - generateTimes).ToString() + edContract.ToString(); // 만큼 필요
                        _needOpenValue.text = "X " + generateTimes;
                        _lockText1.gameObject.SetActive(false);
                        _lockText2.gameObject.SetActive(true);
                        _lockText3.gameObject.SetActive(true);

                        _needOpenImage.sprite = AssetBundleLoader.Instance.LoadSprite("hero_icon_contract_" + _playerSelf.Definition.Path); // 계약서 이미지
                        _needOpenImage.gameObject.SetActive(true);
                        _needOpenValue.gameObject.SetActive(true);
                        _needOpenContractImage.gameObject.SetActive(true);
                    }
                }
                else
                    _lock.gameObject.SetActive(false);
            }
        }
    }
}

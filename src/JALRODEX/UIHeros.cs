/*
 * Runs a hero-management screen that shows the team's party cards in `_myTeamCard` and builds a
 * grid of the player's other heroes in `_unattachedTeamCard`. It tracks one selected hero in
 * `_currentCharIndex`. A toggled change mode makes card clicks rebuild the party through a server
 * call instead of selecting a hero. `Activate` must run first on each visit: it clears change
 * mode, marks the current team button, fills both card lists, picks a selection and registers the
 * attack-power refresh callback with `LobbyManager`, which `OnDisable` removes. The team power
 * label's text also serves as the previous value that `RefreshAttackPower` compares against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIHeros : MonoBehaviour
    {
        [SerializeField]
        private Text[] _localText = null;

        [SerializeField]
        private Image[] _teamButton = null;

        [SerializeField]
        private GameObject _grid = null;

        [SerializeField]
        private GameObject _ownCheck = null;

        [SerializeField]
        private UIHeroInfo _uiHeroInfo = null;

        [SerializeField]
        private Text _teamAttackPowerTitle = null;

        [SerializeField]
        private Text _teamAttackPowerValue = null;

        /// <summary>
        /// Assigned in the inspector and never rebuilt; each card gets its slot number through
        /// `SetCard(i, true)`.
        /// </summary>
        [SerializeField]
        private List<UIHeroCard> _myTeamCard = new List<UIHeroCard>();
        /// <summary>
        /// Filled at runtime by `SetUnattachedTeam`, which destroys and recreates every card on
        /// each `Activate`.
        /// </summary>
        private List<UIHeroCard> _unattachedTeamCard = new List<UIHeroCard>();
        /// <summary>
        /// -1 means nothing is selected, and `SetCurrentInfo` then falls back to
        /// `Sharing.LeaderIndex`.
        /// </summary>
        private int _currentCharIndex = -1;
        private bool _isShowOwnHero = false;
        private bool _isChangeMode = false;

        /// <summary>
        /// Write-only, so a caller can preselect a hero before `Activate`; the value is only
        /// applied in `SetCurrentInfo`.
        /// </summary>
        public int CurrentCharIndex { set { _currentCharIndex = value; } }

        private void Start()
        {
            SetLocalTexts();
        }

        public void Activate()
        {
            if (Sharing.Tutorial[2] != 10000)
            {
                TutorialManager.Instance.SetTutorialInputCommand(TutorialType.HeroTutorial);
            }

            // Order matters: both card lists must exist before `SetCurrentInfo` sets the select
            // and finger states on them.
            Init();
            SetCurrentTeamNumber();
            SetTeam();
            SetUnattachedTeam();
            SetCurrentInfo();
            SetAttackPower();
        }

        public void OnClickedCharCard(int charIndex)
        {
            // In change mode a click edits the party; otherwise it selects a hero or opens the
            // contract popup.
            if (_isChangeMode)
            {
                // 난입 시도시 팀무브로 처리
                if (Players.FindSelf(charIndex)._serverStatus == 0)
                {
                    // A hero with `_serverStatus` 0 cannot be placed, so the click only toggles
                    // change mode off.
                    OnClickedTeamMove();
                }
                else
                {
                    // 현재 캐릭터와 현재 선택 캐릭터가 같은 경우 || 둘 다 파티원이 아닌 경우 클릭한 캐릭터가 핑거였어도 팀무브로 처리한다.
                    if (charIndex == _currentCharIndex ||
                        (!Sharing.IsParty(_currentCharIndex) && !Sharing.IsParty(charIndex)) )
                    {
                        // There is nothing to swap in these cases, so change mode is switched off
                        // instead.
                        OnClickedTeamMove();
                    }
                    else
                    {
                        // Reached only when at least one of the two heroes is in the party.
                        SwapParty(charIndex);
                    }
                }
            }
            else
            {
                // 고용화면 이동
                if (Players.FindSelf(charIndex)._serverStatus == 0)
                {
                    // A `_serverStatus` of 0 opens the hiring popup for that hero instead of
                    // selecting it.
                    PopupControl.Instance.CamPopupCreation("HeroContractPopup");
                    HeroContractPopup.Instance.Activate(Players.FindSelf(charIndex));
                }
                else
                {
                    _currentCharIndex = charIndex;
                    SetCurrentInfo();
                }
            }
        }

        private void OnDisable()
        {
            if (LobbyManager.Instance != null)
            {
                // Unregisters the callback added in `SetAttackPower`; the null check covers a
                // `LobbyManager.Instance` that is null at disable time.
                LobbyManager.Instance.RemoveRefreshAttackPower(RefreshAttackPower);
            }
        }

        public void OnClickedTeam(int teamNum)
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            // Only sends the request; this method does not redraw the screen.
            HttpManager.Instance.CallMntTeam(teamNum);
        }

        public void OnClickedOwnBtn()
        {
            _isShowOwnHero = !_isShowOwnHero;
            CheckOwnHero();
        }
        
        public void OnClickedTeamMove()
        {
            _isChangeMode = !_isChangeMode;
            // Each toggle re-applies the finger markers and the info panel's mode for the current
            // selection.
            SetJoinTeam();
        }

        public void OnClickedCharReinforce()
        {
            // Opening is skipped while a reinforce popup instance already exists, so only one can
            // be open.
            if (HeroReinforcePopup.Instance == null)
            {
                PopupControl.Instance.CamPopupCreation("HeroReinforcePopup");
                HeroReinforcePopup.Instance.Activate(Players.FindSelf(_currentCharIndex));
            }
        }

        private void SwapParty(int charIndex)
        {
            // 클릭한 캐릭터를 현재 포커스가 있는 캐릭터로 설정한다.
            // 클리한 캐릭터가 파티원일 경우 현재 포커스가 있는 캐릭터와 자리를 바꾼다.
            UIIndicator.Instance.Show(IndicatorState.Receiving);

            bool current = Sharing.IsParty(_currentCharIndex);
            bool clicked = Sharing.IsParty(charIndex);

            // Copies the party's hero indices by slot so they can be edited before sending, e.g.
            // `[5, 8, 2]`.
            int[] parties = new int[3];

            for (int i = 0; i < Sharing.Party.Length; i++)
            {
                parties[i] = Sharing.Party[i].Definition.Index;
            }

            // With party `[5, 8, 2]`, selected 8 and clicked 2 swap places, giving `[5, 2, 8]`.
            if (current && clicked)
            {
                // 둘 다 파티원일 경우
                parties[Sharing.GetPartyArrayIndex(_currentCharIndex)] = charIndex;
                parties[Sharing.GetPartyArrayIndex(charIndex)] = _currentCharIndex;
            }
            else if (current)
            {
                // 현재 파티원일 경우
                parties[Sharing.GetPartyArrayIndex(_currentCharIndex)] = charIndex;
            }
            else
            {
                // 클릭된 파티원일 경우
                parties[Sharing.GetPartyArrayIndex(charIndex)] = _currentCharIndex;
            }

            // The edited party is sent for the current team index, and no local state changes
            // here.
            HttpManager.Instance.CallMntPlayers((int)UserGoodsInfo.mntTeamIndex, parties);
        }

        private void SetJoinTeam()
        {
            // Team cards other than the selected one always get a finger marker. Grid cards get
            // one only when the selected hero is a party member, since a non-party hero can only
            // trade places with a party member.
            if (_isChangeMode)
            {
                for (int i = 0; i < _myTeamCard.Count; i++)
                {
                    if (_currentCharIndex != _myTeamCard[i].GetCharPlayerIndex)
                    {
                        _myTeamCard[i].SetFingerState(true);
                    }
                }

                for (int i = 0; i < _unattachedTeamCard.Count; i++)
                {
                    // 현재 캐릭터가 파티원이면 핑거표시, 아니면 핑거 해제
                    if (_currentCharIndex != _unattachedTeamCard[i].GetCharPlayerIndex)
                    {
                        if (Sharing.IsParty(_currentCharIndex))
                        {
                            _unattachedTeamCard[i].SetFingerState(true);
                        }
                        else
                        {
                            _unattachedTeamCard[i].SetFingerState(false);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < _myTeamCard.Count; i++)
                {
                    _myTeamCard[i].SetFingerState(false);
                }

                for (int i = 0; i < _unattachedTeamCard.Count; i++)
                {
                    _unattachedTeamCard[i].SetFingerState(false);
                }
            }

            // Tells the info panel whether the selected hero is in the party, alongside the
            // change-mode flag.
            bool isParty = false;

            for (int i = 0; i < Sharing.Party.Length; i++)
            {
                if (Sharing.Party[i].Definition.Index == _currentCharIndex)
                {
                    isParty = true;
                    break;
                }
            }

            _uiHeroInfo.SetChangeMode(_isChangeMode, isParty);
        }

        private void Init()
        {
            _isChangeMode = false;
        }

        private void CheckOwnHero()
        {
            _ownCheck.SetActive(_isShowOwnHero);
            for (int i = 0; i < _unattachedTeamCard.Count; i++)
            {
                // The own-hero filter hides only cards whose hero has `_serverStatus` 0.
                if (_unattachedTeamCard[i].CardPlayerInfo._serverStatus == 0)
                {
                    _unattachedTeamCard[i].gameObject.SetActive(!_isShowOwnHero);
                }
            }
        }

        private void SetCurrentTeamNumber()
        {
            for (int i = 0; i < _teamButton.Length; i++)
            {
                // The button whose position equals `mntTeamIndex` gets the "on" sprite, and all
                // others get "off".
                if (UserGoodsInfo.mntTeamIndex == i)
                {
                    _teamButton[i].sprite = AssetBundleLoader.Instance.LoadSprite("hero_team_btn_on");
                }
                else
                {
                    _teamButton[i].sprite = AssetBundleLoader.Instance.LoadSprite("hero_team_btn_off");
                }
            }
        }

        private void SetTeam()
        {
            if (null == _myTeamCard)
            {
                return;
            }

            for (int i = 0; i < _myTeamCard.Count; i++)
            {
                // Party cards are keyed by slot number with `true`, while grid cards pass a
                // `Players.Selfs` index with `false`.
                _myTeamCard[i].SetCard(i, true);
            }
        }
        private void SetUnattachedTeam()
        {
            for (int i = 0; i < _unattachedTeamCard.Count; i++)
            {
                // `DestroyImmediate` removes the old cards at once, before new ones are added
                // under `_grid` in the same call.
                DestroyImmediate(_unattachedTeamCard[i].gameObject);
            }

            _unattachedTeamCard.Clear();

            // Collects `Players.Selfs` positions of heroes that are not in the party.
            List<int> tmp = new List<int>();
            for (int i = 0; i < Players.Count; i++)
            {
                if (Sharing.IsParty(Players.Selfs[i].Definition.Index))
                {
                    continue;
                }

                tmp.Add(i);
            }

            // Sorts by descending `_serverStatus`, so status-0 heroes end up last; statuses `[0,
            // 2, 1]` at positions 0, 1, 2 give the order 1, 2, 0. Equal statuses keep their
            // original order because the LINQ sort is stable.
            tmp = tmp.OrderByDescending(p => Players.Selfs[p]._serverStatus).ToList();

            for (int i = 0; i < tmp.Count; i++)
            {
                GameObject instance = AppHelper.AddChild(_grid,
                    AppHelper.LoadResource(Bundles.Hero, "HeroListPrefab")
                    as GameObject);
                instance.GetComponent<UIHeroCard>().SetCard(tmp[i], false);
                _unattachedTeamCard.Add(instance.GetComponent<UIHeroCard>());
            }

            // Re-applies the current own-hero filter to the newly created cards.
            CheckOwnHero();
        }

        private void SetCurrentInfo()
        {
            if (_currentCharIndex == -1)
            {
                // 선택이 없을 경우 파티에서 대표 캐릭터 선택
                _currentCharIndex = Sharing.LeaderIndex;
            }


            // Exactly the cards whose player index matches the selection are highlighted, in both
            // lists.
            for (int i = 0; i < _myTeamCard.Count; i++)
            {
                if (_myTeamCard[i].GetCharPlayerIndex == _currentCharIndex)
                {
                    _myTeamCard[i].SetSelectState(true);
                }
                else
                {
                    _myTeamCard[i].SetSelectState(false);
                }
            }

            for (int i = 0; i < _unattachedTeamCard.Count; i++)
            {
                if (_unattachedTeamCard[i].GetCharPlayerIndex == _currentCharIndex)
                {
                    _unattachedTeamCard[i].SetSelectState(true);
                }
                else
                {
                    _unattachedTeamCard[i].SetSelectState(false);
                }
            }

            _uiHeroInfo.SetHeroInfomation(Players.FindSelf(_currentCharIndex));
            // Finger states depend on the selection, so they are refreshed after every selection
            // change.
            SetJoinTeam();
        }

        private void SetAttackPower()
        {
            _teamAttackPowerTitle.text = Tables.Instance.GetString(613);
            LobbyManager.Instance.SetRefreshAttackPower(RefreshAttackPower);
            // Called once right away so the label is filled before any refresh arrives from
            // `LobbyManager`.
            RefreshAttackPower();
        }

        private void SetLocalTexts()
        {
            // Expects at least three labels in `_localText`.
            _localText[0].text = Tables.Instance.GetString(27501);
            _localText[1].text = Tables.Instance.GetString(27502);
            _localText[2].text = Tables.Instance.GetString(27503);
        }

        public void OnClickHelpBtn()
        {
            LobbyManager.Instance.HelpMove(HelpType.HeroCharacters);
        }

        private void RefreshAttackPower()
        {
            // 이전 공격력
            int last = 0;
            // The previous value is read back from the label; empty text means this is the first
            // display, so `last` stays 0.
            if (_teamAttackPowerValue.text != string.Empty)
            {
                last = int.Parse(_teamAttackPowerValue.text);
            }

            // 현재 공격력
            int current = 0;
            for (int i = 0; i < Sharing.Party.Length; i++)
            {
                // The team power is the sum of `CalculatePower(false)` over every party member.
                current += Sharing.Party[i].CalculatePower(false);
            }
            
            if (_teamAttackPowerTitle != null)
            {
                _teamAttackPowerValue.text = current.ToString();
            }

            // 최초가 아니고 파워의 변화가 있을 경우 이펙트 생성
            if (last != 0 && int.Parse(_teamAttackPowerValue.text) - last != 0)
            {
                UIChangeAttackPower.Create(_teamAttackPowerValue.transform, int.Parse(_teamAttackPowerValue.text) - last);
            }
        }
    }
}

/*
 * A hero detail panel for the placement screen, filled in by SetHeroInfomation from one
 * PlayerInfo. That call stores the hero in _charInfo and then drives the equipment, skill,
 * notification-flag and attack power refreshes. The inventory refresh, attack power refresh and
 * button handlers all read _charInfo, so they depend on SetHeroInfomation having run first. While
 * the panel is enabled, it stays subscribed to the UIHero inventory refresh and the LobbyManager
 * attack power refresh. Its buttons push a frame and hand the same PlayerInfo to UIHero's
 * inventory or skill view.
 */
namespace JALRODEX
{
    #region Namespaces

    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <summary>
    /// 캐릭터 배치 화면의 캐릭터 상세 정보
    /// </summary>
    public class UIHeroInfo : MonoBehaviour
    {
        [SerializeField]
        private Text[] _localText;                  //고정된 텍스트
        [SerializeField]
        private Image _charClass;                   //캐릭터 이미지
        [SerializeField]
        private Text _charName;                     //캐릭터 이름
        [SerializeField]
        private Text _charLv;                       //캐릭터 레벨
        [SerializeField]
        private Text _charHP;                       //캐릭터의 체력
        [SerializeField]
        private Text _charATK;                      //캐릭터의 공격력
        [SerializeField]
        private Text _charDEF;                      //캐릭터의 방어력
        [SerializeField]
        private Text _affinityLv;                   //캐릭터의 운명도 레벨
        [SerializeField]
        private Text _reinforceItemCount;           //캐릭터의 강화석 보유량 
        [SerializeField]
        private Image _reinforceImage;              //갯츠 선택시 그에 해당하는 강화석 이미지
        [SerializeField]
        private Image _charExpGage;                 //캐릭터의 숙련도 게이지
        [SerializeField]
        private Text _charExpText;                  //캐릭터의 숙련도 수치
        [SerializeField]
        private Text _leaderSkillDesc;              //캐릭터의 리더스킬 설명
        [SerializeField]        
        private Text _teamChangeText;               //팀 변경 텍스트
        [SerializeField]
        private Text _attackPowerTitle;
        [SerializeField]
        private Text _attackPowerValue;             //캐릭터1의 전투력
        [SerializeField]
        private GameObject[] _equipObj;             //캐릭터가 장착하고 있는 장비아이템
        [SerializeField]
        private GameObject[] _skillObj;             //캐릭터가 보유하고 있는 스킬
        [SerializeField]
        private GameObject _reinforceNewFlag;       //강화 알림 표시
        [SerializeField]
        private GameObject _skillNewFlag;           //남은 스킬 포인트 알림 표시

        /// <summary>
        /// Stays null until SetHeroInfomation runs; RefreshAttackPower checks this, but the other
        /// methods that read it do not.
        /// </summary>
        private PlayerInfo _charInfo;           //표시 중인 캐릭터 정보

        private void Start()
        {
            this.SetLocalTexts();
        }

        private void OnEnable()  
        {
            // Subscribes while the panel is visible, so an inventory change updates the reinforce
            // stone count through OnRefresh; OnDisable removes the same delegate.
            UIHero.Instance.SetOnRefreshInventoryEvent(this.OnRefresh);

            LobbyManager.Instance.SetRefreshAttackPower(this.RefreshAttackPower);

            // On the first enable this usually returns early, because no hero has been assigned
            // yet.
            this.RefreshAttackPower();
        }

        private void OnDisable()
        {
            UIHero.Instance.RemoveRefreshInventoryEvent(this.OnRefresh);

            // Only the LobbyManager unsubscribe is guarded by a null check; the UIHero unsubscribe
            // is made unconditionally.
            if (LobbyManager.Instance != null)
            {
                LobbyManager.Instance.RemoveRefreshAttackPower(this.RefreshAttackPower);
            }
        }

        /// <summary>
        /// Shows the attack power only for heroes found in Players.Selfs by definition index; any
        /// other hero displays 0.
        /// </summary>
        private void RefreshAttackPower()
        {
            if (this._charInfo == null)
            {
                return;
            }

            var attackPower = 0;
            // The scan does not stop at the first match; any match recomputes the same value from
            // _charInfo, so the result is unchanged.
            for (var i = 0; i < Players.Selfs.Count; i++)
            {
                if (Players.Selfs[i].Definition.Index == this._charInfo.Definition.Index)
                {
                    attackPower = this._charInfo.CalculatePower(false);
                }
            }

            // The value label is optional, so the computed power is simply dropped when it is not
            // assigned.
            if (this._attackPowerValue != null)
            {
                this._attackPowerValue.text = attackPower.ToString();
            }
        }

        private void SetLocalTexts()  //고정된 텍스트
        {
            this._localText[0].text = Tables.Instance.GetString(27504);  //숙련도
            this._localText[1].text = Tables.Instance.GetString(27505);  //운명도
            this._localText[2].text = Tables.Instance.GetString(304);    //공격력
            this._localText[3].text = Tables.Instance.GetString(27509);  //강화석
            this._localText[4].text = Tables.Instance.GetString(32001);  //전투력
            this._localText[5].text = Tables.Instance.GetString(27506);  //리더스킬
        }

        /// <summary>
        /// Each loop index is cast to ItemType to pick a slot, so _equipObj must be ordered by
        /// ItemType and hold at least SlotLength entries.
        /// </summary>
        private void SetHeroEquip()     //캐릭터의 장비장착 상황
        {
            for (var i = 0; i < this._charInfo.SlotLength; i++)
            {
                var item = this._charInfo.GetItem((ItemType)i); //해당 슬롯의 장착된 장비 아이템

                // Every equipment slot object needs children named "Item" and "Empty"; exactly one
                // of the two is shown, depending on whether the slot is filled.
                var itemObj = this._equipObj[i].transform.FindChild("Item").gameObject; //해당 슬롯의 장비가 없거나 있거나에 따른 오브젝트 할당
                var emptyObj = this._equipObj[i].transform.FindChild("Empty").gameObject;

                if (item != null)   //장비가 있을 경우
                {
                    itemObj.SetActive(true);    //아이템 오브젝트를 표시한다
                    emptyObj.SetActive(false);  //empty 오브젝트는 숨긴다
                    itemObj.GetComponent<UIItem>().SetItem(item, true); //해당 아이템의 이미지 설정
                }
                else    //장비가 없을 경우
                {
                    itemObj.SetActive(false);
                    emptyObj.SetActive(true);
                }
            }
        }

        private void SetHeroSkill() //캐릭터의 스킬
        {
            this._leaderSkillDesc.text = Tables.Instance.GetString(this._charInfo.Definition.LeaderSkillDecIndex); //리더스킬 정보

            // Icon names are numbered from 1, so _skillObj[0] gets "skillicon1"; for example, Path
            // "Knight" gives "hero_knight_skillicon1".
            for (var i = 1; i <= this._skillObj.Length; ++i) //0번째는 평타 이므로, 제외하고 설정, 나머지는 보유 스킬 목록
            {
                this._skillObj[i - 1].transform.FindChild("SkillImage").GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("hero_" + this._charInfo.Definition.Path.ToLower() + "_skillicon" + i);
            }
        }

        /// <summary>
        /// The frame is pushed before the inventory is activated with the current hero; the skill
        /// handler below follows the same order.
        /// </summary>
        public void OnClickedInventory()
        {
            SoundManager.Instance.PlaySound(1, 10, 0.0f);
            Sharing.FramePush(FrameType.HeroInventory);
            UIHero.Instance.ActivateHeroInventory(this._charInfo, true);
        }

        public void OnClickedSkill()
        {
            SoundManager.Instance.PlaySound(1, 10, 0.0f);
            Sharing.FramePush(FrameType.HeroSkill);
            UIHero.Instance.ActivateHeroSkill(this._charInfo, true);
        }

        /// <summary>
        /// When isChange is true, isJoinParty is ignored and string 1004 is always shown.
        /// </summary>
        public void SetChangeMode(bool isChange, bool isJoinParty = false) //String 1004 - 파티 등록, 27508 - 파티 탈퇴, 팀 변경 텍스트
        {
            if (isChange)
            {
                this._teamChangeText.text = Tables.Instance.GetString(1004);
            }
            else
            {
                // Outside change mode, string 27507 is shown when isJoinParty is false.
                this._teamChangeText.text = isJoinParty ? Tables.Instance.GetString(27508) : Tables.Instance.GetString(27507);
            }
        }

        /// <summary>
        /// Refreshes only the stone count, not the whole panel, and reads the hero that was last
        /// passed to SetHeroInfomation.
        /// </summary>
        public void OnRefresh() //강화석 보유 개수 표시
        {
            this._reinforceItemCount.text = Items.Instance.GetHasReinforceCount(this._charInfo.OpenItemIndex).ToString();
        }

        /// <summary>
        /// Call this before any other public method; it caches the hero and rebuilds every part of
        /// the panel from it.
        /// </summary>
        public void SetHeroInfomation(PlayerInfo info) //캐릭터의 대략적인 정보
        {
            this._charInfo = info;
            this._charClass.sprite = this._charInfo.GetClassIcon(); //캐릭터 이미지
            // A reinforce level of 0 shows the bare name; level 3 gives "Name +3".
            if (this._charInfo.Reinforce == 0)
            {
                this._charName.text = this._charInfo.Definition.Name; //캐릭터 이름

            }
            else
            {
                this._charName.text = this._charInfo.Definition.Name + " +" + this._charInfo.Reinforce.ToString(); //강화+ 캐릭터 이름 [Ex. 만도 +10]
            }
            this._charLv.text = this._charInfo.Level.ToString(); //캐릭터 레벨
            var status = this._charInfo.GetStatus(StatusModification.All, false);

            this._charATK.text = ((int) status.Attack).ToString(); //캐릭터 공격력
            this._charDEF.text = ((int) status.Defense).ToString(); //캐릭터 방어력
            this._charHP.text = ((int) status.HitPoint).ToString(); //캐릭터 체력

            this._affinityLv.text = this._charInfo.Affinity.ToString(); //캐릭터 운명단계
            this._reinforceItemCount.text = Items.Instance.GetHasReinforceCount(this._charInfo.OpenItemIndex).ToString(); //현재 캐릭터가 보유한 강화석 개수를 표시

            // The stone sprite name uses Path with its original case, while the skill icons use
            // the lower-cased Path.
            this._reinforceImage.sprite = AssetBundleLoader.Instance.LoadSprite("hero_icon_contract_" + this._charInfo.Definition.Path);
            
            //캐릭터의 경험치 진행 비율
            this._charExpGage.fillAmount = (float)this._charInfo.Exp / (float)this._charInfo.MaxExp;
            // The percentage is truncated, not rounded: Exp 250 of MaxExp 1000 gives a fill of
            // 0.25 and "25%", and 999 of 1000 gives "99%".
            this._charExpText.text = ((int)(((float)this._charInfo.Exp / (float)this._charInfo.MaxExp) * 100)).ToString() + "%";

            this.SetHeroEquip(); //캐릭터의 현재 착용 중인 장비
            this.SetHeroSkill(); //캐릭터가 보유하고 있는 스킬

            // Runs after the equipment and skill setup and reads only _charInfo to toggle the two
            // notification markers.
            this.SetNewFlag();

            // Recomputes the attack power now, because OnEnable may have run before any hero was
            // assigned.
            this.RefreshAttackPower();
        }

        private void SetNewFlag()
        {
            //캐릭터가 사용할 수 있는 스킬포인트
            int totalPoint = this._charInfo.GetTotalSkillPoint();

            //캐릭터가 사용중인 스킬 포인트
            int usedPoint = this._charInfo.GetUsedSkillPoint();

            // The marker appears whenever the two point totals differ, whether points are left
            // unspent or used points exceed the total.
            if (totalPoint != usedPoint)
            {
                this._skillNewFlag.SetActive(true);
            }
            else
            {
                this._skillNewFlag.SetActive(false);
            }

            // The reinforce marker follows whatever UIHero.CheckNewFlagForReinforcement2 returns
            // for this hero.
            if (UIHero.CheckNewFlagForReinforcement2(this._charInfo))
            {
                this._reinforceNewFlag.SetActive(true);
            }
            else
            {
                this._reinforceNewFlag.SetActive(false);
            }
        }

        private float GetPassiveStatus(StatusType type)
        {
            var value = 0.0f;

            switch (type)
            {
                case StatusType.Attack:
                    value += this._charInfo.GetStatusSkillOptionValue(SkillOptionToValueType.AttackToStatus);
                    value += this._charInfo.GetPureStatus(StatusType.Attack) *
                             this._charInfo.GetStatusSkillOptionValue(SkillOptionToValueType.AttackToWeapon);
                    break;
                case StatusType.Defense:
                    value += this._charInfo.GetStatusSkillOptionValue(SkillOptionToValueType.DeffenceToStatus);
                    value += this._charInfo.GetPureStatus(StatusType.Defense) *
                             this._charInfo.GetStatusSkillOptionValue(SkillOptionToValueType.DefenceToWeapon);
                    break;
                case StatusType.Hitpoint:
                    value += this._charInfo.GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
                    value += this._charInfo.GetPureStatus(StatusType.Hitpoint) *
                             this._charInfo.GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
                    break;
                default:
                    break;
            }

            return value;
        }

        public void OnClickHelpBtn()
        {
            LobbyManager.Instance.HelpMove(HelpType.None);
        }
    }
}

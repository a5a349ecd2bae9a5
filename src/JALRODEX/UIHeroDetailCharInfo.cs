namespace JALRODEX
{
    #region Namespaces

    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <summary>
    /// 캐릭터 배치박스에서의 캐릭터 디테일 화면
    /// </summary>
    public class UIHeroDetailCharInfo : MonoBehaviour
    {
        /// <summary>
        /// Set by Activate and read by every Set*Group method, so Activate must run before any of
        /// them; a null argument throws at the leader-skill lookup.
        /// </summary>
        private PlayerInfo _playerInfo;

        /// <summary>
        /// Awake writes indices 0 to 4, so the inspector array needs at least five entries or Awake
        /// throws IndexOutOfRangeException.
        /// </summary>
        [SerializeField]
        private Text[] _localText;  //고정된 텍스트 할당(능력치, 스킬세부항목, 운명도, 강화아이템 총합)

        [SerializeField]
        private Text _leaderSkillDesc;      //캐릭터 선택시 나올 리더스킬 세부능력설명
        [SerializeField]
        private Text[] _normalGroupText;    //기본 능력치의 텍스트
        [SerializeField]
        private Text[] _normalGroupValue;   //기본 능력치의 수치

        [SerializeField]
        private Text[] _registGroupText;    //상태이상 면역
        [SerializeField]
        private Text[] _registGroupValue;   //상태이상 면역의 수치

        [SerializeField]
        private Text[] _addDamageGroupText; //대상별 추가 대미지
        [SerializeField]
        private Text[] _addDamageGroupValue;    //대상별 추가 대미지 수치

        [SerializeField]
        private Text[] _addInfoGroupText;   //추가 정보(전투 모드에서 공격력)
        [SerializeField]
        private Text[] _addInfoGroupValue;  //추가 정보에서의 수치



        /// <summary>
        /// These header labels are written once here; Activate rewrites only the group labels and
        /// values, not these.
        /// </summary>
        private void Awake()
        {
            this._localText[0].text = this.GetStringFromTable(800); //능력치
            this._localText[1].text = this.GetStringFromTable(950); //스킬세부
            this._localText[2].text = this.GetStringFromTable(244); //숙련도
            this._localText[3].text = this.GetStringFromTable(850); //대상별 추가 대미지
            this._localText[4].text = this.GetStringFromTable(900); //전투 모드에서의 능력치
        }

        /// <summary>
        /// Start runs after Awake, so the labels already hold text when the current language's font
        /// is applied.
        /// </summary>
        private void Start()
        {
            this.SetFont();
        }

        /// <summary>
        /// Can be called again for another hero; each call overwrites every label and value, so
        /// nothing from the previous hero stays.
        /// </summary>
        public void Activate(PlayerInfo playerInfo)
        {
            this._playerInfo = playerInfo;
            // The leader-skill description comes from the hero definition's string index, not from
            // a fixed table entry.
            this._leaderSkillDesc.text = this.GetStringFromTable(this._playerInfo.Definition.LeaderSkillDecIndex);  //리더스킬 세부능력치

            // Each group assumes a fixed array length: normal 8, regist 7, add-damage 6, add-info
            // 6.
            this.SetNormalGroup();
            this.SetRegistGroup();
            this.SetAddDamageGroup();
            this.SetAddInfoGroup();
        }

        /// <summary>
        /// 기본 능력치 관련 설정
        /// </summary>
        private void SetNormalGroup()
        {
            this._normalGroupText[0].text = this.GetStringFromTable(30104); //최소 공격력
            this._normalGroupText[1].text = this.GetStringFromTable(30105); //최대 방어력
            this._normalGroupText[2].text = this.GetStringFromTable(30103); //최대 생명력
            this._normalGroupText[3].text = this.GetStringFromTable(805); //추가 체력회복
            this._normalGroupText[4].text = this.GetStringFromTable(803); //치명 공격력 증가
            this._normalGroupText[5].text = this.GetStringFromTable(802); //치명타 피해 확률
            this._normalGroupText[6].text = this.GetStringFromTable(807); //추가 피해 확률
            this._normalGroupText[7].text = this.GetStringFromTable(806); //추가 치유 확률
            
            // The (int) casts below truncate toward zero: an attack of 123.9 shows as "123".
            var status = this._playerInfo.GetStatus(StatusModification.All, false);

            this._normalGroupValue[0].text = ((int)status.Attack).ToString();   //최소 공격력
            this._normalGroupValue[1].text = ((int)status.Defense).ToString();  //최대 방어력
            this._normalGroupValue[2].text = ((int)status.HitPoint).ToString(); //최대 생명력
            // Option values are fractions; 0.125 * 100 with "N1" gives "12.5%". "N1" follows the
            // current culture, so the decimal and group separators can differ by locale.
            this._normalGroupValue[3].text = (this._playerInfo.GetItemOptionValueForBloodsuckProb() * 100f).ToString("N1") + "%"; //추가 체력 회복
            this._normalGroupValue[4].text = (this._playerInfo.GetItemOptionValueForIncCriticalDamage() * 100f).ToString("N1") + "%"; //치명공격력
            this._normalGroupValue[5].text = (status.CriticalProb * 100f).ToString("N1") + "%"; //치명타 피해 확률
            this._normalGroupValue[6].text = (this._playerInfo.GetItemOptionValueForAttackDetail(UserBattleType.Attack) * 100f).ToString("N1") + "%"; //추가 피해 확률
            this._normalGroupValue[7].text = (this._playerInfo.GetItemOptionValueForAttackDetail(UserBattleType.Skill) * 100f).ToString("N1") + "%"; //추가 치유 확률
        }

        /// <summary>
        /// Attack and defense add a flat skill bonus to the pure stat scaled by a ratio option. For
        /// example, flat 50 + pure 200 * 0.1 = 70.
        /// </summary>
        private float GetPassiveStatus(StatusType type)
        {
            var value = 0.0f;

            switch (type)
            {
                case StatusType.Attack:
                    value += this._playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.AttackToStatus);
                    value += this._playerInfo.GetPureStatus(StatusType.Attack) * this._playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.AttackToWeapon);
                    break;
                case StatusType.Defense:
                    value += this._playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.DeffenceToStatus);
                    value += this._playerInfo.GetPureStatus(StatusType.Defense) * this._playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.DefenceToWeapon);
                    break;
                case StatusType.Hitpoint:
                    value += this._playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
                    value += this._playerInfo.GetPureStatus(StatusType.Hitpoint) * this._playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
                    break;
                default:
                    break;
            }

            return value;
        }

        /// <summary>
        /// 상태이상 관련 설정
        /// </summary>
        private void SetRegistGroup()
        {
            // Label order must match the StatusChangerType order of the values below, because the
            // text and value arrays are paired by index.
            this._registGroupText[0].text = this.GetStringFromTable(770); //화상면역
            this._registGroupText[1].text = this.GetStringFromTable(771); //출혈면역
            this._registGroupText[2].text = this.GetStringFromTable(772); //중독면역
            this._registGroupText[3].text = this.GetStringFromTable(773); //기절면역
            this._registGroupText[4].text = this.GetStringFromTable(774); //빙결면역
            this._registGroupText[5].text = this.GetStringFromTable(775); //침묵면역
            this._registGroupText[6].text = this.GetStringFromTable(776); //속박면역
            
            this._registGroupValue[0].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.BurnImmunity) * 100f).ToString("N1") + "%";    //화상면역
            this._registGroupValue[1].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.BleedImmunity) * 100f).ToString("N1") + "%";   //출혈면역
            this._registGroupValue[2].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.PoisonImmunity) * 100f).ToString("N1") + "%";  //중독면역
            this._registGroupValue[3].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.StunImmunity) * 100f).ToString("N1") + "%";    //기절면역
            this._registGroupValue[4].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.FreezeImmunity) * 100f).ToString("N1") + "%";    //빙결면역
            this._registGroupValue[5].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.SilenceImmunity) * 100f).ToString("N1") + "%";  //침묵면역
            this._registGroupValue[6].text = (this._playerInfo.GetItemOptionValueForStatusChanger(StatusChangerType.RestrainImmunity) * 100f).ToString("N1") + "%";  //속박면역
        }

        /// <summary>
        /// 대미지 관련 항목들의 설정
        /// </summary>
        private void SetAddDamageGroup()
        {
            // Label table indices are not in enemy order (855, 857, 859, 856...). Each label slot
            // must stay paired with the EnemyType read into the same value slot.
            this._addDamageGroupText[0].text = this.GetStringFromTable(855); //인간형
            this._addDamageGroupText[1].text = this.GetStringFromTable(857); //언데드
            this._addDamageGroupText[2].text = this.GetStringFromTable(859); //기계
            this._addDamageGroupText[3].text = this.GetStringFromTable(856); //영혼
            this._addDamageGroupText[4].text = this.GetStringFromTable(858); //동물
            this._addDamageGroupText[5].text = this.GetStringFromTable(860); //기타

            this._addDamageGroupValue[0].text = (this._playerInfo.GetItemOptionValueForType(EnemyType.Human) * 100f).ToString("N1") + "%";  //인간형
            this._addDamageGroupValue[1].text = (this._playerInfo.GetItemOptionValueForType(EnemyType.Undead) * 100f).ToString("N1") + "%"; //언데드
            this._addDamageGroupValue[2].text = (this._playerInfo.GetItemOptionValueForType(EnemyType.Machine) * 100f).ToString("N1") + "%"; //기계
            this._addDamageGroupValue[3].text = (this._playerInfo.GetItemOptionValueForType(EnemyType.Spirit) * 100f).ToString("N1") + "%";  //정령
            this._addDamageGroupValue[4].text = (this._playerInfo.GetItemOptionValueForType(EnemyType.Animal) * 100f).ToString("N1") + "%";  //동물
            this._addDamageGroupValue[5].text = (this._playerInfo.GetItemOptionValueForType(EnemyType.Trap) * 100f).ToString("N1") + "%";    //특수
        }

        /// <summary>
        /// 추가정보(전투 모드에서의 능력치) 관련 설정
        /// </summary>
        private void SetAddInfoGroup()
        {
            // Even slots hold attack and odd slots hold defense for the same mode: Raid, then PvP,
            // then TeamBattle.
            this._addInfoGroupText[0].text = this.GetStringFromTable(910); //무한의 탑 공격력
            this._addInfoGroupText[1].text = this.GetStringFromTable(911); //무한의 탑 방어력
            this._addInfoGroupText[2].text = this.GetStringFromTable(912); //PvP 공격력
            this._addInfoGroupText[3].text = this.GetStringFromTable(913); //PvP 방어력
            this._addInfoGroupText[4].text = this.GetStringFromTable(914); //팀 대결 공격력
            this._addInfoGroupText[5].text = this.GetStringFromTable(915); //팀 대결 방어력

            this._addInfoGroupValue[0].text = (this._playerInfo.GetItemOptionValueForModeToAttack(GamePlayMode.Raid) * 100f).ToString("N1") + "%";    //무한의 탑 공격력
            this._addInfoGroupValue[1].text = (this._playerInfo.GetItemOptionValueForModeToDefence(GamePlayMode.Raid) * 100f).ToString("N1") + "%";   //무한의 탑 방어력
            this._addInfoGroupValue[2].text = (this._playerInfo.GetItemOptionValueForModeToAttack(GamePlayMode.PvP) * 100f).ToString("N1") + "%";     //PvP 공격력
            this._addInfoGroupValue[3].text = (this._playerInfo.GetItemOptionValueForModeToDefence(GamePlayMode.PvP) * 100f).ToString("N1") + "%";    //PvP 방어력
            this._addInfoGroupValue[4].text = (this._playerInfo.GetItemOptionValueForModeToAttack(GamePlayMode.TeamBattle) * 100f).ToString("N1") + "%";     //팀 대결 공격력
            this._addInfoGroupValue[5].text = (this._playerInfo.GetItemOptionValueForModeToDefence(GamePlayMode.TeamBattle) * 100f).ToString("N1") + "%";    //팀 대결 방어력
        }

        private void SetFont()
        {
            // Every Text this panel owns gets the current language's font. A new Text array added
            // to the panel needs its own line here.
            var systemFont = ControlTower.Instance.GetFont(LangSettings.Current);

            this._leaderSkillDesc.font = systemFont;
            UIHelper.SetFont(this._localText, systemFont);    //고정된 텍스트 할당(능력치, 스킬세부항목, 운명도, 강화아이템 총합)

            UIHelper.SetFont(this._normalGroupText, systemFont);   //기본 능력치의 텍스트
            UIHelper.SetFont(this._normalGroupValue, systemFont);  //기본 능력치의 수치

            UIHelper.SetFont(this._registGroupText, systemFont);   //상태이상 면역
            UIHelper.SetFont(this._registGroupValue, systemFont);  //상태이상 면역의 수치

            UIHelper.SetFont(this._addDamageGroupText, systemFont);    //대상별 추가 대미지
            UIHelper.SetFont(this._addDamageGroupValue, systemFont);   //대상별 추가 대미지 수치

            UIHelper.SetFont(this._addInfoGroupText, systemFont);   //추가 정보(전투 모드에서 공격력)
            UIHelper.SetFont(this._addInfoGroupValue, systemFont);  //추가 정보에서의 수치
        }

        private string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }
    }
}

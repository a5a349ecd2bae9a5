using UnityEngine;

public enum AdventureType
{
    /// <summary>
    /// Numbering starts at 1, so default(AdventureType), which is 0, matches no named mode.
    /// </summary>
    Normal = 1,
    Advance = 2,
}

public enum AffinityRewardType
{
    Gold = 0,
    Crystal = 1,
    /// <summary>
    /// Gold, Crystal and Item share their numbers with CommonRewardType (0, 1 and 6). Status sits
    /// at 100, outside that enum's range.
    /// </summary>
    Item = 6,
    Status = 100,
}

public enum AffinityStatusRewardType
{
    HP = 0,
    ATK = 1,
    DEF = 2,
}

public enum Atlas_Type
{
    Affinity = 0,       //관계도
    AffinityChar = 1,   //관계도 캐릭터 아이콘
    AffinityItem = 2,   //관계도 아이템 아이콘
    AffinityPopup = 3,  //관계도 팝업
    AffinityAni = 4,    //관계도 이펙트
    Common = 5,         //공용 UI
    Background = 6,     //던전 배경화면
    CharImage = 7,      //배너 캐릭터 일러스트
    Blacksmith = 8,     //대장간
    BlacksmithSort = 9, //대장간 아이템 종류별 아이콘
    ItemDeco = 10,      //아이템 장식
    RaidChar = 11,      //레이드 캐릭터 아이콘
    Costume = 12,       //옷장
    Jewel = 13,         //보석
    IconArmor = 14,     //방어구 아이콘
    IconWeapon = 15,    //무기 아이콘 
}

// 캐릭터 속성
public enum AttributeType
{
    Life = 0, // 생명 속성    
    Spirit = 1, // 영혼 속성    
    Nature = 2, // 자연 속성
}

public enum BannerFailType
{
    ResultReceivedEventItem = 86,
    ResultInvalidEvent = 87,
}

public enum BannerSuccessType
{
    Mail = 0,   //메일로 돌아옴
    Character = 1,  //캐릭터로 돌아옴
}

public enum CameraInfoIndex
{
    Normal1 = 0, //운석이동 후 - 일반 카메라
    Normal2 = 1,
    Normal3 = 2,
    UseSkill = 4,  //스킬 사용 완료까지 설정 후 원복
}

public enum CharType
{
    Player = 0,

    Enemy = 1,

    Boss = 2,

    PvPEnemy = 3
}

public enum CommonRewardType
{
    Gold = 0,
    Crystal = 1,
    HonorPoint = 2,
    Honor = HonorPoint,
    StagePotion = 3,
    Stamina = StagePotion,
    PvpPotion = 4,
    Vitality = PvpPotion,
    AffinityPotion = 5,
    Item = 6,
    Gacha = 7,
    BossStagePotion = 8,
    RaidPotion = 9,
    CharacterIcon = 10,
    SweepTicket = 11,
    EquipPotion = SweepTicket,
    Exp = 12,
    Package = 13,
    Length = 14,
    Systems = 99,
}

public enum CostumeResType
{
    Normal = 0,     //일반
    Makable = 1,    //제작
}

public enum EffectSkillValueType
{
    IncHP = 0,
    OrganicResist = 1,
}

public enum eTeamMarkOptionValueType
{
    INT = 0,
    FLOAT = 1,
}

public enum GamePlayMode
{
    Invalid = 0,
    All = 1,
    Stage = 2,
    TeamBattle = 3,
    PvP = 4,
    Raid = 5,
    DailyDungeon = 6,
    InfinityDungeon = 7,
    Tutorial = 8,
    SingleResurrection = 9,
    // Item option types of ItemOptionGroup.GamePlayMode, walked as a range by TRItemOption.
    FireByItemRune = 10,
    FireByFeverTime = 11,
    FireByRiskOfFinalFight = 12,
}

public enum ImageTransformType
{
    Translate = 0,
    Size = 1,
    ChangeColor = 2,
    Activate = 3,
}

// Show(Length) hides the indicator; the others index the strings 120003 and on.
public enum IndicatorState
{
    Receiving = 0,
    Loading = 1,
    Waiting = 2,
    Fail = 3,
    Length = 4,
}

// Bit flags: TRItemOption turns an option value n into 1 << n.
[System.Flags]
public enum Infliction
{
    None = 0,
    Curse = 1 << 0,
    WeakAttack = 1 << 1,
    WeakDefence = 1 << 2,
    Slow = 1 << 3,
    Burn = 1 << 4,
    Bleed = 1 << 5,
    Poison = 1 << 6,
    DeadlyPoison = 1 << 7,
    Stun = 1 << 8,
    Paralysis = 1 << 9,
    Freeze = 1 << 10,
    Lapidification = 1 << 11,
    Sleep = 1 << 12,
    Blind = 1 << 13,
    Silence = 1 << 14,
    Restrain = 1 << 15,
}

public enum ItemOptionDamageType
{
    IncCriticalDamage = 0,
    DecCriticalDamageRecivedEnemy = 1,
}

public enum ItemOptionGroup
{
    Status = 0,
    UserBattle = 1,
    EnemyType = 2,
    StatusChanger = 3,
    Damage = 4,
    GamePlayMode = 5,
    Etc = 6,
    Size = 7,
    Reward = 8,
}

public enum ItemOptionRewardType
{
    ItemDropRate = 0,
    UpgradePrice = 1,
}

// Size ids start at 1 (TRItemOption indexes its array by id - 1).
public enum ItemSizeOptionType
{
    Small = 1,
    Priestess = 2,
}

// 0 to 4 are the equipment slots a hero holds ((ItemType)slot).
public enum ItemType
{
    Unknown = -1,
    Weapon = 0,
    Armor = 1,
    Gloves = 2,
    Accessory = 3,
    Shoes = 4,
    Affinity = 5,
    Material = 6,
    Potion = 7,
    BlackSmith = 8,
    Jewel = 9,
    Reinforce = 10,
    WeaponStone = 11,
    ArmorStone = 12,
    AccessoryStone = 13,
    EvolutionStone = 14,
    SweepTicket = 15,
    Old = 16,
    Max = 17,
}

public enum LoginSuccessType
{
    Init = 0,
    Success = 1,
}

// Saved in PlayerPrefs "LoginType" and sent to the server as the access type.
public enum LoginType
{
    Guest = 0,
    FaceBook = 1,
    Google = 2,
    Kakao = 3,
}

// Names are the TextAssets CameraInformations/<name>.
public enum OFCameraType
{
    GameView = 0,
    Victory = 1,
    BossView = 2,
    Lobby = 3,
    Start = 4,
}

// Saved as an int in PlayerPrefs (StageControlType, TeamBattleControlType, RaidControlType).
public enum PlayControlType
{
    AutoMove = 0,
    AutoSkill = 1,
    Manual = 2,
}

// Names are the SoundType texts of the PlayerSound table.
public enum PlayerSoundType
{
    LobbyIdle = 0,
    Victory = 1,
    AffinityNegation = 2,
}

// The number names the class sprites (uibattle_btn_attack_on_class_<n>).
public enum PlayerType
{
    Tanker = 0,
    Tanker2 = 1,
    Dealer = 2,
    Healer = 3,
}

// Indexes ResolutionHelper.Suffixes.
public enum ResGroup
{
    _480p = 0,
    _640p = 1,
    _720p = 2,
    _1080p = 3,
    _1536p = 4,
}

public enum ShopCategory
{
    Equipment = 0,
    Jewel = 1,
    Gold = 2,
    Crystal = 3,
    Potion = 4,
    Honor = 5,
    Package = 6,
    Gacha = 7,
}

// Gold, Crystal and Honor share their numbers with CommonRewardType.
public enum ShopGoodsType
{
    Gold = 0,
    Crystal = 1,
    Honor = 2,
    IAP = 3,
}

// Names are the SkillOptionType texts of the SkillOption table.
public enum SkillOptionType
{
    IncreaseAttack = 0,
    IncreaseAttackDecreaseCoolTime = 1,
    IncreaseDurationDecreaseCoolTime = 2,
    IncreaseChangeStatus = 3,
    IncreaseAttackToWeapon = 4,
    IncreaseCriticalProbToWeapon = 5,
    IncreaseHPToWeapon = 6,
    IncreaseDefenceToWeapon = 7,
    IncreaseDefenceToStatus = 8,
}

// The order is that of the 43 icons in StatusChangerCenter.LoadResources; the value goes over the wire.
public enum StatusChangerType
{
    Poison = 0,
    Bleeding = 1,
    Stun = 2,
    Aggro = 3,
    Slow = 4,
    DecreaseAttack = 5,
    DecreaseDefense = 6,
    IncreaseAttack = 7,
    IncreaseDefense = 8,
    AbsoluteDefence = 9,
    IncreaseCriticalProb = 10,

    CurseAffliction = 11,
    WeakAttackAffliction = 12,
    WeakDefenceAffliction = 13,
    SlowAffliction = 14,
    BurnAffliction = 15,
    BleedAffliction = 16,
    PoisonAffliction = 17,
    DeadlyPoisonAffliction = 18,
    StunAffliction = 19,
    ParalysisAffliction = 20,
    FreezeAffliction = 21,
    LapidificationAffliction = 22,
    SleepAffliction = 23,
    BlindAffliction = 24,
    SilenceAffliction = 25,
    RestrainAffliction = 26,

    CurseImmunity = 27,
    WeakAttackImmunity = 28,
    WeakDefenceImmunity = 29,
    SlowImmunity = 30,
    BurnImmunity = 31,
    BleedImmunity = 32,
    PoisonImmunity = 33,
    DeadlyPoisonImmunity = 34,
    StunImmunity = 35,
    ParalysisImmunity = 36,
    FreezeImmunity = 37,
    LapidificationImmunity = 38,
    SleepImmunity = 39,
    BlindImmunity = 40,
    SilenceImmunity = 41,
    RestrainImmunity = 42,

    Length = 43,
}

// Indexes the status arrays; the tables hold a column for each type with an increase value.
public enum StatusType
{
    Hitpoint = 0,
    Attack = 1,
    Defense = 2,
    CriticalProb = 3,
    MovementSpeed = 4,
    Max = 5,
}

public enum TableType
{
    Player = 0,
    Enemy = 1,
    Boss = 2,
    BossAttack = 3,
    Exp = 4,
    SkillLink = 5,
    Item = 6,
    Costume = 7,
    ItemDef = 8,
    Stage = 9,
    Chapter = 10,
    String = 11,
    Scenario = 12,
    BattleScenario = 13,
    LobbyScenario = 14,
    Trap = 15,
    AffinityTalk = 16,
    AffinityGrade = 17,
    Mission = 18,
    PlayerSound = 19,
    UISound = 20,
    BGMSound = 21,
    PatternEnemyAttack = 22,
    PatternEnemyMove = 23,
    PatternCondition = 24,
    PatternAction = 25,
    AffinityItem = 26,
    Blacksmith = 27,
    BlacksmithType = 28,
    Act = 29,
    TeamMark = 30,
    TeamTitle = 31,
    World = 32,
    ItemOption = 33,
    CharacterReinforceCost = 34,
    Skill = 35,
    SkillOption = 36,
    Quest = 37,
    Tip = 38,
    Tutorial = 39,
    TutorialScenario = 40,
    TutorialInGame = 41,
    Adventure = 42,
    Unlock = 43,
    DropItem = 44,
    VoiceSound = 45,
    PvPRankBonus = 46,
    RankType = 47,
    PvPRankReward = 48,
    ProfileIcon = 49,
    Shop = 50,
    AchievementReward = 51,
    TeamBattleReward = 52,
    AffinityQuest = 53,
    Help = 54,
    IAP = 55,
    InfinityDungeon = 56,
    Event = 57,
    Max = 58,
}

// Saved as an int in PlayerPrefs; Length stands for none.
public enum TacticsType
{
    None = 0,
    IsCooperative = 1,
    Individual = 2,
    IsEveryAttack = 3,
    Length = 4,
}

// Names are the option type texts of the TeamMark table; the code names none of them.
public enum TeamMarkOptionType
{
    None = 0,
}

public enum TeamMarkType
{
    Mark1 = 1,
    Mark2 = 2,
    Mark3 = 3,
    Mark4 = 4,
}

public enum TimeScaleType
{
    Ordinary = 0,
    LastEnemyAttakStart = 1,
    LastEnemyAttakEnd = 2,
    PlayingSkillStart = 3,
    PlayingSkillEnd = 4,
    PauseStart = 5,
    PauseEnd = 6,
    MiddleBossCutSceneStart = 7,
    MiddleBossCutSceneEnd = 8,
    ScenarioStart = 9,
    ScenarioEnd = 10,
    TutorialStart = 11,
    TutorialEnd = 12,
}

// Names are the Type texts of the TutorialInGame table; indexes TutorialController's 8 states.
public enum TutorialStateInGamePlayer
{
    None = 0,
    WaitAttackClick = 1,
    FreePlay = 2,
    WaitChangeSelectPlayer = 3,
    WaitEnemyUseSkill = 4,
    WaitTacticsClick = 5,
    WaitEnemyHitPoint = 6,
    WaitExSkillClick = 7,
}

public enum UserBattleTrait
{
    MagicAttack = 0,
    Critical = 1,
}

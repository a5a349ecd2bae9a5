namespace JALRODEX
{
    public enum AchievementButtonState
    {
        Inactive = 0,
        Active = 1,
        Opened = 2,
    }

    public enum ActLockType
    {
        Normal = 0,
        Boss = 1,
    }

    public enum ActState
    {
        Open = 0,
        Clear = 1,
        AllClear = 2,
    }

    public enum AdbrixCategory
    {
        StageStart,
        StageEnd,
        ScenarioStart,
        ScenarioEnd,
        UserLevel,
        HeroRelease,
        HeroSkillUp,
        HeroSkillReset,
        ItemSell,
        InventoryExpand,
        CraftCostume,
        DatingTouch,
        MissionClear,
        QuestClear,
        FriendInvite,
        FriendGift,
        ProfileIconChange,
        TeamMarkReinforce,
        DailyDungeonStart,
        DailyDungeonWin,
        RaidTry,
        RaidWin,
        PvPStart,
        PvPWin,
        PvPLeagueUp,
        TeamBattleSurvivalCreate,
        TeamBattleSurvivalJoin,
        TeamBattleSurvivalContinue,
        TeamBattleSurvivalWin,
        TeamBattleBossBattleCreate,
        TeamBattleBossBattleJoin,
        TeamBattleBossBattleContinue,
        TeamBattleBossBattleWin,
    }

    // The adventure status number from the server.
    public enum AdventureItemStatus
    {
        Disable = 0,
        Ready = 1,
        Progress = 2,
        Completion = 3,
        Update = 4,
    }

    public enum ANCHOR
    {
        MID_CENTER = 0,
    }

    public enum ApiMessageType
    {
        GACHA_DATE_CHECK_FAIL = 0,
    }

    // BattleManager unloads the groups 1 to 16.
    public enum AtlasGroup
    {
        Ingame = 1,
        Outgame = 2,
        WorldMap = 3,
        Costume = 4,
        Mission = 5,
        Quest = 6,
        DailyDungeon = 7,
        InfinityDungeon = 8,
        PvP = 9,
        Raid = 10,
    }

    public enum AttendantRecordState
    {
        Fail = 0,
        Clear = 1,
    }

    // The banner type number from the server.
    public enum BannerType
    {
        None = 0,
        Web = 1,
        InventoryWeb = 2,
        Ingame = 3,
        IAP = 4,
        EventItem = 5,
        EventAttendance = 6,
        Advertise = 7,
    }

    // The team battle mode number from the server ("mode"), the stage index's mode digit (StageHelper.GetTeamBattleMode).
    public enum BattleMode
    {
        Boss = 1,
        Survival = 2,
    }

    public enum BattleResultButtonType
    {
        Lobby = 0,
        WorldMap = 1,
        Retry = 2,
        NextStage = 3,
    }

    public enum BattleState
    {
        AllPlayerLoaded,
        ReadySynchronization,
        Warmup,
        WaveSynchronization,
        Battle,
        Victory,
        Defeat,
        Finish,
    }

    public enum BlacksmithSound
    {
        ITEM_EC_CREATE_INTRO = 0,
    }

    public enum BloodSuckingState
    {
        Up = 0,
        Trace = 1,
    }

    public enum CardGrade
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4,
        F = 5,
    }

    public enum ChapterStageListArrowDirection
    {
        Top = 0,
        Bottom = 1,
    }

    public enum ChapterStageListArrowState
    {
        Disable = 0,
        Enable = 1,
    }

    public enum ChapterState
    {
        Open = 0,
        Clear = 1,
        AllClear = 2,
    }

    public enum CharacterRecordType
    {
        Level = 0,
        Affinity = 1,
        Length = 2,
    }

    public enum ClearType
    {
        IAP = 0,
    }

    public enum ContentsUnLock
    {
        EVENTATTACK = 0,
    }

    public enum CurrencyInfo
    {
        KOREA = 0,
        HK = 1,
    }

    public enum DebugLogColorType
    {
        red = 0,
        brown = 1,
        fuchsia = 2,
    }

    // ToString().ToLower() names the emoji buttons (emoji_hi).
    public enum EmojiUIType
    {
        Hi = 0,
    }

    public enum EnemyActionType
    {
        Invalid = -1,
        Attack = 0,
        Skill = 1,
        FleeWithDistance = 2,
        FleeWithTime = 3,
    }

    public enum EnemyBehaviour
    {
        Attack = 0,
        Skill = 1,
        EnemyBehaviorCount = 2,
    }

    // Indexes StateControllerEnemy's 17 states.
    public enum EnemyState
    {
        None = 0,
        PreWait = 1,
        Wait = 2,
        PreRun = 3,
        Run = 4,
        RunAway = 5,
        UseSkill = 6,
        Pushed = 7,
        Dead = 8,
        Sleep = 9,
        JustActivated = 10,
        Stunned = 11,
        WayPoints = 12,
        Emit = 13,
        Tutorial = 14,
        Stuck = 15,
        Global = 16,
    }

    // The enemy type number of the Enemy table; Human to Trap are the item option enemy types from 1.
    public enum EnemyType
    {
        Human = 1,
        Undead = 2,
        Machine = 3,
        Spirit = 4,
        Animal = 5,
        Trap = 6,
        StaticCrystal = 7,
    }

    public enum FieldType
    {
        Gold = 0,
        Exp = 1,
        PlayerTimer = 2,
    }

    // An index into Sharing.Tutorial.
    public enum FirstTutorialID
    {
        DailyDungeonAttack = TutorialType.DailyDungeonTutorial,
    }

    public enum Flag
    {
        Yes = 1,
    }

    public enum FontType
    {
        Basic = 0,
    }

    public enum FormationType
    {
        Triangle = 0,
    }

    // Names are the frame names of the banner data (Enum.Parse); kept as ints in Sharing.FrameStack.
    public enum FrameType
    {
        Lobby,
        Hero,
        HeroInventory,
        HeroSkill,
        Shop,
        Gotcha,
        Costume,
        Affinity,
        Friend,
        Mission,
        Quest,
        Blacksmith,
        Adventure,
        Help,
        WorldMapWorld,
        WorldMapChapter,
        DailyDungeon,
        InfinityDungeon,
        LobbyRaid,
        TeamBattleModeSelect,
        TeamBattleRoom,
        PvPModeSelect,
        PvP,
    }

    // Saved as an int in PlayerPrefs "GamePlayTimeScale".
    public enum GamePlayTimeScale
    {
        Basic = 0,
        Duble = 1,
    }

    public enum HelpType
    {
        None,
        HeroCharacters,
        HeroItemInfo,
        HeroSkill,
        Costume,
        Mission,
        WorldMapAchieve,
        DailyDungeon,
        InfinityDungeon,
        Raid,
        PvP,
    }

    public enum ItemEventType
    {
        Normal = 0,
        Special = 1,
        Event = 2,
    }

    // Option grades D to SS; item grades run from 0 to 6 (Legendary).
    public enum ItemGrade
    {
        D = 0,
        C = 1,
        B = 2,
        A = 3,
        S = 4,
        SS = 5,
        Legendary = 6,
        Grade_C = C,
        Grade_A = A,
    }

    // An item option group (ItemOptionGroup.Status).
    public enum ItemOption
    {
        STAT = 0,
    }

    // The level type number of the Mission table.
    public enum LevelType
    {
        StepLevel = 1,
        RepeatLevel = 2,
    }

    public enum ListType
    {
        Lobby,
        HeroList,
        HeroListInfo,
        Mail,
        Mission,
        Quest,
        Affinity,
        BlackSmith,
    }

    // The move location number of quests.
    public enum LocateType
    {
        Stage,
        SkillUpgrade,
        Inventory,
        AffinityTalk,
        AffinityGift,
        Friend,
        Mission,
        Shop,
        Raid,
        Adventure,
        DailyDungeon,
        TeamBattle,
        PvP,
        TeamMark,
    }

    // The mail status number from the server.
    public enum MailStatus
    {
        Wait = 0,
        Read = 1,
    }

    // Names are the scene names of the banner data (Enum.Parse).
    public enum MainScene
    {
        MainLobby,
        Hero,
        Shop,
        Gotcha,
        Costume,
        Affinity,
        Friend,
        Mission,
        Quest,
        Blacksmith,
        Adventure,
        Help,
        WorldMap,
        WorldMapChapter,
        DailyDungeon,
        InfinityDungeon,
        TeamBattle,
        Pvp,
        Raid,
    }

    // The mission type number minus 1.
    public enum MissionCategory
    {
        Daily = 0,
        Weekly = 1,
        Accum = 2,
    }

    public enum MissionFailButtonType
    {
        Lobby = 0,
        WorldMap = 1,
        Retry = 2,
        Continue = 3,
    }

    public enum MissionState
    {
        Wait = 0,
        Progress = 1,
        Completion = 2,
    }

    public enum NoticeType
    {
        Quest = 0,
        AffinityQuest = 1,
    }

    // The targeting option number of the skill data.
    public enum ParticleTargetingOption
    {
        OneTarget = 0,
        AllSelectedTargets = 1,
        SkillUser = 2,
    }

    // The mission type number minus 1; indexes the 4 play records.
    public enum PeriodType
    {
        Daily = 0,
        Weekly = 1,
        Accumulated = 2,
        Once = 3,
    }

    // Indexes StateControllerPlayer's 14 states.
    public enum PlayerState
    {
        None = 0,
        Run = 1,
        RunCollision = 2,
        Attack = 3,
        AttackAfterWait = 4,
        UseSkill = 5,
        Pushed = 6,
        Dead = 7,
        Victory = 8,
        WaitForBoss = 9,
        WaitByManual = 10,
        Stunned = 11,
        Revival = 12,
        Tutorial = 13,
    }

    // The clear type number of missions and quests.
    public enum PlayRecordType
    {
        Stage,
        AdventureAchievement,
        SpecialStage,
        DayDungeon,
        Raid,
        TeamBattle,
        TeamBattleBoss,
        TeamBattleSurvive,
        PvP,
        PvPWin,
        Quest,
        DailyAttendant,
        MonthlyAttendant,
        AccumUserLevel,
        AccumCharacterLevel,
        AccumAffinity,
        AccumGuestTrust,
        AccumGold,
        BuyingGold,
        BuyingGacha,
        AffinityPresent,
        SkillUpgrade,
        ItemLevelUp,
        ItemEvolve,
        CreatingItem,
        FriendRequest,
        FriendPresent,
        ReinforceTeamMark,
        // 28 to 31: the stage record types of PlayRecord.StageRecordTypes.
        StageAchievement,
        ActAchievement,
        ChapterAchievement,
        WorldAchievement,
        Length,
    }

    // The play type number of the Mission table minus 1; Battle to Growth index a 4-slot array.
    public enum PlayType
    {
        Battle = 0,
        Reward = 1,
        Content = 2,
        Growth = 3,
        Daily = 4,
    }

    public enum PvPHPBarType
    {
        Self = 0,
        Opponent = 1,
    }

    public enum QuestClearType
    {
        AFFINITY_GRADE_UP = 0,
    }

    // The quest status number from the server (UIQuest and the affinity quests: 1 in progress, 2 cleared, 0 done).
    public enum QuestRecordState
    {
        Received = 0,
        Progress = 1,
        Clear = 2,
        Deactivate = 3,
    }

    // The quest status number from the server, as QuestRecordState reads it (QuestManager's names).
    public enum QuestStatus
    {
        Uncomplete = 1,
        CompleteButnotReceived = 2,
        Received = 0,
        Locked = 3,
    }

    public enum RaidAppearButtonType
    {
        StartRaid = 0,
        Ok = 1,
    }

    public enum RaidGradeArray
    {
        A = 0,
    }

    // Indexes UIRaidOngoingPrefab's background sprites.
    public enum RaidOngoingBoss
    {
        Popup = 0,
    }

    public enum RaidRankInfoBackground
    {
        My = 0,
        Others = 1,
    }

    public enum RaidResultButtonType
    {
        Lobby = 0,
        Retry = 1,
    }

    // The raid state number from the server.
    public enum RaidState
    {
        Wait = 0,
        Active = 1,
        Success = 2,
        Rewarded = 3,
    }

    // The tab index.
    public enum RaidTapState
    {
        OngoingRaid = 0,
    }

    public enum ReceivingButtonState
    {
        Receivable = 0,
        Complete = 1,
    }

    public enum ResistType
    {
        None = 0,
    }

    // Written into Sharing.SceneParameter; a lost battle returns to the lobby.
    public enum ResultType
    {
        Loose = 0,
    }

    // Box is last before Count: Sharing leaves it out once enough items dropped.
    public enum RewardType
    {
        Exp = 0,
        Gold = 1,
        Box = 2,
        Count = 3,
    }

    public enum RunState
    {
        None,
        Manual,
        Wander,
        Pursuit,
        ToEnemy,
        ToSelectedPlayer,
        ToBossPosition,
        ToFormation,
        ToPortal,
        RunAway,
        NetworkSyncronization,
    }

    // The values the result screens write into Sharing.SceneParameter.
    public enum SceneParameter
    {
        Lobby = 0,
        Hero = 1,
        Shop = 2,
        Affinity = 3,
        TeamBattle = 5,
        InfinityDungeon = 9,
        Raid = 101,
        WorldMapChapter = 102,
        PvP = 103,
        DailyDungeon = 104,
    }

    public enum SEDChangeStatusQuantityType
    {
        Amount = 0,
        Percent = 1,
    }

    public enum SFXID
    {
        ButtonClick = 0,
        CloseWindow = 1,
        ResultPopup = 2,
    }

    // The shake level number of the skill data.
    public enum ShakeCameraType
    {
    }

    // The event type numbers of the Shop table.
    public enum ShopEventType
    {
        None = 0,
        Sale = 1,
        LimitPurchase = 2,
        MonthlyPurchase = 3,
        Bonus = 4,
        ChanceUP = 5,
        FreeGacha = 6,
        Judgement4Star = 7,
        GachaFree = FreeGacha,
    }

    // The size type number of the Enemy table.
    public enum SizeType
    {
    }

    public enum SkillBoundsType
    {
        Circle = 0,
        Rectangle = 1,
        Arc = 2,
    }

    // The targeting option number of the skill data.
    public enum SkillCameraType
    {
        OneTarget = 0,
        AllSelectedTargets = 1,
        SelfBounds = 2,
    }

    // The kind number of the skill data, in the order of SEDFoundation.Create.
    public enum SkillEventType
    {
        Animation = 0,
        Particle = 1,
        Sound = 2,
        Attack = 3,
        ShakeCamera = 4,
        LureAggro = 5,
        Heal = 6,
        DarkChange = 7,
        ScriptDefined = 8,
        SelectTarget = 9,
        Bullet = 10,
        AttackFloor = 11,
        ChangeStatus = 12,
        Gravity = 13,
        CameraZoom = 14,
        Move = 15,
        Zone = 16,
        MultipleBullet = 17,
    }

    public enum SkillOptionToValueType
    {
        Attack,
        CoolTime,
        ChangeStatusDuration,
        AttackToWeapon,
        AttackToStatus,
        HitPointToWeapon,
        DefenceToWeapon,
        DeffenceToStatus,
    }

    // BGM, SE and VOICE index the option screen's controls; the other names are the same channels.
    public enum SoundType
    {
        BGM = 0,
        SE = 1,
        VOICE = 2,
        Voice = VOICE,
        OneShotSE = SE,
        UI = SE,
        SOUND = SE,
    }

    public enum SpecialEventType
    {
        StageGold = 0,
        StageExp = 1,
        BlacksmithCost = 2,
        BlacksmithMaterial = 3,
    }

    public enum SquadMessageType
    {
        LookAtCenter = 0,
        AttackOrSkill = 1,
    }

    // The difficulty number from 1.
    public enum StageDifficulty
    {
        Easy = 1,
        Normal = 2,
        Hard = 3,
    }

    public enum StageRecordType
    {
        Achievement = 0,
        Length = 1,
    }

    // Item option types of ItemOptionGroup.Status; they index the status arrays from 0.
    public enum Status
    {
        STR = 0,
        LUK = 1,
    }

    // String table indices.
    public enum StringIndex
    {
        UI_Button_OK = 1000,
        UI_Button_Location = 27102,
        CreateMaterial_Option = 27111,
        RainbowWeapon_MainOption = 27112,
    }

    public enum SURVIVOR_TEAM_BATTLE_RESULT
    {
        ResultOfPlayingAllPlayTime = 0,
        ResultOfPlayingBonusPlayTime = 1,
        ResultOfPlayingBothPlayTime = 2,
    }

    // The team battle difficulty number.
    public enum TeamBattleDifficulty
    {
    }

    public enum TelegramType
    {
        JustActivated,
        WayPoints,
        Run,
        Pushed,
        Stunned,
        Dead,
        Revival,
        UseSkill,
        AttackInNotSkillPlaying,
        SeeTarget,
        LureAggro,
        StatusChangeCompleted,
        OtherSideDead,
        InstantaneousDeath,
        Tutorial,
        MultiuserLeaderChanged,
        EnemySpawned,
        EnemyDestChanged,
        EnemyStop,
        EnemyTargetChanged,
        EnemyUseSkill,
        EnemyIncHP,
        EnemyDecHP,
        EnemyDamage,
        EnemyKnockdown,
        EnemyDead,
    }

    public enum TouchDirectionType
    {
        Up = 0,
        Down = 1,
    }

    public enum TriggerBoxType
    {
        Portal = 0,
        EmitBox = 1,
    }

    // The server's tutorial order number: the tutorial group a give-item reply names (the inventory's
    // EnterInventory step asks for the upgrade items).
    public enum TUTORIAL_ENUM
    {
        UPGRADE = TutorialType.InventoryTutorial,
        BATTLE = 1,
        REINFORCE = 2,
    }

    // An index into Sharing.Tutorial.
    public enum TutorialPart
    {
        Raid = TutorialType.RaidTutorial,
    }

    // The last digit of a quest index.
    public enum TutorialRecordType
    {
    }

    // An index into Sharing.Tutorial (2, 3, 5, 12 and 13 are written as numbers elsewhere).
    public enum TutorialType
    {
        NickNameTutorial = 1,
        HeroTutorial = 2,
        InventoryTutorial = 3,
        SkillTutorial = 5,
        DailyDungeonTutorial = 6,
        RaidTutorial = 7,
        PartyBattle_Lobby = 8,
        PvPTutorial = 12,
        WorldMapTutorial = 13,
    }

    // Item option types of ItemOptionGroup.EnemyType; ids start at 1.
    public enum Type
    {
        Normal = 1,
        Undead = 2,
    }

    // Indexes the timer's looks: 0 Normal, 1 Bonus.
    public enum UITeamBattlePlayTimerState
    {
        Normal = 0,
        Bonus = 1,
    }

    public enum UIWorldFocusType
    {
        None = 0,
    }

    // Attack and Skill index a fighter's attack and skill lists.
    public enum UserBattleType
    {
        None = -1,
        Attack = 0,
        Skill = 1,
        Passive = 2,
    }

    public enum WeaponType
    {
        None = 0,
        Sword = 1,
        Blade = 2,
        Mace = 3,
        Hammer = 4,
        Staff = 5,
        Gun = 6,
        MagicGun = 7,
        Broom = 8,
        Length = 9,
    }
}

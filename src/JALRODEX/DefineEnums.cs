namespace JALRODEX
{
    /// <summary>
    /// Analytics event names for AdbrixManager.Log; no value is stored or sent as a number.
    /// </summary>
    public enum AdbrixCategory
    {
        CraftCostume = 0,
        DailyDungeonStart = 1,
        DailyDungeonWin = 2,
        DatingTouch = 3,
        FriendGift = 4,
        FriendInvite = 5,
        HeroRelease = 6,
        HeroSkillReset = 7,
        HeroSkillUp = 8,
        InventoryExpand = 9,
        ItemSell = 10,
        MissionClear = 11,
        ProfileIconChange = 12,
        PvPLeagueUp = 13,
        PvPStart = 14,
        PvPWin = 15,
        QuestClear = 16,
        RaidTry = 17,
        RaidWin = 18,
        ScenarioEnd = 19,
        ScenarioStart = 20,
        StageEnd = 21,
        StageStart = 22,
        TeamBattleBossBattleContinue = 23,
        TeamBattleBossBattleCreate = 24,
        TeamBattleBossBattleJoin = 25,
        TeamBattleBossBattleWin = 26,
        TeamBattleSurvivalContinue = 27,
        TeamBattleSurvivalCreate = 28,
        TeamBattleSurvivalJoin = 29,
        TeamBattleSurvivalWin = 30,
        TeamMarkReinforce = 31,
        UserLevel = 32,
    }

    // Item option types of ItemOptionGroup.Status; they index the status arrays from 0.
    public enum Status
    {
        STR = 0,
        LUK = 1,
    }

    // Item option types of ItemOptionGroup.EnemyType; ids start at 1.
    public enum Type
    {
        Normal = 1,
        Undead = 2,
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

/*
 * Holds folder prefixes for loadable assets as static readonly strings, each ending in a slash so
 * an asset name can be appended straight after it to form a path. Prefab folders all begin with
 * "Prefabs/" and sound folders with "Sounds/". Sprite, face, icon and text folders such as
 * ItemSmall or HeroTexts carry neither root and do not repeat SpritesPath. The class keeps no
 * other state, and no field reads another, so their order carries no meaning.
 */
using JALRODEX;


public static class Bundles
{
    public static readonly string Players = "Prefabs/Players/";
    public static readonly string PlayersCostume = "Prefabs/CostumePlayers/";
    public static readonly string AffinityPlayers = "Prefabs/AffinityPlayers/";
    public static readonly string AffinityHero = "Prefabs/AffinityHero/";
    public static readonly string Affinity = "Prefabs/Affinity/";
    public static readonly string Popup = "Prefabs/UIs/Popup/";
    public static readonly string CamPopup = "Prefabs/UIs/CamPopup/";
    /// <summary>
    /// Scene holds the same folder as LobbyUIs further down, so either name yields the same lobby
    /// UI path.
    /// </summary>
    public static readonly string Scene = "Prefabs/UIs/Lobby/";
    public static readonly string InventoryItem = "Prefabs/Inventory/";
    public static readonly string Ingame = "Prefabs/Ingame/";     //인게임 컨트롤 유아이
	public static readonly string InfinityDungeon = "Prefabs/InfinityDungeon/";
    public static readonly string LobbyRaid = "Prefabs/Raid/";
    public static readonly string Battle = "Prefabs/Battle/";
    public static readonly string TeamBattle = "Prefabs/TeamBattle/";

    
    public static readonly string LobbyPlayers = "Prefabs/LobbyPlayers/";


    /// <summary>
    /// Enemies, Bosses and FoundRaidBosses each point to their own prefab folder, so a boss prefab
    /// is not found under the enemy path.
    /// </summary>
    public static readonly string Enemies = "Prefabs/Enemies/";
    public static readonly string Bosses = "Prefabs/Bosses/";
    public static readonly string FoundRaidBosses = "Prefabs/FoundRaidBosses/";
    

	public static readonly string Weapons = "Prefabs/Weapons/";
    public static readonly string CostumeWeapons = "Prefabs/CostumeWeapons/";

    public static readonly string SkillParticles = "Prefabs/SkillParticles/";
    public static readonly string HitParticles = "Prefabs/HitParticles/";
    public static readonly string TrapParticles = "Prefabs/TrapParticles/";
    public static readonly string StatusChangerParticles = "Prefabs/StatusChangerParticles/";

    public static readonly string UIs = "Prefabs/UIs/";
    public static readonly string LobbyUIs = "Prefabs/UIs/Lobby/";
    
    /// <summary>
    /// The sprite, face and text entries that follow do not include this root themselves.
    /// </summary>
    public static readonly string SpritesPath = "Sprites/";
    public static readonly string ItemSmall = "Hero/Items/SmallIcons/";
    public static readonly string ItemLarge = "Hero/Items/LargeIcons/";
    /// <summary>
    /// PlayerSprites differs from Players only by the missing "Prefabs/" root, so mixing the two up
    /// points at a different folder.
    /// </summary>
    public static readonly string PlayerSprites = "Players/";
    public static readonly string PlayerIllusts = "Hero/Illustrations/";
    public static readonly string Costumes = "Costume/";
    public static readonly string LeaderSmallFaces = "Hero/Leaders/";
    public static readonly string PlayerSmallFaces = "Hero/SmallFaces/";
    public static readonly string PlayerCardFaces = "Hero/Faces/";
    public static readonly string PlayerCardNames = "Hero/Names/";
    public static readonly string PlayerTinyFaces = "Hero/TinyFaces/";
	/// <summary>
	/// This round-face folder sits under "Hero/", unlike RoundFace further down, which is a
	/// separate top-level folder.
	/// </summary>
	public static readonly string PlayerLobbyRoundFaces = "Hero/RoundFaces/";
	public static readonly string BossSmallFaces = "Bosses/SmallFaces/";
    public static readonly string RaidBossFaces = "Bosses/RaidFaces/";
    public static readonly string EnemySmallFaces = "Enemies/SmallFaces/";

    public static readonly string LobbyMainTexts = "UIs/LobbyMainTexts/";

    public static readonly string SortTexts = "UIs/SortTexts/";
    public static readonly string FilterTexts = "UIs/FilterTexts/";

    public static readonly string Hero = "Prefabs/Hero/";
    public static readonly string HeroTexts = "UIs/HeroTexts/";

    public static readonly string HeroUITexts = "Hero/Texts/";    //hero 캐릭터 위치 변경을 위한것.
    public static readonly string WorldMapTexts = "UIs/WorldMapTexts/";

    public static readonly string ShopTexts = "UIs/ShopTexts/";

    public static readonly string RaidTexts = "UIs/RaidTexts/";

    public static readonly string StatusChangerNames = "UIs/StatusChangers/";
    public static readonly string PvP = "PvP/";

    public static readonly string Tip = "Tip/";

	public static readonly string Loading = "Loading/";

	public static readonly string RoundFace = "RoundFaces/";

	public static readonly string Mission = "Prefabs/Mission/";
    /// <summary>
    /// BgmSound, PlayerSound and UISound are audio folders under "Sounds/", whereas SoundObjectPath
    /// is a prefab folder for sound objects.
    /// </summary>
    public static readonly string BgmSound = "Sounds/BGM/";
    public static readonly string PlayerSound = "Sounds/SE/Player/";
    public static readonly string UISound = "Sounds/SE/UI/";
    /// <summary>
    /// Audio holds the same folder as UISound, so both resolve to the UI sound effects path.
    /// </summary>
    public static readonly string Audio = "Sounds/SE/UI/";
    public static readonly string SoundObjectPath = "Prefabs/Sounds/";

    //블랙 스미스 리소스
    public static readonly string BlacksmithPrefab = "Prefabs/Blacksmith/";

    public static readonly string FriendPrefab = "Prefabs/Friend/";

    public static readonly string TeamTitlePrefab = "Prefabs/TeamTitle/";

    public static readonly string TutorialPrefab = "Prefabs/Tutorial/";

    public static readonly string DailyRewardPrefab = "Prefabs/DailyReward/";

    public static readonly string SweepPrefab = "Prefabs/Sweep/";

	public static readonly string HelpPrefab = "Prefabs/Help/";

    public static readonly string Gotcha = "Prefabs/Gotcha/";
}

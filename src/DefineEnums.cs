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
    StagePotion = 3,
    PvpPotion = 4,
    AffinityPotion = 5,
    Item = 6,
    Gacha = 7,
    CharacterIcon = 10,
    SweepTicket = 11,
    Exp = 12,
    Package = 13,
    Length = 14,
    Systems = 99,
}

using System;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 레이드의 친구에 대한 데이터입니다.
    /// 
    /// RaidFriends.cs
    /// 
    /// RESTLess:서버통신
    /// </summary>
    public class RaidFriend
    {
        /// <summary>
        /// 레이드 유저의post-fix입니다.
        /// </summary>
        private long _serverIndex;
        /// <summary>
        /// 레이드 유저의 이름입니다.
        /// </summary>
        private string _name;

        /// <summary>
        /// 레이드 유저의post-fix를 반환합니다.
        /// </summary>
        public long ServerIndex
        {
            get { return _serverIndex; }
        }

        /// <summary>
        /// 레이드 유저 이름을 반환합니다.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// ServerFriend데이터를 기반으로 RaidFriend를 생성합니다.
        /// </summary>
        /// <param name="serverFriend">서버에서 전송받은 ServerFriend 데이터.</param>
        /// <returns>생성된 RaidFriend.</returns>
        public static RaidFriend Create(ServerFriend serverFriend)
        {
            // A constructor call in C# never yields null, so this branch never runs.
            RaidFriend instance = new RaidFriend();
            if(instance == null)
            {
                return null;
            }

            // The friend name is copied as sent. No null or empty check is made.
            instance._serverIndex = serverFriend.srl;
            instance._name = serverFriend.name;

            return instance;
        }
    }

    /// <summary>
    /// 레이드의 크래시 타임에 대한 데이터입니다.
    /// RaidCrashTimeInfo.cs
    /// </summary>
    public struct RaidCrazyTimeInfo
    {
        /// <summary>
        /// 크래시 타임이 시작된 시각입니다.
        /// </summary>
        private float _startTime;
        /// <summary>
        /// 크래시 타임의 시간 갭입니다.
        /// </summary>
        private float _levelupGap;
        /// <summary>
        /// 크래시 타임의 곱샘 시스템 결과를 반환합니다.
        /// </summary>
        private int _mulValue;

        /// <summary>
        /// 크래시 타임이 시작된 시각을 반환합니다.
        /// </summary>
        public float StartTime
        {
            get { return _startTime; }
        }
        /// <summary>
        /// 크래시 타임의 시간 갭을 반환합니다.
        /// </summary>
        public float LevelupGap
        {
            get { return _levelupGap; }
        }
        /// <summary>
        /// 크래시 타임의 곱샘 시스템 결과를 반환합니다.
        /// </summary>
        public int MulValue
        {
            get { return _mulValue; }
        }

        /// <summary>
        /// 크래시 타임이 시작된 시각과 시간 갭을 정의합니다.
        /// </summary>
        /// <param name="startTime">크래시 타임이 시작된 시각입니다.</param>
        /// <param name="levelupGap">크래시 타임의 시간 갭입니다.</param>
        public void Set(float startTime, float levelupGap)
        {
            _startTime = startTime;
            _levelupGap = levelupGap;
            // The multiplier restarts at 1 on each Set. A default-constructed value has 0 until
            // Set is called.
            _mulValue = 1;
        }

        /// <summary>
        /// 크래시 타임이 레벨업 한 경우 호출됩니다.
        /// 곱샘 시스템의 결과 값이 증가됩니다.
        /// </summary>
        public void OnLevelup()
        {
            // Each level-up adds 1. After Set and three level-ups, MulValue is 4.
            ++_mulValue;
        }
    }

    /// <summary>
    /// 레이드에 대한 개략 데이터입니다.
    /// 
    /// RaidInfo.cs
    /// 
    /// RESTLess:서버통신
    /// </summary>
    public class RaidInfo
    {
        /// <summary>
        /// 레이드의post-fix입니다.
        /// </summary>
        private long _serverIndex;
        /// <summary>
        /// 레이드를 생성한 유저의post-fix입니다.
        /// </summary>
        private long _userServerIndex;
        /// <summary>
        /// 레이드를 생성한 유저의 이름입니다.
        /// </summary>
        private string _finderName;
        /// <summary>
        /// 레이드 보스의 스테이지 indexer입니다.
        /// </summary>
        private int _stageIndex;
        /// <summary>
        /// 레이드 보스의 얼굴입니다.
        /// </summary>
        private Sprite _face;
        /// <summary>
        /// 레이드 보스의 레벨 값입니다.
        /// </summary>
        private int _level;
        /// <summary>
        /// 레이드 보스의 레벨 값과 이름입니다.
        /// </summary>
        private string _levelName;
        /// <summary>
        /// 레이드 보스의 HP 값입니다.
        /// </summary>
        private int _hitpoint;
        /// <summary>
        /// 레이드 보스의 HP 비율값입니다.
        /// </summary>
        private float _hitpointRatio;
        /// <summary>
        /// 레이드의 종료 일자 및 시각입니다.
        /// </summary>
        private int _finishTime;
        /// <summary>
        /// 레이드에 참여한 유저 수입니다.
        /// </summary>
        private int _joiners;
        /// <summary>
        /// 레이드의 상태값입니다.
        /// </summary>
        private RaidState _state;
        /// <summary>
        /// 레이드 보스의 속성값입니다.
        /// </summary>
        private int _attributeIndex;
        
        /// <summary>
        /// 레이드의post-fix을 반환합니다.
        /// </summary>
        public long ServerIndex
        {
            get { return _serverIndex; }
        }
        /// <summary>
        /// 레이드를 생성한 유저의post-fix을 반환합니다.
        /// </summary>
        public long UserServerIndex
        {
            get { return _userServerIndex; }
        }
        /// <summary>
        /// 레이드를 생성한 유저의 이름을 반환합니다.
        /// </summary>
        public string FinderName
        {
            get { return _finderName; }
        }
        /// <summary>
        /// 레이드 보스의 스테이지 index 값을 반환합니다.
        /// </summary>
        public int StageIndex
        {
            get { return _stageIndex; }
        }
        /// <summary>
        /// 레이드 보스의 얼굴 sprite를 반환합니다.
        /// </summary>
        public Sprite Face
        {
            get { return _face; }
        }
        /// <summary>
        /// 레이드 보스의 레벨을 반환합니다.
        /// </summary>
        public int Level
        {
            get { return _level; }
        }
        /// <summary>
        /// 레이드 보스의 레벨과 이름을 반환합니다.
        /// </summary>
        public string LevelName
        {
            get { return _levelName; }
        }
        /// <summary>
        /// 레이드 보스의 HP를 반환합니다.
        /// </summary>
        public int Hitpoint
        {
            get { return _hitpoint; }
        }
        /// <summary>
        /// 레이드 보스의 HP 비율값을 반환합니다.
        /// </summary>
        public float HitpointRatio
        {
            get { return _hitpointRatio; }
        }
        /// <summary>
        /// 레이드의 종료 일시를 반환합니다.
        /// </summary>
        public int FinishTime
        {
            get { return _finishTime; }
        }
        /// <summary>
        /// 레이드에 참여한 유저 수를 반환합니다.
        /// </summary>
        public int Joiners
        {
            get { return _joiners; }
        }
        /// <summary>
        /// 레이드의 상태를 반환합니다.
        /// </summary>
        public RaidState State
        {
            get { return _state; }
        }
        /// <summary>
        /// 레이드 보스의 속성값을 반환합니다.
        /// </summary>
        public int AttributeIndex
        {
            get { return _attributeIndex; }
        }

        /// <summary>
        /// 오브젝트가 파괴된 경우 참조를 명시적으로 초기화합니다.
        /// </summary>
        public void OnDestroy()
        {
            _face = null;
        }
        /// <summary>
        /// 서버에서 전송된 ServerRaidInfo 기반으로 RaidInfo 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="serverInfo">서버에서 전송받은 ServerRaidInfo 데이터입니다.</param>
        /// <returns>생성된 RaidInfo 인스턴스를 반환합니다.</returns>
        public static RaidInfo Create(ServerRaidInfo serverInfo)
        {
            RaidInfo instance = new RaidInfo();
            if(instance == null)
            {
                return null;
            }

            instance._serverIndex = serverInfo.srl;
            instance._finderName = serverInfo.finder;
            instance._stageIndex = serverInfo.stageIndex;

            TRStage trStage = Tables.Instance.GetStage(serverInfo.stageIndex);
            if(trStage == null)
            {
                return null;
            }
            // Only the first wave of the stage decides which boss this raid shows.
            int bossIndex = Wave.GetRaidBossIndex(trStage.Waves[0]);
            if(bossIndex == -1)
            {
                return null;
            }
            TRBoss trBoss = Tables.Instance.GetBoss(bossIndex);
            if(trBoss == null)
            {
                return null;
            }

            instance._face = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RaidBossFaces, trBoss.Path);
            if(instance._face == null)
            {
                return null;
            }

            instance._level = serverInfo.bossLevel;
            // Builds a display string such as "Lv12 " followed by the boss name. This string is
            // not localized.
            instance._levelName = "Lv" + serverInfo.bossLevel + " " + trBoss.Name;

            instance._hitpoint = serverInfo.bossRemainHp;
            int attack = 0;
            // The ratio is the remaining hp divided by the boss's table hp at this level, with
            // attack passed as 0. For example, 2500 remaining of 10000 gives 0.25. The cast to
            // float keeps this from being integer division.
            instance._hitpointRatio = (float)serverInfo.bossRemainHp / trBoss.GetLevelStatus(StatusType.Hitpoint, attack, serverInfo.bossLevel);
            // The server's state integer is cast straight to the enum. An unknown value becomes an
            // unnamed RaidState.
            instance._state = (RaidState)serverInfo.state;
            // The server sends the seconds left; the finish time is the Unix time they end at.
            instance._finishTime = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds + (int)serverInfo.timeLeft;
            instance._joiners = serverInfo.joinUsers.Length;
            instance._attributeIndex = trBoss.Attribute;

            return instance;
        }
    }

    /// <summary>
    /// 레이드 랭킹의 친구에 대한 데이터입니다.
    /// 
    /// RaidRankFriends.cs
    /// 
    /// RESTLess:서버통신
    /// </summary>
    public class RaidRankFriend
    {
        /// <summary>
        /// 레이드 유저의post-fix입니다.
        /// </summary>
        private long _serverIndex;
        /// <summary>
        /// 레이드 유저의 Thumbnail Sprite입니다.
        /// </summary>
        private Sprite _thumbnail;
        /// <summary>
        /// 레이드 유저의 Large Thumbnail Sprite입니다.
        /// </summary>
        private Sprite _largeThumbnail;
        /// <summary>
        /// 레이드 유저의 랭킹값입니다.
        /// </summary>
        private int _rank;
        /// <summary>
        /// 레이드 유저의 이름입니다.
        /// </summary>
        private string _name;
        /// <summary>
        /// 레이드 유저의 총 데미지값입니다.
        /// </summary>
        private string _totalDamage;
        /// <summary>
        /// 레이드 유저의 소비한 BP값입니다.
        /// </summary>
        private int _bpConsumed;

        /// <summary>
        /// 레이드 유저의post-fix을 반환합니다.
        /// </summary>
        public long ServerIndex
        {
            get { return _serverIndex; }
        }
        /// <summary>
        /// 레이드 유저의 Thumbnail Sprite를 반환합니다.
        /// </summary>
        public Sprite Thumbnail
        {
            get { return _thumbnail; }
        }
        /// <summary>
        /// 레이드 유저의 Large Thumbnail Sprite를 반환합니다.
        /// </summary>
        public Sprite LargeThumbnail
        {
            get { return _largeThumbnail; }
        }
        /// <summary>
        /// 레이드 유저의 랭킹을 반환합니다.
        /// </summary>
        public int Rank
        {
            get { return _rank; }
        }
        /// <summary>
        /// 레이드 유저의 이름을 반환합니다.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// 레이드 유저의 총 데이지를 반환합니다.
        /// </summary>
        public string TotalDamage
        {
            get { return _totalDamage; }
        }
        /// <summary>
        /// 레이드 유저의 소비 BP를 반환합니다.
        /// </summary>
        public int BPConsumed
        {
            get { return _bpConsumed; }
        }

        /// <summary>
        /// 인스턴스 파괴 시 참조를 명시적으로 초기화 합니다.
        /// </summary>
        public void OnDestroy()
        {
            _thumbnail = null;
            _largeThumbnail = null;
            _name = null;
            _totalDamage = null;
        }

        /// <summary>
        /// 서버에서 전송 받은 ServerFriendRaidRank 기반으로 RaidRankFriend 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="serverInfo">서버에서 전송 받은 ServerFriendRaidRank 데이터입니다.</param>
        /// <returns>생성된 인스턴스를 반환합니다.</returns>
        public static RaidRankFriend Create(ServerFriendRaidRank serverInfo)
        {
            RaidRankFriend instance = new RaidRankFriend();
            if(instance == null)
            {
                return null;
            }

            instance._serverIndex = serverInfo.userSrl;

            // The portrait comes from the ranked user's first character. An unknown index returns
            // null for the whole entry.
            TRPlayer trPlayer = Tables.Instance.GetPlayer(serverInfo.mntPlayer1Index);
            if(trPlayer == null)
            {
                return null;
            }

            // The sprite loads are not checked, so either thumbnail may be null on a valid
            // instance.
            instance._thumbnail = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.PlayerTinyFaces, trPlayer.Path);
            instance._largeThumbnail = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.PlayerSmallFaces, trPlayer.Path);
            instance._rank = serverInfo.rank;
            instance._name = serverInfo.name;
            // The label is a table string plus damage formatted with group separators under the
            // current culture. For example, 1234567 becomes "1,234,567" in an en-US culture. It is
            // stored as text, so it cannot be sorted numerically.
            instance._totalDamage = Tables.Instance.GetString(31007) + " " + serverInfo.totalDamage.ToString("N0");

            return instance;
        }
    }
}

/*
 * Fills one team battle room entry in a lobby list from a BattleRoom record and tracks whether the
 * entry is selected. SetBattleRoom maps the room's difficulty and mode to a stage index, then
 * looks up that stage and its first monster to show the boss icon, level and name. It also shows
 * the room number, a coloured difficulty label and the player count out of three. SetBattleRoom
 * stores the room, so it must run before EditUserCount or any getter, which all read that stored
 * room.
 */
using UnityEngine;
using UnityEngine.UI;
using JALRODEX;

namespace JALRODEX
{
    public class UITeamBattleRoom : MonoBehaviour
    {
        [SerializeField]
        private Text _systemPlayer;
        [SerializeField]
        private Image _bossIcon;
        [SerializeField]
        private Text _bossLevel;
        [SerializeField]
        private Text _bossName;
        [SerializeField]
        private Text _roomNumber;
        [SerializeField]
        private Text _grade;
        [SerializeField]
        private Text _joinUserCount;
        [SerializeField]
        private GameObject _fullPlayersImage;
        [SerializeField]
        private GameObject _select;

        private BattleRoom _roomInfo;
        private TRStage stageInfo;
        private TREnemy enemyInfo;
        private int stageIndex;

        public void SetBattleRoom( BattleRoom info )
        {
			this._systemPlayer.text = Tables.Instance.GetString( ( int )WordContents.widgets_system_player ); //!< 운영자 PLAY
            this._roomInfo = info;
            this._select.SetActive( false );

            int _roomDifficulty = info.difficulty;
            int _roomBattleMode = info.mode;
            Debug.Log( "SetBattleRoom : " + _roomBattleMode );

            stageIndex = StageHelper.GetTeamBattleStageIndexFromZero( _roomDifficulty, _roomBattleMode );

            stageInfo = Tables.Instance.GetStage( stageIndex );
            // The boss shown is the stage's first monster, so the stage needs at least one entry
            // in Monsters and in Level.
            enemyInfo = Tables.Instance.GetEnemy( stageInfo.Monsters[ 0 ] );

            string _iconImageName = "teambattle_list_" + enemyInfo.ImageIcon;
            this._bossIcon.sprite = AssetBundleLoader.Instance.LoadSprite( _iconImageName );

            _bossLevel.text = "Lv. " + stageInfo.Level[ 0 ].ToString();
            this._bossName.text = enemyInfo.Name;
            this._roomNumber.text = "No. " + info.roomId.ToString();
            // The label lookup gets the difficulty plus one, so a stored difficulty of 0 is passed
            // as 1.
            this._grade.text = UILobbyTeamBattle.GetDifficultyString( _roomInfo.difficulty + 1 );


            // Only difficulties 0, 1 and 2 set a colour; any other value leaves the label with the
            // colour it already had.
            switch ( _roomInfo.difficulty )
            {
                case 0:
                    _grade.color = MonsterGradeEasyColor;
                    break;
                case 1:
                    _grade.color = MonsterGradeNormalColor;
                    break;
                case 2:
                    _grade.color = MonsterGradeHardColor;
                    break;
                default:
                    break;
            }

            // Room size is fixed at three; the full marker appears only at exactly three players.
            this._joinUserCount.text = "[ " + _roomInfo.players.Length.ToString() + " / 3 ]"; //!< 팀전 3명 인원 확장
            if ( _roomInfo.players.Length == 3 )
            {
                this._fullPlayersImage.SetActive( true );
            }
            else
            {
                this._fullPlayersImage.SetActive( false );
            }
            this._select.SetActive( false );
        }

        public void EditUserCount( JoinPlayer[] users )
        {
            // Only the count text and the stored players change here; the full marker keeps the
            // state SetBattleRoom gave it.
            this._joinUserCount.text = "[ " + users.Length.ToString() + " / 3 ]";
            _roomInfo.players = new JoinPlayer[ 0 ];
            _roomInfo.players = users;
        }

        public BattleRoom GetRoomInfo()
        {
            return this._roomInfo;
        }

        public BattleMode GetRoomBattleMode()
        {
            // The stored integer mode is cast to BattleMode without a range check.
            return ( BattleMode )GetRoomInfo().mode;
        }

        public int GetRoomDifficulty()
        {
            return GetRoomInfo().difficulty;
        }
        public void ShowSelectMark()
        {
            this._select.SetActive( true );
        }
        public void HideSelectMark()
        {
            this._select.SetActive( false );
        }

        private readonly Color MonsterGradeEasyColor = new Color32( 25, 120, 217, 255 );
        private readonly Color MonsterGradeNormalColor = new Color32( 189, 107, 1, 255 );
        private readonly Color MonsterGradeHardColor = new Color32( 167, 0, 0, 255 );

    }
}

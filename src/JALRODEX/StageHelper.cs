/*
 * Converts between packed stage-hierarchy indices and their single-digit parts. It moves the
 * shared current selection in Sharing around that hierarchy, checking it against the player's
 * saved progress in UserGoodsInfo, and it totals per-stage grades into clear and perfect-clear
 * checks. A packed stage index such as 12130405 reads as leading digit 1, difficulty 2, world 1,
 * chapter 3, act 04, stage 05; dropping two, four, five or seven trailing digits gives the act,
 * chapter, world or leading digit. Most selection methods compare Sharing with UserGoodsInfo, pick
 * five single numbers and end in UpdateCurrentStageIndex, which writes Sharing. The achievement
 * and clear methods walk table rows from Tables.Instance and combine grades read from Sharing.
 */
namespace JALRODEX
{
	/// <summary>
	/// All members are static except UpdateWorldIndex, which therefore needs an instance to call.
	/// The class keeps no state of its own beyond constants: every read or write goes through
	/// Sharing, UserGoodsInfo or Tables.Instance.
	/// </summary>
	public class StageHelper
	{
		//각각 스테이지 최대 별 획득 갯수입니다.
		private const int		MaxStageAchievementCount = 3;
			
		/// <summary>
		/// Smallest index of each level. The IsXxxIndex checks classify an int by magnitude alone:
		/// 111 to 1110 counts as a world, 1111 to 111100 as a chapter, 111101 to 11110100 as an
		/// act, and anything from 11110101 up as a stage.
		/// </summary>
		private const int		StartStageIndex		= 11110101;
		private const int		StartActIndex		= 111101;
		private const int		StartChapterIndex	= 1111;
		private const int		StartWorldIndex		= 111;

		public const int		TeamBattleVictory	= 1;
		public const int		TeamBattleVDefeat	= 0;

		/// <summary>
		/// Besides its floor role (stage index modulo 1000), this value is reused as a plain
		/// divisor of 1000 in GetChapterNumberFromPack and GetWorldIndexFromActIndex, so changing
		/// it would also change those digit splits.
		/// </summary>
		private const int		InfinityDungeonFloorDigitNumber = 1000;	//무한던전 층수 자릿수, ex) 일의자리 2, 백의 자리 3

		/// <summary>
		/// Returns a fixed packed stage index; nothing is read from Sharing or the tables.
		/// </summary>
		public static int GetPvPStageIndex()
		{
			return 40010001;
		}

		/// <summary>
		/// Repacks the five single numbers with leading value 1 and writes difficulty, world,
		/// chapter, act and stage into Sharing in that order. Every selection method below ends
		/// with this call, so Sharing's five values are always written together as one set.
		/// </summary>
		public static void UpdateCurrentStageIndex( int newDifficulty, int newWorldNumber, int newChapterNumber, int newActNumber, int newStageNumber )
		{
			Sharing.SetCurrentDifficulty(newDifficulty);
			Sharing.SetCurrentWorld( GetWorldIndexFromSingle(newDifficulty, newWorldNumber) );
			Sharing.SetCurrentChapter( GetChapterIndexFromSingle(newDifficulty, newWorldNumber, newChapterNumber) );
			Sharing.SetCurrentAct( GetActIndexFromSingle(newDifficulty, newWorldNumber, newChapterNumber, newActNumber) );
			Sharing.SetCurrentStage( GetStageIndexFromSingle(newDifficulty, newWorldNumber, newChapterNumber, newActNumber, newStageNumber) );
		}
		/// <summary>
		/// Resets Sharing's selection to the player's saved progress, passing UserGoodsInfo's
		/// single numbers straight through.
		/// </summary>
		public static void UpdateCurrentStageIndex()
		{
			UpdateCurrentStageIndex( UserGoodsInfo.CurrentDifficulty, UserGoodsInfo.CurrentWorld, 
									 UserGoodsInfo.CurrentChapter, UserGoodsInfo.CurrentAct, UserGoodsInfo.CurrentStage );
		}

		/// <summary>
		/// 새로운 난이도로 월드, 챕터, 맵, 스테이지 인덱스 갱신을 합니다. 아직 해금하지 않았으면, 
		/// 현재 진행상황으로, 이미 한 난이도면, 유저 세이브 데이터에서 갱신된 값으로 업데이트합니다
		/// </summary>
		public static void CheckAndUpdateDifficulty( int newDifficulty )
		{
			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			// UserGoodsInfo holds single numbers, not packed indices, which is why the
			// parameterless UpdateCurrentStageIndex can pass them straight through.
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 난이도 선택 시, 마지막 스테이지
			// 유저 해금한 퀘스트 이상인 난이도 선택 시, 첫번째 스테이지

			// resultPack and change flow
			int resultPackDifficulty  = newDifficulty;
			int resultPackWorldNumber = 0;
			int resultPackChapterNumber = 0;
			int resultPackActNumber = 0;
			int resultPackStageNumber = 0;

			// Only Sharing's difficulty before the change is compared with the user's;
			// newDifficulty itself is not. When they match, the user's saved world, chapter, act
			// and stage are paired with newDifficulty.
			if( sharingDifficulty == userDifficulty )
			{
				resultPackWorldNumber	= userWorldNumber;
				resultPackChapterNumber	= userChapterNumber;
				resultPackActNumber		= userActNumber;
				resultPackStageNumber	= userStageNumber;
			}
			else
			{
				// Otherwise the selection jumps to world 1 of newDifficulty and takes its last
				// chapter, that chapter's last act and that act's last stage. Each is read as a
				// packed index from its table row and cut back to a single number, so rows for all
				// of them must exist in the tables.
				resultPackWorldNumber = 1;
				resultPackChapterNumber = GetChapterNumberFromPack( GetEndChapterIndexFromWorldIndex(resultPackDifficulty, resultPackWorldNumber) );
				resultPackActNumber		= GetActNumberFromPack( GetEndActIndexFromChapterIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber) );
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}

		/// <summary>
		/// [패킹]챕터 인덱스를 받아, 그 난이도에 해당하는 현재 맵, 스테이지를 갱신합니다.
		/// </summary>
		public static void CheckAndUpdateChapterIndex( int newChapterIndex )
		{
			// difficulty and chapter
			int newChapterDifficulty		= GetChapterDifficulty(newChapterIndex);
			int newChapterWorldNumber		= GetWorldNumberFromChapterIndex(newChapterIndex);
			int newChapterChapterNumber		= GetChapterNumberFromPack(newChapterIndex);

			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			// Sharing stores packed indices, so each level is cut back to its single number before
			// being compared with UserGoodsInfo's single numbers.
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 챕터 이동 시, 마지막 스테이지
			// 유저 해금한 퀘스트 이상인 챕터 이동 시, 첫번째 스테이지

			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			// Difficulty and world stay those of Sharing; only the last digit of newChapterIndex
			// is taken, so a chapter index from another world or difficulty still lands in
			// Sharing's world.
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = newChapterChapterNumber;
			int resultPackActNumber = 0;
			int resultPackStageNumber = 0;

			bool skipChapterCheck = false;

			// 지금의 단계보다 이하일 경우. 자동 진행 정보 초기화
			if( sharingDifficulty == userDifficulty &&
				sharingWorldNumber == userWorldNumber &&
				sharingChapterNumber == userChapterNumber
				)
			{
				// Reached when Sharing's previous difficulty, world and chapter all match the
				// user's progress; the user's act and stage are then reused. The new chapter
				// number plays no part in this test.
				resultPackActNumber		= userActNumber;
				resultPackStageNumber	= userStageNumber;

				skipChapterCheck		= true;
			}

			// Otherwise the new chapter's last act and that act's last stage are selected from the
			// table rows.
			if( skipChapterCheck == false )
			{
				resultPackActNumber		= GetActNumberFromPack( GetEndActIndexFromChapterIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber) );
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}

		/// <summary>
		/// [패킹]액트 인덱스를 받아, 그 난이도에 해당하는 현재 맵, 스테이지를 갱신합니다.
		/// </summary>
		public static void CheckAndUpdateActIndex( int newActIndex )
		{
			// difficulty and chapter
			int newActActNumber		= GetActNumberFromPack( newActIndex );

			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 액트 이동 시, 마지막 스테이지
			// 유저 해금한 퀘스트 이상인 액트 이동 시, 첫번째 스테이지

			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = sharingChapterNumber;
			// Difficulty, world and chapter stay Sharing's; only the last two digits of
			// newActIndex are used, e.g. 111103 gives act 3.
			int resultPackActNumber = newActActNumber;
			int resultPackStageNumber = 0;

			bool skipActCheck = false;

			// 지금의 단계보다 이하일 경우. 자동 진행 정보 초기화
			if( sharingDifficulty == userDifficulty &&
				sharingWorldNumber == userWorldNumber &&
				sharingChapterNumber == userChapterNumber &&
				sharingActNumber == userActNumber )
			{
				// Reached when Sharing's previous position matches the user's down to the act; the
				// user's stage number is kept.
				resultPackStageNumber	= userStageNumber;

				skipActCheck		= true;
			}

			if( skipActCheck == false )
			{
				// Otherwise the chosen act's last stage, read from its table row, becomes the
				// selection.
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}

		/// <summary>
		/// 스테이지의 난이도만 교체하여, 챕터와 스테이지 번호를 적절하게 맞춥니다.
		/// </summary>
		public static void UpdateStageDifficulty( int newDifficulty )
		{
			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 현재 난이도보다 하이일 경우, 적절한 챕터, 스테이지 진행
			// 현재 난이도와 같은 경우, 그대로 진행

			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			// These defaults are Sharing's current selection; they survive only when newDifficulty
			// is above the user's, in which case Sharing is rewritten with the same values.
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = sharingChapterNumber;
			int resultPackActNumber = sharingActNumber;
			int resultPackStageNumber = sharingStageNumber;

			int startWorldNumber = 1;

			// A lower difficulty jumps to world 1 of that difficulty and its last chapter, act and
			// stage. An equal difficulty restores the user's full saved position. A higher one
			// changes nothing, so newDifficulty is not applied.
			if( newDifficulty < userDifficulty )
			{
				resultPackDifficulty = newDifficulty;
				resultPackWorldNumber = startWorldNumber;
				resultPackChapterNumber = GetChapterNumberFromPack( GetEndChapterIndexFromWorldIndex(resultPackDifficulty, resultPackWorldNumber) );
				resultPackActNumber		= GetActNumberFromPack( GetEndActIndexFromChapterIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber) );
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}
			else if( newDifficulty == userDifficulty )
			{
				resultPackDifficulty	= userDifficulty;
				resultPackWorldNumber	= userWorldNumber;
				resultPackChapterNumber	= userChapterNumber;
				resultPackActNumber		= userActNumber;
				resultPackStageNumber	= userStageNumber;
			}
			else
			{
				// 작동 안함.
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}

		/// <summary>
		/// 난이도 별 최신 퀘스트가 적용되도록 난이도를 적절히 바꾼후,
		/// 월드 인덱스로, 현재 월드 인덱스를 교체합니다
		/// [기존 월드 인덱스로 오류 발생 시, 교정 실시]
		/// </summary>
		public void UpdateWorldIndex( int worldIndex )
		{
			// difficulty and world
			int newWorldDifficulty	= GetWorldDifficulty(worldIndex);
			// Only the world digit of worldIndex steers the choice, e.g. 122 gives world 2; the
			// difficulty written back is Sharing's current one.
			int newWorldWorldNumber	= GetWorldNumberFromPack(worldIndex);

			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 월드 이동 시, 마지막 스테이지
			// 유저 해금한 퀘스트 이상인 월드 이동 시, 첫번째 스테이지

			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = sharingChapterNumber;
			int resultPackActNumber = sharingActNumber;
			int resultPackStageNumber = sharingStageNumber;

			int startWorldNumber = 1;
			resultPackDifficulty = Sharing.CurrentDifficulty;

			// Only world numbers are compared. A world below the user's selects that world's last
			// chapter, act and stage in Sharing's difficulty. The user's own world restores the
			// user's chapter, act and stage. A higher world keeps Sharing's selection. Example:
			// user in world 3 and worldIndex 112 gives world 2 with its end chapter.
			if( newWorldWorldNumber < userWorldNumber )
			{
				resultPackWorldNumber = newWorldWorldNumber;
				resultPackChapterNumber = GetChapterNumberFromPack( GetEndChapterIndexFromWorldIndex(resultPackDifficulty, resultPackWorldNumber) );
				resultPackActNumber		= GetActNumberFromPack( GetEndActIndexFromChapterIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber) );
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}
			else if( newWorldWorldNumber == userWorldNumber )
			{
				resultPackWorldNumber	= userWorldNumber;
				resultPackChapterNumber	= userChapterNumber;
				resultPackActNumber		= userActNumber;
				resultPackStageNumber	= userStageNumber;
			}
			else
			{
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}


		public static void UpdateChapterIndex( int chapterIndex )
		{
			// difficulty and chapter
			int newChapterDifficulty		= GetChapterDifficulty(chapterIndex);
			int newChapterWorldNumber		= GetWorldNumberFromChapterIndex(chapterIndex);
			int newChapterChapterNumber		= GetChapterNumberFromPack(chapterIndex);

			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 챕터 이동 시, 마지막 스테이지
			// 유저 해금한 퀘스트 이상인 챕터 이동 시, 첫번째 스테이지

			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = sharingChapterNumber;
			int resultPackActNumber = sharingActNumber;
			int resultPackStageNumber = sharingStageNumber;

			resultPackDifficulty = Sharing.CurrentDifficulty;
			// The world comes from Sharing, not from chapterIndex, so only the chapter digit of
			// the argument is used.
			resultPackWorldNumber = GetWorldNumberFromPack(Sharing.CurrentWorld);

			// Only chapter numbers are compared with the user's, even when Sharing's world or
			// difficulty differs from the user's. A lower or a higher number selects that chapter
			// with its last act and that act's last stage; only an equal number restores the
			// user's act and stage.
			if( newChapterChapterNumber < userChapterNumber )
			{
				resultPackChapterNumber	= newChapterChapterNumber;
				resultPackActNumber		= GetActNumberFromPack( GetEndActIndexFromChapterIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber) );
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}
			else if( newChapterChapterNumber == userChapterNumber )
			{
				resultPackChapterNumber	= userChapterNumber;
				resultPackActNumber		= userActNumber;
				resultPackStageNumber	= userStageNumber;
			}
			else
			{
				resultPackChapterNumber = newChapterChapterNumber;
				resultPackActNumber		= GetActNumberFromPack( GetEndActIndexFromChapterIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber) );
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}

		public static void UpdateActIndex( int actIndex )
		{
			// difficulty and chapter
			int newActActNumber		= GetActNumberFromPack( actIndex );

			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 액트 이동 시, 마지막 스테이지
			// 유저 해금한 퀘스트 이상인 액트 이동 시, 첫번째 스테이지

			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = sharingChapterNumber;
			int resultPackActNumber = sharingActNumber;
			int resultPackStageNumber = sharingStageNumber;

			resultPackDifficulty = sharingDifficulty;
			resultPackWorldNumber = sharingWorldNumber;
			resultPackChapterNumber = sharingChapterNumber;

			// A lower act number selects that act with its last stage. An equal one restores the
			// user's act and stage. A higher one stays on Sharing's current act and reselects that
			// act's last stage. Example: user at act 3, Sharing on act 2, request act 5 gives act
			// 2's end stage.
			if( newActActNumber < userActNumber )
			{
				resultPackActNumber	= newActActNumber;
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}
			else if( newActActNumber == userActNumber )
			{
				resultPackActNumber		= userActNumber;
				resultPackStageNumber	= userStageNumber;
			}
			else
			{
				resultPackActNumber = sharingActNumber;
				resultPackStageNumber	= GetStageNumberFromPack( GetEndStageIndexFromActIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber) );
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);
		}

		public static void UpdateStageIndex( int stageIndex )
		{
			// difficulty and chapter
			int newStageStageNumber		= GetStageNumberFromPack( stageIndex );

			// 유저 갱신된 인덱스
			int userDifficulty		 = UserGoodsInfo.CurrentDifficulty;
			int userWorldNumber		 = UserGoodsInfo.CurrentWorld;
			int userChapterNumber	 = UserGoodsInfo.CurrentChapter;
			int userActNumber		 = UserGoodsInfo.CurrentAct;
			int userStageNumber		 = UserGoodsInfo.CurrentStage;

			// 패키지에 넘겨야할 인덱스
			int sharingDifficulty	= Sharing.CurrentDifficulty;
			int sharingWorldNumber	= GetWorldNumberFromPack(Sharing.CurrentWorld);
			int sharingChapterNumber= GetChapterNumberFromPack(Sharing.CurrentChapter);
			int sharingActNumber	= GetActNumberFromPack(Sharing.CurrentAct);
			int sharingStageNumber	= GetStageNumberFromPack(Sharing.CurrentStage);

			// 유저 해금한 퀘스트 이하인 스테이지 이동
			// 유저 해금한 퀘스트 이상인 스테이지 이동 시, 패킹 퀘스트로
			// resultPack and change flow
			int resultPackDifficulty  = sharingDifficulty;
			int resultPackWorldNumber = sharingWorldNumber;
			int resultPackChapterNumber = sharingChapterNumber;
			int resultPackActNumber = sharingActNumber;
			int resultPackStageNumber = sharingStageNumber;

			resultPackDifficulty = sharingDifficulty;
			resultPackWorldNumber = sharingWorldNumber;
			resultPackChapterNumber = sharingChapterNumber;
			resultPackActNumber = sharingActNumber;

			// A stage number below the user's is taken as given, an equal one restores the user's
			// stage, and a higher one leaves Sharing's current stage. Difficulty, world, chapter
			// and act stay Sharing's throughout. Example: user stage 4, request 11110102 gives
			// stage 2; request 11110106 changes nothing.
			if( newStageStageNumber < userStageNumber )
			{
				resultPackStageNumber = newStageStageNumber;
			}
			else if( newStageStageNumber == userStageNumber )
			{
				resultPackStageNumber	= userStageNumber;
			}
			else
			{
			}

			UpdateCurrentStageIndex(resultPackDifficulty, resultPackWorldNumber, resultPackChapterNumber, resultPackActNumber, resultPackStageNumber);		
		}

		public static void UpdateStageIndexByDirect( int stageIndex )
		{
			// difficulty and chapter
			int worldIndex = GetWorldIndexFromStageIndex(stageIndex);
			int chapterIndex = GetChapterIndexFromStageIndex(stageIndex);
			int actIndex = GetActIndexFromStageIndex(stageIndex);

			int newDifficulty = GetStageDifficulty(stageIndex);
			int newWorldNumber = GetWorldNumberFromPack(worldIndex);
			int newChapterNumber = GetChapterNumberFromPack(chapterIndex);
			int newActNumber = GetActNumberFromPack(actIndex);
			int newStageNumber = GetStageNumberFromPack(stageIndex);

			UpdateCurrentStageIndex(newDifficulty, newWorldNumber, newChapterNumber, newActNumber, newStageNumber);		
		}

		public static bool IsStageIndex( int index )
		{
			// There is no upper bound, so any larger int, including the team battle and infinity
			// dungeon indices built below, counts as a stage.
			return StartStageIndex <= index;
		}

		public static bool IsActIndex( int index )
		{
			return StartActIndex <= index && index < StartStageIndex;
		}

		public static bool IsChapterIndex( int index )
		{
			return StartChapterIndex <= index && index < StartActIndex;
		}

		public static bool IsWorldIndex( int index )
		{
			return StartWorldIndex <= index && index < StartChapterIndex;
		}

		/// <summary>
		/// 1부터 9 사이의 값인지 확인
		/// </summary>
		public static bool IsChapterNumber( int chapterNumber )
		{
			return chapterNumber >= 1 && chapterNumber <= 9;
		}

		public static int GetTeamBattleDifficulty()
		{
			// The team battle difficulty is the stage index's difficulty digit, which
			// GetTeamBattleStageIndexFromZero stores one above its zero-based input.
			return GetStageDifficulty(Sharing.TeamBattleStageIndex);
		}

		public static int GetTeamBattleDifficulty(int stageIndex)
		{
			return GetStageDifficulty(stageIndex);
		}

		public static bool IsTeamBattleDifficultyValid( int difficulty )
		{
			// Accepts the one-based range 1 to 3, which corresponds to zero-based difficulties 0
			// to 2 given to the FromZero builders.
			return difficulty >= 1 && difficulty <= 3;
		}

		public static void SetTeamBattleStageIndex( int stageIndex )
		{
			// Stored in Sharing so that the parameterless GetTeamBattleDifficulty,
			// GetTeamBattleMode and IsTeamBattleSurviveMode read it back.
			Sharing.TeamBattleStageIndex = stageIndex;
		}
			
		public static int GetTeamBattleChapterIndexFromZero(int difficulty, int mode)
		{
			// Builds a chapter-level index: 4 in the thousands, difficulty+1 in the hundreds and
			// mode added last. Example: difficulty 0, mode 2 gives 4000 + 100 + 2 = 4102. Mode is
			// read back from one digit, so only 0 to 9 round-trip, and difficulty+1 must stay
			// below 10 to keep its own digit.
			int index = 4000 + 
				( difficulty + 1 ) * 100 +
				mode;

			return index;
		}

		public static int GetTeamBattleStageIndexFromZero(int difficulty, int mode)
		{
			int chapterIndex = StageHelper.GetTeamBattleChapterIndexFromZero( difficulty, mode );
			// Shifts the chapter index four digits left and adds stage 1. Example: 4102 becomes
			// 41020001, whose GetStageDifficulty is 1 and GetTeamBattleMode is 2.
			int index = chapterIndex * 10000 + ( 1 );

			return index;
		}

		public static int GetTeamBattleMode()
		{
			return GetTeamBattleMode(Sharing.TeamBattleStageIndex);
		}

  		/// <summary>
  		/// 만자리 숫자. 2는 생존 던전.
  		/// </summary>
  		public static int GetTeamBattleMode( int stageIndex )
  		{
 			// Keeps the fifth digit from the right: 41020001 / 10000 = 4102, and 4102 % 10 = 2.
 			int value = stageIndex / 10000 % 10;

 			return value;
  		}
		
		/// <summary>
		/// 생존 던전인지 확인합니다.
		/// </summary>
		public static bool IsTeamBattleSurviveMode()
		{
			// Reads Sharing's team battle stage index, so it only reflects the battle set through
			// SetTeamBattleStageIndex.
			return 2 == GetTeamBattleMode();
		}

		public static bool IsInfinityDungeon( int stageIndex )
		{
			// Integer division keeps the eighth digit from the right, e.g. 61234567 gives 6.
			// Indices shorter than eight digits give 0 and never count as infinity dungeons.
			int headDigit = stageIndex / 10000000;
			return 6 == headDigit;
		}

		public static bool CheckInfinityDungeon( int stageIndex )
		{
			bool isInfinityDungeon = StageHelper.IsInfinityDungeon( stageIndex );
			return isInfinityDungeon;
		}

		public static int GetInfinityDungeonFloor( int stageIndex )
		{
			bool isInfinityDungeon = StageHelper.CheckInfinityDungeon(stageIndex);
			if( false == isInfinityDungeon )
			{
				return -1;
			}
			// The floor is the last three digits, e.g. 60000123 gives floor 123. The -1 above lets
			// callers tell a non-dungeon index from floor 0.
			return stageIndex % InfinityDungeonFloorDigitNumber;
		}

		public static int GetOpenedActCount( int chapterIndex )
		{
			// Both values are packed indices, so comparing them with chapterIndex also compares
			// the difficulty and world digits above the chapter.
			int chapterWithAct = UserGoodsInfo.GetChapterPackedIndexFromCurrent();
			int currentActIndex = UserGoodsInfo.GetActPackedIndexFromCurrent();
			TRChapter chapter = Tables.Instance.GetChapter( chapterIndex );

			if( chapterIndex < chapterWithAct )
			{
				return chapter.ActCount;
			}
			else if( chapterIndex == chapterWithAct )
			{
				// Counts acts from the chapter's first act up to the user's current act, e.g.
				// start 111101 and current 111103 give 3. Earlier chapters report all their acts,
				// and chapters after the user's current one return -1.
				return( currentActIndex - chapter.StartActIndex + 1 );
			}

			return -1;
		}

		/// <summary>
		/// 마지막 액트인지 확인합니다.
		/// </summary>
		public static bool IsLastChapter( int chapterIndex, int actIndex )
		{
			int currentChapter = UserGoodsInfo.GetChapterPackedIndexFromCurrent();
			int currentAct = UserGoodsInfo.GetActPackedIndexFromCurrent();
			// True only when chapterIndex and actIndex both equal the user's current packed
			// chapter and act, i.e. this pair is the furthest point the user has reached.
			return currentChapter == chapterIndex && currentAct == actIndex;
		}

		/// <summary>
		/// 챕터 인덱스의 챕터가 해금되어있는지 확인합니다.
		/// </summary>
		public static bool IsChapterOpened( int worldIndex, int chapterIndex )
		{
			TRWorld world = Tables.Instance.GetWorld( worldIndex );
			int currentWorld = UserGoodsInfo.GetWorldPackedIndexFromCurrent();
			// Any world with a smaller packed index than the user's current one is open; because
			// the difficulty digit sits above the world digit, every world of a lower difficulty
			// also passes here.
			if( worldIndex < currentWorld )
			{
				return true;
			}
			int startChapterIndex = world.StartChapterIndex;
			// Chapters outside this world's range start to start+count-1 are rejected, e.g. start
			// 1121 with 3 chapters accepts 1121 to 1123.
			int endChapterIndex = startChapterIndex + world.ChapterCount - 1;
			if( (startChapterIndex > chapterIndex) || (endChapterIndex < chapterIndex) )
			{
				return false;
			}
			int currentChapter = StageHelper.GetChapterIndexFromSingle(
				UserGoodsInfo.CurrentDifficulty, 
				UserGoodsInfo.CurrentWorld, 
				UserGoodsInfo.CurrentChapter );

			// In the user's world or a later one, only chapters up to the user's current packed
			// chapter count as open.
			if( chapterIndex > currentChapter ) {
				return false;
			}
			return true;
		}

		public static bool DidAllStageOpen( int actIndex )
		{
			// Gates on the chapter first, using Sharing.CurrentWorld with Sharing.Chapter rather
			// than the chapter that actIndex belongs to.
			if( IsChapterOpened( Sharing.CurrentWorld, Sharing.Chapter ) == false ) 
			{
				return false;
			}
			TRAct act = Tables.Instance.GetAct( actIndex );
			// The act's last stage is its start plus count minus one, e.g. 11110101 with 5 stages
			// gives 11110105.
			int actEndStage = act.StartStageIndex + act.StageCount - 1;
			int currentStage = UserGoodsInfo.GetStagePackedIndexFromCurrent();
			// The user must have reached at least that stage; then its grade decides, and a grade
			// of 0 counts as not cleared.
			if( currentStage >= actEndStage )
			{
				int lastStageState = Sharing.GetStageGradeFromPackIndex(
					Sharing.CurrentDifficulty, 
					Sharing.CurrentWorld, 
					Sharing.CurrentChapter,
					actIndex,
					actEndStage );
				if( lastStageState == 0 ) {
					return false;
				}
				return true;
			}
			return false;
		}

  		/// <summary>
  		/// 월드 패킹인덱스로부터 월드 인덱스를 구합니다.
  		/// </summary>
  		public static int GetWorldNumberFromPack()
  		{
  			return GetWorldNumberFromPack(Sharing.CurrentWorld);
  		}
  
  		/// <summary>
  		/// 챕터 패킹인덱스로부터 월드 인덱스를 구합니다.
  		/// </summary>
  		public static int GetWorldNumberFromChapterIndex( int chapterIndex )
  		{
			// Drops the last digit, then keeps the world digit: 1123 becomes 112, giving world 2.
			return GetWorldNumberFromPack( GetWorldIndexFromChapterIndex(chapterIndex) );
  		}
  
  		/// <summary>
  		/// 스테이지 패킹인덱스로부터 월드 인덱스를 구합니다.
  		/// </summary>
  		public static int GetWorldNumberFromStageIndex( int stageIndex )
  		{
			return GetWorldNumberFromPack( GetWorldIndexFromStageIndex(stageIndex) );
  		}

   		/// <summary>
   		/// 월드 패킹인덱스로부터 월드 인덱스를 구합니다.
   		/// </summary>
   		public static int GetWorldNumberFromPack( int worldIndex )
   		{
			// Logs a critical message when the index has fewer than three digits, but still
			// returns the last digit, e.g. 112 gives world 2.
			int difficulty = worldIndex / 100;
			if( difficulty == 0 ) {
				Log.Critical ("StageHelper.GetWorldNumberFromPack. why difficulty is zero. like 0001. index:{0}", worldIndex);
			}
   			int worldNumber = worldIndex % 10;
   			return worldNumber;
   		}
   
  		/// <summary>
  		/// 챕터 패킹인덱스로부터 챕터 인덱스를 구합니다.
  		/// </summary>
  		public static int GetChapterNumberFromPack()
  		{
  			return GetChapterNumberFromPack(Sharing.CurrentChapter);
  		}
  		
  		/// <summary>
  		/// 챕터 패킹인덱스로부터 챕터 인덱스를 구합니다.
  		/// </summary>
  		public static int GetChapterNumberFromPack(int chapterIndex)
  		{
			// Uses the floor constant as a plain divisor of 1000. A chapter index with fewer than
			// four digits is logged, and the last digit is still returned, e.g. 1123 gives 3.
			int difficulty = chapterIndex / InfinityDungeonFloorDigitNumber;
			if( difficulty == 0 ) {
				Log.Critical ("StageHelper.GetChapterNumberFromPack. why difficulty is zero. like 0111. index:{0}", chapterIndex);
			}
   			int chapterNumber = chapterIndex % 10;
  			return chapterNumber;
 		}

		/// <summary>
		/// 액트 패킹인덱스로부터 엑트 인덱스를 구합니다.
		/// </summary>
 		public static int GetActNumberFromPack()
 		{
 			return GetActNumberFromPack(Sharing.CurrentAct);
 		}
 		
		/// <summary>
		/// 액트 패킹인덱스로부터 엑트 인덱스를 구합니다.
		/// </summary>
 		public static int GetActNumberFromPack(int actIndex)
 		{
			// Logs when the act index has fewer than six digits; the act number is the last two
			// digits, e.g. 111112 gives 12.
			int difficulty = actIndex / 100000;
			if( difficulty == 0 ) {
				Log.Critical ("StageHelper.GetActNumberFromPack. why difficulty is zero. like 011101. index:{0}", actIndex);
			}
   			int actNumber = actIndex % 100;
  			return actNumber;
 		}

		/// <summary>
		/// 스테이지 패킹인덱스로부터 스테이지 인덱스를 구합니다.
		/// </summary>
		public static int GetStageNumberFromPack()
		{
			return GetStageNumberFromPack(Sharing.CurrentStage);
		}

		/// <summary>
		/// 스테이지 패킹인덱스로부터 스테이지 인덱스를 구합니다.
		/// </summary>
		public static int GetStageNumberFromPack(int stageIndex)
		{
			// Logs when the stage index has fewer than eight digits; the stage number is the last
			// two digits, e.g. 11110107 gives 7.
			int difficulty = stageIndex / 10000000;
			if( difficulty == 0 ) {
				Log.Critical ("StageHelper.GetStageNumberFromPack. why difficulty is zero. like 02101101. index:{0}", stageIndex);
			}
			int stageNumber = stageIndex % 100;
			return stageNumber;
		}

		/// <summary>
		/// 난이도, 월드 수로부터 패키지/유저 인덱스를 구합니다.
		/// </summary>
		public static int GetWorldIndexFromSingle(  int difficulty, int worldNumber )
		{
			// Passes the leading value 1 to the table type's builder, as the other three
			// FromSingle helpers also do; the digit layout itself is set by that builder.
			int prefix = 1;

			return TRWorld.GetWorldIndex( prefix, difficulty, worldNumber );
		}
		
		/// <summary>
		/// 난이도, 월드, 챕터 수로부터 패키지/유저 인덱스를 구합니다.
		/// </summary>
		public static int GetChapterIndexFromSingle( int difficulty, int worldNumber, int chapterNumber )
		{
			int prefix = 1;

			return TRChapter.GetChapterIndex( prefix, difficulty, worldNumber, chapterNumber );
		}

		/// <summary>
		/// 난이도, 월드, 챕터, 맵, (스테이지) 수로부터 패키지/유저 인덱스를 구합니다.
		/// </summary>
		public static int GetActIndexFromSingle( int difficulty, int worldNumber, int chapterNumber, int actNumber )
		{
			int prefix = 1;

			return TRAct.GetActIndex( prefix, difficulty, worldNumber, chapterNumber, actNumber );
		}

		/// <summary>
		/// 난이도, 월드, 챕터, 맵, 스테이지 수로부터 패키지/유저 인덱스를 구합니다.
		/// </summary>
		public static int GetStageIndexFromSingle( int difficulty, int worldNumber, int chapterNumber, int actNumber, int stageNumber )
		{
			int prefix = 1;

			return TRStage.GetStageIndex( prefix, difficulty, worldNumber, chapterNumber, actNumber, stageNumber );
		}

  		/// <summary>
  		/// 1000000자리 숫자. 난이도를 찾습니다.
  		/// </summary>
  		public static int GetStageDifficulty( int stageIndex )
  		{
 			// Second digit of an eight-digit stage index: 12110101 / 1000000 = 12, and 12 % 10 =
 			// 2.
 			int value = stageIndex / 1000000 % 10;
 			return value;
  		}

		/// <summary>
		/// 10000자리 숫자. 난이도를 찾습니다.
		/// </summary>
		public static int GetActDifficulty( int actIndex )
		{
			// Second digit of a six-digit act index: 121101 / 10000 = 12, giving 2.
			int value = actIndex / 10000 % 10;
			return value;
		}
 
 		/// <summary>
 		/// 100자리 숫자. 난이도를 찾습니다.
 		/// </summary>
 		public static int GetChapterDifficulty( int chapterIndex )
 		{
			// Second digit of a four-digit chapter index: 1211 / 100 = 12, giving 2.
			int value = chapterIndex / 100 % 10;
			return value;
 		}		
 
 		/// <summary>
 		/// 10자리 숫자. 난이도를 찾습니다.
 		/// </summary>
 		public static int GetWorldDifficulty( int worldIndex )
 		{
			// Second digit of a three-digit world index: 121 / 10 = 12, giving 2.
			int value = worldIndex / 10 % 10;
			return value;
 		}

		/// <summary>
		/// 액트 인덱스를 스테이지 인덱스로 부터 구합니다.
		/// </summary>
 		public static int GetActIndexFromStageIndex( int stageIndex )
		{
			// Drops the two stage digits: 11110105 becomes 111101.
			return stageIndex / 100;
		}

		/// <summary>
		/// 챕터 인덱스를 스테이지 인덱스로 부터 구합니다.
		/// </summary>
		public static int GetChapterIndexFromStageIndex( int stageIndex )
		{
			// Drops the stage and act digits: 11110105 becomes 1111.
			return stageIndex / 10000;
		}
 
  		/// <summary>
  		/// 월드 인덱스를 스테이지 인덱스로 부터 구합니다.
  		/// </summary>
  		public static int GetWorldIndexFromStageIndex( int stageIndex )
  		{
			// Also drops the chapter digit: 11110105 becomes 111.
			return stageIndex / 100000;
  		}
   
 		/// <summary>
 		/// 월드 인덱스를 챕터 인덱스로 부터 구합니다.
 		/// </summary>
 		public static int GetWorldIndexFromChapterIndex( int chapterIndex )
 		{
			// Drops the chapter digit: 1123 becomes 112.
			return chapterIndex / 10;
 		}
		
		/// <summary>
		/// 챕터 인덱스를 액트 인덱스로 부터 구합니다.
		/// </summary>
		public static int GetChapterIndexFromActIndex( int actIndex )
		{
			// Drops the two act digits: 111203 becomes 1112.
			return actIndex / 100;
		}

		public static int GetWorldIndexFromActIndex( int actIndex )
		{
			// Divides by 1000 to drop the act and chapter digits: 111203 becomes 111.
			return actIndex / InfinityDungeonFloorDigitNumber;
		}

		public static int GetEndChapterIndexFromWorldIndex( int difficulty, int worldNumber )
		{
			// Builds the packed world index from single numbers only to find its row; the result
			// is the row's packed end chapter, which callers cut down to a chapter number.
			int worldIndex = StageHelper.GetWorldIndexFromSingle(difficulty, worldNumber);
			TRWorld world = Tables.Instance.GetWorld(worldIndex);
			
			return world.EndChapterIndex;
		}
		
		public static int GetEndActIndexFromChapterIndex( int difficulty, int worldNumber, int chapterNumber )
		{
			// Same pattern one level down: the packed chapter is built to read its row, and the
			// row's packed last act is returned.
			int chapterIndex = StageHelper.GetChapterIndexFromSingle(difficulty, worldNumber, chapterNumber);
			TRChapter chapter = Tables.Instance.GetChapter(chapterIndex);
			
			return chapter.EndActIndex;
		}
		
		public static int GetEndStageIndexFromActIndex( int difficulty, int worldNumber, int chapterNumber, int actNumber )
		{
			// Packs the act to read its row and returns the packed last stage, which callers
			// reduce to its last two digits.
			int actIndex = StageHelper.GetActIndexFromSingle(difficulty, worldNumber, chapterNumber, actNumber);
			TRAct act = Tables.Instance.GetAct(actIndex);
			
			return act.EndStageIndex;
		}

		public static int CalculateActAchievementFromActIndex( int actIndex )
		{
			// Splits the act index into the difficulty digit, the packed world and the packed
			// chapter, because the grade lookup below takes packed values. Example: 111203 gives
			// 1, 111 and 1112.
			int difficulty = GetActDifficulty( actIndex );
			int worldIndex = GetWorldIndexFromActIndex( actIndex );
			int chapterIndex = GetChapterIndexFromActIndex( actIndex );
			return CalculateActAchievementFromPackIndex( difficulty, worldIndex, chapterIndex, actIndex );
		}
		
		public static int CalculateActAchievementFromStageIndex( int stageIndex )
		{
			return CalculateActAchievementFromStageIndex( StageHelper.GetStageDifficulty(stageIndex), 
														  stageIndex );
		}
		
		public static int CalculateActAchievementFromStageIndex( int difficulty, int stageIndex )
		{
			// All three parents come from the stage index, while difficulty is the caller's, so a
			// difficulty other than the index's own digit can be passed in.
			int stageChapterIndex = GetChapterIndexFromStageIndex( stageIndex );
			int stageActIndex = GetActIndexFromStageIndex( stageIndex );
			int stageWorldIndex = GetWorldIndexFromStageIndex( stageIndex );
			return CalculateActAchievementFromPackIndex( difficulty, stageWorldIndex, stageChapterIndex, stageActIndex );
		}
		
		public static int CalculateChapterAchievementFromChapterIndex( int chapterIndex )
		{
			int chapterDifficulty = GetChapterDifficulty(chapterIndex);
			// Passes a single world number but keeps chapterIndex packed, matching
			// CalculateChapterAchievement's mixed parameters.
			int chapterWorldNumber = GetWorldNumberFromChapterIndex(chapterIndex);
			return CalculateChapterAchievement( chapterDifficulty, chapterWorldNumber, 
											    chapterIndex );
		}

		public static int CalculateChapterAchievementFromStageIndex( int stageIndex )
		{
			return CalculateChapterAchievementFromStageIndex( StageHelper.GetStageDifficulty(stageIndex), 
															  stageIndex );
		}
		
		public static int CalculateChapterAchievementFromStageIndex( int difficulty, int stageIndex )
		{
			// Same mix for a stage: world reduced to its number, chapter kept as a packed index.
			int stageWorldNumber = GetWorldNumberFromStageIndex( stageIndex );
			int stageChapterIndex = GetChapterIndexFromStageIndex( stageIndex );
			return CalculateChapterAchievement( difficulty, stageWorldNumber, stageChapterIndex );
		}
		
		public static int CalculateWorldAchievement( int worldIndex )
		{
			int worldDifficulty = GetWorldDifficulty( worldIndex );
			return CalculateWorldAchievement( worldDifficulty, worldIndex );
		}
		
		public static int CalculateWorldAchievementFromStageIndex( int stageIndex )
		{
			int stageDifficulty = GetStageDifficulty( stageIndex );
			int stageWorldIndex = GetWorldIndexFromStageIndex( stageIndex );
			return CalculateWorldAchievement( stageDifficulty, stageWorldIndex );
		}
		
		public static int CalculateActAchievementFromPackIndex( int difficulty, int worldIndex, 
																int chapterIndex, int actIndex )
		{
			int achievement = 0;
			TRAct act = Tables.Instance.GetAct( actIndex );
			// Walks StageCount consecutive stage indices from the act's first stage and adds each
			// grade, so the act's stages must be numbered without gaps. Example: grades 3, 2 and 0
			// give 5.
			int stageIndex = act.StartStageIndex;
			for( int stageCount = 0; stageCount < act.StageCount; ++stageCount )
			{
				achievement += Sharing.GetStageGradeFromPackIndex( difficulty, worldIndex, 
																   chapterIndex, actIndex, stageIndex );
				++stageIndex;
			}
			return achievement;
		}
		
		public static int CalculateActAchievement( int difficulty, int worldNumber, int chapterNumber, int actIndex )
		{
			int achievement = 0;
			TRAct act = Tables.Instance.GetAct(actIndex);
			// Unlike the FromPackIndex variant, grades are read by single numbers, so the packed
			// act and each packed stage are cut to their last two digits first.
			int actNumber = StageHelper.GetActNumberFromPack(actIndex);
			int stageIndex = act.StartStageIndex;
			
			for( int stageCount=0; stageCount < act.StageCount; ++stageCount )
			{
				int stageNumber = StageHelper.GetStageNumberFromPack(stageIndex);
				achievement += Sharing.GetStageGrade( difficulty, worldNumber, chapterNumber,
													  actNumber, stageNumber );
				
				++stageIndex;
			}
			return achievement;
		}
		
		public static int CalculateChapterAchievement( int difficulty, int worldNumber, int chapterIndex )
		{
			int achievement = 0;
			TRChapter chapter = Tables.Instance.GetChapter( chapterIndex );
			int chapterNumber = StageHelper.GetChapterNumberFromPack(chapterIndex);
			
			// Walks packed acts from StartActIndex to EndActIndex inclusive and adds each act's
			// sum from CalculateActAchievement.
			for( int actIndex = chapter.StartActIndex; actIndex <= chapter.EndActIndex; ++actIndex ) 
			{
				int act = CalculateActAchievement( difficulty, worldNumber, chapterNumber, actIndex );
				achievement += act;
			}
			return achievement;
		}
		
		public static int CalculateWorldAchievement( int difficulty, int worldIndex )
		{
			int achievement = 0;
			TRWorld world = Tables.Instance.GetWorld( worldIndex );
			int worldNumber = StageHelper.GetWorldNumberFromPack( worldIndex );
			
			// Walks the world row's chapters from start to end inclusive and adds each chapter's
			// total.
			for( int chapterIndex = world.StartChapterIndex; chapterIndex <= world.EndChapterIndex; 
				 ++chapterIndex )
			{
				int chapter = CalculateChapterAchievement( difficulty, worldNumber, chapterIndex );
				achievement += chapter;
			}
			return achievement;
		}
		
		public static int CalculateTotalStageAchievement( int actIndex )
		{
			int achievement = 0;
			TRAct act = Tables.Instance.GetAct( actIndex );
			// Each stage can give at most MaxStageAchievementCount (3), so the loop equals
			// StageCount * 3; an act of 5 stages totals 15.
			for( int i = 0; i < act.StageCount; ++i )
			{
				achievement += StageHelper.MaxStageAchievementCount;
			}
			return achievement;
		}
		
		public static int CalculateTotalActAchievement( int chapterIndex )
		{
			TRChapter chapter = Tables.Instance.GetChapter( chapterIndex );
			int actIndex = chapter.StartActIndex;
			int achievement = 0;
			// Walks ActCount consecutive acts from StartActIndex, whereas
			// CalculateChapterAchievement walks StartActIndex to EndActIndex. The perfect-clear
			// comparison therefore requires EndActIndex = StartActIndex + ActCount - 1.
			for( int actCount = 0; actCount < chapter.ActCount; ++actCount )
			{
				achievement += CalculateTotalStageAchievement( actIndex );
				++actIndex;
			}
			return achievement;
		}
		
		public static int CalculateTotalChapterAchievement( int worldIndex )
		{
			TRWorld world = Tables.Instance.GetWorld( worldIndex );
			int chapterIndex = world.StartChapterIndex;
			int achievement = 0;
			// Walks ChapterCount consecutive chapters from StartChapterIndex; the earned side
			// walks start to end, so the same contiguity is required.
			for( int chapterCount = 0; chapterCount < world.ChapterCount; ++chapterCount )
			{
				achievement += CalculateTotalActAchievement( chapterIndex );
				++chapterIndex;
			}
			return achievement;
		}
		
		public static bool DidStateClear( int stageIndex )
		{
			int grade = Sharing.GetStageGradeFromStageIndex( stageIndex );
			// Any grade of 1 or more counts as cleared; 0 counts as not cleared.
			return grade >= 1;
		}
		
		public static bool DidActClearWithStageIndex( int stageIndex )
		{
			return DidActClear( GetActIndexFromStageIndex( stageIndex ) );
		}
		
		public static bool DidActClear( int actIndex )
		{
			// Splits the packed act into the difficulty digit, world number and chapter number for
			// the numeric overload. Example: 111203 gives 1, 1 and 2.
			return DidActClear( GetActDifficulty( actIndex ),
								GetWorldNumberFromPack( GetWorldIndexFromActIndex( actIndex ) ),
								GetChapterNumberFromPack( GetChapterIndexFromActIndex( actIndex ) ),
								actIndex );
		}
		
		public static bool DidActClear( int difficulty, int worldNumber, int chapterNumber, int actIndex )
		{
			// A running flag kept at 0 or 1. Each grade is multiplied in and any non-zero product
			// is reset to 1, so one stage with grade 0 pins it at 0 and large grades cannot
			// overflow it. Example: grades 3, 2, 0, 3 give 1, 1, 0, 0, so false. An act with no
			// stages returns true.
			int didActClear = 1;
			TRAct act = Tables.Instance.GetAct( actIndex );
			int stageIndex = act.StartStageIndex;
			for( int i = 0; i < act.StageCount; ++i )
			{
				int actNumber = GetActNumberFromPack( actIndex );
				int stageNumber = GetStageNumberFromPack( stageIndex );
				didActClear *= Sharing.GetStageGrade( difficulty, worldNumber, chapterNumber, actNumber, stageNumber );
				if( didActClear != 0 ) {
					didActClear = 1;
				}
				
				++stageIndex;
			}
			return ( 0 != didActClear );
		}

		public static bool DidChapterClearWithStageIndex( int stageIndex )
		{
			return DidChapterClear( GetStageDifficulty(stageIndex), 
								    GetWorldNumberFromPack( GetWorldIndexFromStageIndex(stageIndex) ),
									GetChapterIndexFromStageIndex(stageIndex) );
		}

		public static bool DidChapterClear( int chapterIndex )
		{
			return DidChapterClear( GetChapterDifficulty(chapterIndex), 
									GetWorldNumberFromPack( GetWorldIndexFromChapterIndex(chapterIndex) ),
								    chapterIndex );
		}
		
		public static bool DidChapterClear( int difficulty, int worldNumber, int chapterIndex )
		{
			// The &= operator evaluates every act even after one has failed; a chapter with
			// ActCount 0 counts as cleared.
			bool didChapterClear = true;
			TRChapter chapter = Tables.Instance.GetChapter( chapterIndex );
			int actIndex = chapter.StartActIndex;
			for( int i = 0; i < chapter.ActCount; ++i )
			{
				int chapterNumber = GetChapterNumberFromPack( chapterIndex );
				
				didChapterClear &= DidActClear( difficulty, worldNumber, chapterNumber, actIndex );
				++actIndex;
			}
			return didChapterClear;
		}
		
		public static bool DidChapterClearWithChapterNumber( int difficulty, int worldNumber, int chapterNumber )
		{
			bool didChapterClear = true;
			
			// Builds the packed chapter only to find its row; DidActClear still receives single
			// world and chapter numbers.
			int chapterIndex = GetChapterIndexFromSingle(difficulty, worldNumber, chapterNumber);
			TRChapter chapter = Tables.Instance.GetChapter( chapterIndex );
			int actIndex = chapter.StartActIndex;
			
			for( int i = 0; i < chapter.ActCount; ++i )
			{
				didChapterClear &= DidActClear( difficulty, worldNumber, chapterNumber, actIndex );
				++actIndex;
			}
			return didChapterClear;
		}
		
		public static bool DidWorldClear( int worldIndex )
		{
			bool didWorldClear = true;
			TRWorld world = Tables.Instance.GetWorld( worldIndex );
			// Walks chapters from start to end inclusive through the packed DidChapterClear, which
			// takes difficulty and world from each chapter index itself.
			for( int chapterIndex = world.StartChapterIndex; chapterIndex <= world.EndChapterIndex;
				 ++chapterIndex )
			{
				didWorldClear &= DidChapterClear( chapterIndex );
			}
			return didWorldClear;
		}
		
		public static bool DidWorldClearWithStageIndex( int stageIndex )
		{
			bool didWorldClear = true;
			// Same as DidWorldClear, with the world taken from the first three digits of the stage
			// index.
			TRWorld world = Tables.Instance.GetWorld( GetWorldIndexFromStageIndex(stageIndex) );
			for( int chapterIndex = world.StartChapterIndex; chapterIndex <= world.EndChapterIndex;
				 ++chapterIndex )
			{
				didWorldClear &= DidChapterClear( chapterIndex );
			}
			return didWorldClear;
		}
		
		public static bool IsStagePerectClear( int stageIndex )
		{
			// 3 equals MaxStageAchievementCount, the top grade a stage can reach.
			if( Sharing.GetStageGradeFromStageIndex(stageIndex) == 3 )
			{
				return true;
			}
			return false;
		}
		
		public static bool IsActPerfectClearWithActIndex( int actIndex )
		{
			// Compares earned stars with StageCount * 3; 5 stages with 15 stars is perfect, and 14
			// is not.
			if( CalculateActAchievementFromActIndex( actIndex ) == 
			    CalculateTotalStageAchievement( actIndex ) )
			{
				return true;
			}
			return false;
		}
		
		public static bool IsActPerfectClearWithStageIndex( int stageIndex )
		{
			// The earned side uses the stage index's own difficulty digit; the maximum depends
			// only on the act row.
			if( CalculateActAchievementFromStageIndex( stageIndex ) == 
			    CalculateTotalStageAchievement( GetActIndexFromStageIndex( stageIndex ) ) )
			{
				return true;
			}
			return false;				
		}
		
		public static bool IsChapterPerfectClearWithChapterIndex( int chapterIndex )
		{
			// The earned side walks StartActIndex to EndActIndex, while the maximum walks ActCount
			// acts from StartActIndex; they cover the same acts only when the indices are
			// contiguous.
			if( CalculateChapterAchievementFromChapterIndex( chapterIndex ) == 
			    CalculateTotalActAchievement( chapterIndex ) )
			{
				return true;
			}
			return false;
		}
		
		public static bool IsChapterPerfectClearWithStageIndex( int stageIndex )
		{
			// Same comparison reached from a stage: the packed chapter is the stage index without
			// its last four digits.
			if( CalculateChapterAchievementFromStageIndex( stageIndex ) == 
			    CalculateTotalActAchievement( GetChapterIndexFromStageIndex( stageIndex ) ) )
			{
				return true;
			}
			return false;
		}
		
		public static bool IsWorldPerfectClearWithWorldIndex( int worldIndex )
		{
			// Earned stars over the world's chapters, taken in its own difficulty, against 3 per
			// stage across ChapterCount consecutive chapters.
			if( CalculateWorldAchievement( worldIndex ) ==
			    CalculateTotalChapterAchievement( worldIndex ) )
			{
				return true;
			}
			return false;
		}
		
		public static bool IsWorldPerfectClearWithStageIndex( int stageIndex )
		{	
			// The world is the first three digits of the stage index, and the difficulty is its
			// second digit.
			if( CalculateWorldAchievementFromStageIndex( stageIndex ) ==
			    CalculateTotalChapterAchievement( GetWorldIndexFromStageIndex( stageIndex ) ) )
			{
				return true;
			}
			return false;		
		}
	}
} // namespace JALRODEX

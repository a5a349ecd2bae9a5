/*
 * Decodes the binary battle packets that TCPNetwork reads into _buffer and forwards their fields
 * to BattleManager or EnemyManager. Analyze reads the command from bytes 2-3 and uses it as an
 * index into Delegators, so an entry's position in that array is its command number. Each handler
 * reads its fields at fixed byte offsets from 4 onward, with no padding after one-byte flags, and
 * calls one manager method. Ready allocates the buffer and restores Delegators, and Cleanup nulls
 * both.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
	public static class TCPP2PAnalyzer
	{
        private static byte[] _buffer;
        /// <summary>
        /// The index is the command number, for example 0 OnReadyToStart, 4 OnPlayerDestChanged, 20
        /// OnEnemySpawned, 30 OnWaveCleared, 32 OnBossPositionArrived, 44 OnTrapActivate, 48
        /// OnHeartBeat and 50 OnEmoji, with 51 entries in all. Adding, removing or reordering an
        /// entry renumbers every later command, which is why empty handlers keep their slots.
        /// </summary>
        private static OnWhateverDelegate[] Delegators =
        { 
            OnReadyToStart, 
            OnStart,
            OnReadyToPvPStart,
            OnDisconnectToTimeOut,

            OnPlayerDestChanged, 
            OnPlayerCurrentTransform, 
            OnPlayerStop, 
            OnPlayerTargetChanged, 
            OnPlayerUseSkill, 
            OnPlayerUseAverageFocusingSkill, 
            OnPlayerIncHP, 
            OnPlayerDecHP, 
            OnPlayerDamage, 
            OnPlayerPushed, 
            OnPlayerDead, 
            OnPlayerResist, 
            OnPlayerRevival, 
            OnPlayerBattleRecord,
            OnPlayerDeadEnemyCount,
            OnPlayerHPDrain,

            OnEnemySpawned, 
            OnEnemyDestChanged, 
            OnEnemyStop, 
            OnEnemyTargetChanged, 
            OnEnemyUseSkill, 
            OnEnemyIncHP, 
            OnEnemyDecHP, 
            OnEnemyDamage, 
            OnEnemyKnockdown, 
            OnEnemyDead, 

            OnWaveCleared, 
            OnWaveActivated, 

            OnBossPositionArrived, 
            OnBossAppeared, 
            OnBossPlayerAvoid, 
            OnBossTargetChanged, 
            OnBossIdle, 
            OnBossPrepareAttack, 
            OnBossAttackReady, 
            OnBossUseSkill, 
            OnBossGroggy, 
            OnBossDamage, 
            OnBossDead,
            OnBossShield,

            OnTrapActivate,
            OnTrapped,

            OnChangeStatus,
            OnStatusChangerDamage,

            OnHeartBeat,
            OnPvPFinished,
            OnEmoji
        };
        /// <summary>
        /// Holds the same array reference, taken at static initialization after Delegators is set
        /// because that field is declared first. Ready uses it to restore the table after Cleanup
        /// nulls Delegators.
        /// </summary>
        private static readonly OnWhateverDelegate[] DefaultDelegators = Delegators;

        public static byte[] Buffer
        {
            get
            {
                return _buffer;
            }
        }

        /// <summary>
        /// Reads x at offset and y at offset + 4, and the Vector2 converts to the Vector3 return
        /// type with z set to 0.
        /// </summary>
        private static Vector3 BytesToVector2(int offset)
        {
            Vector2 v = new Vector2(BitConverterEx.ToFloat(_buffer, offset), BitConverterEx.ToFloat(_buffer, offset + 4));
            return v;
        }

        /// <summary>
        /// Reads three floats over 12 bytes: x, y and z at offset, offset + 4 and offset + 8.
        /// </summary>
        private static Vector3 BytesToVector3(int offset)
        {
            Vector3 v = new Vector3(BitConverterEx.ToFloat(_buffer, offset), BitConverterEx.ToFloat(_buffer, offset + 4),
                                  BitConverterEx.ToFloat(_buffer, offset + 8));
            return v;
        }

        private static Quaternion BytesToQuaternion(int offset)
        {
            // Written w, x, y, z by TCPP2PProtocol.QuaternionToBytes.
            Quaternion q = new Quaternion(BitConverterEx.ToFloat(_buffer, offset + 4), BitConverterEx.ToFloat(_buffer, offset + 8),
                                     BitConverterEx.ToFloat(_buffer, offset + 12), BitConverterEx.ToFloat(_buffer, offset));
            return q;
        }

        /// <summary>
        /// The index must be 0-50 while the default table is in place; any other value throws from
        /// the array access.
        /// </summary>
        public static OnWhateverDelegate GetDelegator(int i)
        {
            return Delegators[i];
        }

        /// <summary>
        /// TCPNetwork.Awake passes 4096 here and quits the app on false. Resetting Delegators in
        /// this method undoes an earlier Cleanup.
        /// </summary>
        public static bool Ready(int bufferSize)
        {
            _buffer = new byte[bufferSize];
            Delegators = DefaultDelegators;
            if (_buffer == null)
                return false;

            return true;
        }

		/// <summary>
		/// Commands 51 and above are dropped without calling any handler. Otherwise the chosen
		/// handler reads the rest of its fields from this same buffer.
		/// </summary>
		public static void Analyze()
		{
			int command = BitConverterEx.ToUInt16(_buffer, 2);

            if (command < 0 || command >= Delegators.Length)
                return;

            Delegators[command]();
		}

		/// <summary>
		/// Delegators is nulled as well, so Analyze must not run after Cleanup until Ready is called again.
		/// </summary>
		public static void Cleanup()
		{
            _buffer = null;
            Delegators = null;
		}

        private static void OnUnnaturalDisconnect()
        {
            int sessId = BitConverterEx.ToInt(_buffer, 4);
            BattleManager.OnUnnaturalDisconnectNew(sessId);
        }

		private static void OnReadyToStart()
		{
            int sessId = BitConverterEx.ToInt(_buffer, 4);
		    BattleManager.OnReadyToStart(sessId);
		}

		private static void OnStart()
		{
			BattleManager.OnStart();
		}

        private static void OnReadyToPvPStart()
        {
            BattleManager.OnReadyToPvPStart();
        }

        /// <summary>
        /// Carries no payload; the command number alone triggers the call.
        /// </summary>
        private static void OnDisconnectToTimeOut()
        {
            BattleManager.OnDisconnectToTimeOutOld();
        }

		/// <summary>
		/// Layout is sessId at 4, destination at 8-19, range as a float at 20 and msec as an int at
		/// 24. The reads below do not follow that byte order.
		/// </summary>
		private static void OnPlayerDestChanged()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			Vector3 pos = BytesToVector3(8);
			int msec = BitConverterEx.ToInt(_buffer, 24);
            float range = BitConverterEx.ToFloat(_buffer, 20);

		    BattleManager.OnPlayerDestChanged(sessId, pos, range, msec);
		}

		private static void OnPlayerCurrentTransform()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			Vector3 pos = BytesToVector3(8);

		    BattleManager.OnPlayerCurrentTransform(sessId, pos);
		}

		/// <summary>
		/// isRTT is the int at 20, right after the 12-byte position, and it is passed on as an int.
		/// </summary>
		private static void OnPlayerStop()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int isRTT = BitConverterEx.ToInt(_buffer, 20);
			Vector3 pos = BytesToVector3(8);

		    BattleManager.OnPlayerStop(sessId, pos, isRTT);
		}

		private static void OnPlayerTargetChanged()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
            int targetSessId = BitConverterEx.ToInt(_buffer, 8);

			BattleManager.OnPlayerTargetChanged(sessId, targetSessId);
		}

		/// <summary>
		/// Packed layout: sessId at 4, a one-byte flag at 8 (only the value 1 means true), required
		/// at 9, pos at 13-24, focusedPosition at 25-36 and a 16-byte rotation at 37-52.
		/// centerSessId follows at 53 and targetSessId at 57, so the payload ends at byte 61.
		/// </summary>
		private static void OnPlayerUseSkill()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			bool bFindBestTarget = _buffer[8] == 1;
			int required = BitConverterEx.ToInt(_buffer, 9);
			Vector3 pos = BytesToVector3(13);
			Vector3 focusedPosition = BytesToVector3(25);
			Quaternion rot = BytesToQuaternion(37);
			int centerSessId = BitConverterEx.ToInt(_buffer, 53);
			int targetSessId = BitConverterEx.ToInt(_buffer, 57);

            BattleManager.OnPlayerUseSkill(sessId, bFindBestTarget, required, pos, focusedPosition, rot, centerSessId, targetSessId);
		}

		/// <summary>
		/// Layout is required at 8, pos at 12-23, a two-float focused position at 24-31 and
		/// targetSessId at 32. The focused point is passed on with z forced to 0.
		/// </summary>
		private static void OnPlayerUseAverageFocusingSkill()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int targetSessId = BitConverterEx.ToInt(_buffer, 32);
			int required = BitConverterEx.ToInt(_buffer, 8);
			Vector3 pos = BytesToVector3(12);
			Vector2 focusedPosition = BytesToVector2(24);

            BattleManager.OnPlayerUseAverageFocusingSkill(sessId, required, pos, new Vector3(focusedPosition.x, focusedPosition.y, 0.0f), targetSessId);
		}

		private static void OnPlayerIncHP()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int currentHP = BitConverterEx.ToInt(_buffer, 8);
			int maxHP = BitConverterEx.ToInt(_buffer, 12);

            // The session id fills both of the first two arguments.
            BattleManager.OnPlayerIncHP(sessId, sessId, currentHP, maxHP);
		}

		private static void OnPlayerDecHP()
		{
		}

		/// <summary>
		/// The flag byte at 8 pushes the following ints to odd offsets 9, 13, 17, 21 and 25:
		/// damage, current HP, max HP, attacker id and skill id.
		/// </summary>
		private static void OnPlayerDamage()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			bool critical = _buffer[8] == 1;
			int damage = BitConverterEx.ToInt(_buffer, 9);
			int currentHP = BitConverterEx.ToInt(_buffer, 13);
			int maxHP = BitConverterEx.ToInt(_buffer, 17);
			int attackerId = BitConverterEx.ToInt(_buffer, 21);
			int skillId = BitConverterEx.ToInt(_buffer, 25);

            BattleManager.OnPlayerDamage(sessId, critical, damage, currentHP, maxHP, attackerId, skillId);
		}

		/// <summary>
		/// Uses the same layout as OnPlayerDead: dest at 8-19, speed as an int at 20, range as a
		/// float at 24, time as a float at 28 and enemySpeed as an int at 32.
		/// </summary>
		private static void OnPlayerPushed()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int enemySpeed = BitConverterEx.ToInt(_buffer, 32);
			Vector3 dest = BytesToVector3(8);
			int speed = BitConverterEx.ToInt(_buffer, 20);
			float range = BitConverterEx.ToFloat(_buffer, 24);
			float time = BitConverterEx.ToFloat(_buffer, 28);

			BattleManager.OnPlayerPushed(sessId, dest, speed, range, time, enemySpeed);
		}

		private static void OnPlayerDead()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int enemySpeed = BitConverterEx.ToInt(_buffer, 32);
			Vector3 dest = BytesToVector3(8);
			int speed = BitConverterEx.ToInt(_buffer, 20);
			float range = BitConverterEx.ToFloat(_buffer, 24);
			float time = BitConverterEx.ToFloat(_buffer, 28);

			BattleManager.OnPlayerDead(sessId, dest, speed, range, time, enemySpeed);
		}

		private static void OnPlayerResist()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			float weight = BitConverterEx.ToFloat(_buffer, 8);
			int type = BitConverterEx.ToInt(_buffer, 12);

			BattleManager.OnPlayerResist(sessId, weight, type);
		}

		private static void OnPlayerRevival()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			float timeLimit = BitConverterEx.ToFloat(_buffer, 8);

			BattleManager.OnPlayerRevival(sessId, timeLimit);
		}

		private static void OnPlayerBattleRecord()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
            int comboCount = BitConverterEx.ToInt(_buffer, 8);
			int killCount = BitConverterEx.ToInt(_buffer, 12);
			int killScore = BitConverterEx.ToInt(_buffer, 16);

            BattleManager.OnPlayerBattleRecord(sessId, comboCount, killCount, killScore);
		}

        private static void OnPlayerDeadEnemyCount()
        {
            int activeEnemyCount = BitConverterEx.ToInt(_buffer, 4);
            BattleManager.OnPlayerDeadEnemyCount(activeEnemyCount);
        }

        /// <summary>
        /// Reads a position at 8-19, then the drained amount as an int at 20.
        /// </summary>
        private static void OnPlayerHPDrain()
        {
            int sessId = BitConverterEx.ToInt(_buffer, 4);
            Vector3 pos = BytesToVector3(8);
            int amount = BitConverterEx.ToInt(_buffer, 20);

            BattleManager.OnPlayerHPDrain(sessId, pos, amount);
        }

		/// <summary>
		/// Empty, but it must stay at index 20 so the enemy commands after it keep their numbers
		/// 21-29.
		/// </summary>
		private static void OnEnemySpawned()
		{
		}

		private static void OnEnemyDestChanged()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			Vector3 pos = BytesToVector3(8);
			EnemyManager.OnEnemyDestChanged(sessId, pos);
		}

		private static void OnEnemyStop()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			Vector3 pos = BytesToVector3(8);

			EnemyManager.OnEnemyStop(sessId, pos);
		}

		private static void OnEnemyTargetChanged()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int targetSessId = BitConverterEx.ToInt(_buffer, 8);

			EnemyManager.OnEnemyTargetChanged(sessId, targetSessId);
		}

		/// <summary>
		/// Field order differs from OnPlayerUseSkill: required at 8, focusedPosition at 12-23,
		/// targetSessId at 24, pos at 28-39, rotation at 40-55 and centerSessId at 56. There is no
		/// find-best-target flag.
		/// </summary>
		private static void OnEnemyUseSkill()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int required = BitConverterEx.ToInt(_buffer, 8);
			Vector3 focusedPosition = BytesToVector3(12);
			int targetSessId = BitConverterEx.ToInt(_buffer, 24);
			Vector3 pos = BytesToVector3(28);
			Quaternion rot = BytesToQuaternion(40);
            int centerSessId = BitConverterEx.ToInt(_buffer, 56);

			EnemyManager.OnEnemyUseSkill(sessId, required, focusedPosition, targetSessId, pos, rot, centerSessId);
		}

		private static void OnEnemyIncHP()
		{
		}

		private static void OnEnemyDecHP()
		{
		}

		/// <summary>
		/// Uses the same first five fields and offsets as OnPlayerDamage, without the attacker and
		/// skill ids.
		/// </summary>
		private static void OnEnemyDamage()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			bool critical = _buffer[8] == 1;
			int damage = BitConverterEx.ToInt(_buffer, 9);
			int currentHP = BitConverterEx.ToInt(_buffer, 13);
			int maxHP = BitConverterEx.ToInt(_buffer, 17);

			EnemyManager.OnEnemyDamage(sessId, critical, damage, currentHP, maxHP);
		}

		/// <summary>
		/// Same layout as OnPlayerPushed minus the trailing enemySpeed, so the payload ends at byte
		/// 32.
		/// </summary>
		private static void OnEnemyKnockdown()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			Vector3 dest = BytesToVector3(8);
			int speed = BitConverterEx.ToInt(_buffer, 20);
			float range = BitConverterEx.ToFloat(_buffer, 24);
			float time = BitConverterEx.ToFloat(_buffer, 28);

			EnemyManager.OnEnemyKnockdown(sessId, dest, speed, range, time);
		}

		private static void OnEnemyDead()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
            
			EnemyManager.OnEnemyDead(sessId);
		}

		private static void OnWaveCleared()
		{
			int waveLevel = BitConverterEx.ToInt(_buffer, 4);

			BattleManager.OnWaveCleared(waveLevel);
		}

		private static void OnWaveActivated()
		{
			int waveLevel = BitConverterEx.ToInt(_buffer, 4);

			BattleManager.OnWaveActivated(waveLevel);
		}

		private static void OnBossPositionArrived()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);

			EnemyManager.OnBossPositionArrived(sessId);
		}

		private static void OnBossAppeared()
		{
            int sessId = BitConverterEx.ToInt(_buffer, 4);

            EnemyManager.OnBossAppeared(sessId);
		}

		/// <summary>
		/// This flag is a 4-byte int compared with 1, unlike the one-byte flags in the damage
		/// handlers.
		/// </summary>
		private static void OnBossPlayerAvoid()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			bool isAvoid = BitConverterEx.ToInt(_buffer, 8) == 1;

			EnemyManager.OnBossPlayerAvoid(sessId, isAvoid);
		}

		private static void OnBossTargetChanged()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);
			int targetSessId = BitConverterEx.ToInt(_buffer, 8);

			EnemyManager.OnBossTargetChanged(sessId, targetSessId);
		}

		private static void OnBossIdle()
		{
			EnemyManager.OnBossIdle();
		}

		private static void OnBossPrepareAttack()
		{
			int sessId = BitConverterEx.ToInt(_buffer, 4);

			EnemyManager.OnBossPrepareAttack(sessId);
		}

		private static void OnBossAttackReady()
		{
			EnemyManager.OnBossAttackReady();
		}

        private static void OnBossUseSkill()
		{
			EnemyManager.OnBossUseSkill();
		}

		private static void OnBossGroggy()
		{
			// One-byte flag at 4; any value other than 1 means false.
			bool isGroggy = _buffer[4] == 1;

			EnemyManager.OnBossGroggy(isGroggy);
		}

		/// <summary>
		/// A flag byte at 4 is followed by damage at 5, current HP at 9, total max HP at 13, gauge
		/// index at 17 and a position at 21-32.
		/// </summary>
		private static void OnBossDamage()
		{
			bool isGroggy = _buffer[4] == 1;
			int damage = BitConverterEx.ToInt(_buffer, 5);
			int bossCurrentHp = BitConverterEx.ToInt(_buffer, 9);
			int bossToalMaxHp = BitConverterEx.ToInt(_buffer, 13);
			int gaugeIndex = BitConverterEx.ToInt(_buffer, 17);
			Vector3 pos = BytesToVector3(21);

			EnemyManager.OnBossDamage(isGroggy, damage, bossCurrentHp, bossToalMaxHp, gaugeIndex, pos);
		}

		private static void OnBossDead()
		{
			EnemyManager.OnBossDead();
		}

        /// <summary>
        /// Both fields are floats: the rate of the boss's max HP to absorb at 4 and time at 8.
        /// </summary>
        private static void OnBossShield()
        {
            float absorptionBossMaxHPRate = BitConverterEx.ToFloat(_buffer, 4);
            float time = BitConverterEx.ToFloat(_buffer, 8);

            EnemyManager.OnBossShield(absorptionBossMaxHPRate, time);
        }

        private static void OnTrapActivate()
        {
            int trapIndex = BitConverterEx.ToInt(_buffer, 4);

            EnemyManager.OnTrapActivate(trapIndex);
        }

        private static void OnTrapped()
        {
            int trapIndex = BitConverterEx.ToInt(_buffer, 4);

            EnemyManager.OnTrapped(trapIndex);
        }

        /// <summary>
        /// Layout is a flag byte at 4, sessId at 5, type at 9, rate at 13 and time at 17. The enum
        /// cast accepts any int, so a type value outside StatusChangerType reaches BattleManager
        /// unchanged.
        /// </summary>
        private static void OnChangeStatus()
        {
            bool isEnemy = _buffer[4] == 1;
            int sessId = BitConverterEx.ToInt(_buffer, 5);
            StatusChangerType type = (StatusChangerType)BitConverterEx.ToInt(_buffer, 9);
            float rate = BitConverterEx.ToFloat(_buffer, 13);
            float time = BitConverterEx.ToFloat(_buffer, 17);

            BattleManager.OnChangeStatus(isEnemy, sessId, type, rate, time);
        }

        /// <summary>
        /// Shares the first three fields of OnChangeStatus, but the last field is an int damage at
        /// 13 instead of two floats.
        /// </summary>
        private static void OnStatusChangerDamage()
        {
            bool isEnemy = _buffer[4] == 1;
            int sessId = BitConverterEx.ToInt(_buffer, 5);
            StatusChangerType type = (StatusChangerType)BitConverterEx.ToInt(_buffer, 9);
            int damage = BitConverterEx.ToInt(_buffer, 13);

            BattleManager.OnStatusChangerDamage(isEnemy, sessId, type, damage);
        }

		/// <summary>
		/// Kept empty so command 48 is consumed with no effect while it holds its slot in the
		/// table.
		/// </summary>
		private static void OnHeartBeat()
		{
		}

        private static void OnPvPFinished()
        {
            int sessId = BitConverterEx.ToInt(_buffer, 4);
            int loserSessId = BitConverterEx.ToInt(_buffer, 8);

            BattleManager.OnPvPFinished(sessId, loserSessId);
        }

        /// <summary>
        /// The forwarded fields sit at 4, 8 and 12: sender session id, level and emoji number.
        /// </summary>
        private static void OnEmoji()
        {
            int index = BitConverterEx.ToInt(_buffer, 0);
            int senderSessId = BitConverterEx.ToInt(_buffer, 4);
            int level = BitConverterEx.ToInt(_buffer, 8);
            int emojiNumber = BitConverterEx.ToInt(_buffer, 12);

            BattleManager.OnEmoji(senderSessId, level, emojiNumber);
        }
	}
}

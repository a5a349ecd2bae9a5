/*
 * Builds fixed-size binary messages and hands them to TCPNetwork.Instance.Send. Ready allocates
 * one reusable byte array per Command, in enum order. It stamps each array with a 4-byte header:
 * the array length, then the command number, each written as a ushort. Each Send method picks its
 * array by command and writes its fields from byte 4 onward, chaining the offset that
 * BitConverterEx.GetBytes and the vector helpers return. It then sends the whole array. Ready must
 * run before any send, and again after Cleanup, because every send reads the shared static arrays.
 */
using UnityEngine;
using JALRODEX;

namespace JALRODEX
{
    public static class TCPP2PProtocol
    {
		/// <summary>
		/// Each member's numeric value is both the command id written into bytes 2-3 and the index
		/// of its buffer in _buffers. The members must therefore stay in the same order as the
		/// array list in Ready. Adding a member means adding a buffer of the right size at the same
		/// position, and reordering changes the ids the receiving side sees.
		/// </summary>
		public enum Command
		{
			ReadyToStart, //sessId
			Start,
			ReadyToPvPStart,

            DisconnectToTimeOut,

			PlayerDestChanged,//sessId, Voctor3 position, localqrMagnitude
			PlayerCurrentTransform,//sessId, position
			PlayerStop, //sessId, position
			PlayerTargetChanged, //sessId, targetEnemyIndex
            PlayerUseSkill, //sessId, bSkill, index, t, targetpos, Quaternion quaternion, empty, int index
			PlayerUseAverageFocusingSkill, //회오리, sessid, index, position, focuspoint, playerindex
            PlayerIncHP, //sessid, int curHP, int FinalHp
            PlayerDecHP, //sessid, int curHP, int FinalHP
            PlayerDamage, //sessid,critical,curhp,int decreasedHP, local charater, remote charater, local index
            PlayerPushed, //sess, pos, pushedType, speed, friction, playerIndex
			PlayerDead,	//sess, pos, pushedType, speed, friction, playerIndex
			PlayerResist,	//sess, duration, playerIndex
			PlayerRevival,	// sess, resistDuration
            PlayerBattleRecord, //userindex, totlaDamage, totalAttackedDamage, totalHeal
            PlayerDeadEnemyCount, //int deadCount
            PlayerHPDrain, //Sessid, vector, damage
			
			EnemySpawned,
			EnemyDestChanged, //enemyId, voetor3
			EnemyStop,
			EnemyTargetChanged,//enemyId, player serverIndex
			EnemyUseSkill,//enemyId, index, bAttack, Transform, curAttackPosition, currentAttackRotation, player session id
			EnemyIncHP, //enemyid, int curHP, int FinalHp
			EnemyDecHP, //enemyid, int curHP, int FinalHP
			EnemyDamage, //enemyId,critical,curhp,int decreasedHP,userIndex
            EnemyKnockdown, //enemyid, pos, pushedType, speed, friction
			EnemyDead, //enemyid -> wave clear 조건이 됨 
			
            WaveCleared, //int sessId
            WaveActivated, //int sessId
			
			BossPositionArrived,//Sessid
			BossAppeared,//session Id
			BossPlayerAvoid,//session id, bAvoid
			BossTargetChanged,//currentAttackDir, CameraInfoIndex(attack index)
			BossIdle,
			BossPrepareAttack,//attackIndex
			BossAttackReady,
			BossUseSkill,
			BossGroggy,
			BossDamage,//bCrit, hp,shield, hpdec, shielddec,damagePos
			BossDead,
			BossShield,

			TrapActivate, //int trapNumber
			Trapped, //int sessId

			ChangeStatus,
			StatusChangerDamage,
            HeartBeat,

            PvPFinished,

            Emoji,
		}
    
 		/// <summary>
 		/// One preallocated array per Command, indexed by the enum value. It is null before Ready
 		/// and after Cleanup. Each send rewrites its array in place, so successive messages of one
 		/// command reuse the same bytes, and any byte a sender does not write keeps its previous
 		/// content.
 		/// </summary>
 		static byte[][] _buffers;

        //package length, command
        public static int GetBufferLength
        {
            // Counts the buffers, 51 with the present enum, and throws NullReferenceException if
            // Ready has not run yet.
            get { return _buffers.Length; }
        }

        /// <summary>
        /// Writes x then y and returns the offset just past y. With the 4-byte floats the buffer
        /// sizes in Ready assume, this moves the offset forward by 8.
        /// </summary>
        static int Vector2ToBytes(byte[] buffer, int offset, Vector2 vector)
        {
            offset = BitConverterEx.GetBytes(buffer, offset, vector.x);
            offset = BitConverterEx.GetBytes(buffer, offset, vector.y);
            return offset;
        }

        /// <summary>
        /// Writes x, y, z in that order and returns the offset after z, 12 bytes further on by the
        /// sizes Ready allots.
        /// </summary>
        static int Vector3ToBytes(byte[] buffer, int offset, Vector3 vector)
        {
            offset = BitConverterEx.GetBytes(buffer, offset, vector.x);
            offset = BitConverterEx.GetBytes(buffer, offset, vector.y);
            offset = BitConverterEx.GetBytes(buffer, offset, vector.z);
            return offset;
        }

        /// <summary>
        /// Components go out in w, x, y, z order rather than Unity's x, y, z, w field order, so the
        /// reader must unpack w first.
        /// </summary>
        static int QuaternionToBytes(byte[] buffer, int offset, Quaternion quat)
        {
            offset = BitConverterEx.GetBytes(buffer, offset, quat.w);
            offset = BitConverterEx.GetBytes(buffer, offset, quat.x);
            offset = BitConverterEx.GetBytes(buffer, offset, quat.y);
            offset = BitConverterEx.GetBytes(buffer, offset, quat.z);
            return offset;
        }

        /// <summary>
        /// Packs a transform into one Vector3 slot: x and z are the world position, and y is
        /// replaced by the yaw in degrees from eulerAngles.y. For example, position (3, 0.5, -2)
        /// with a yaw of 90 is written as 3, 90, -2, so the height is not transmitted.
        /// </summary>
        static int TransformInfoToBytes(byte[] buffer, int offset, Transform t)
        {
            Vector3 pos = t.position;
            pos.y = t.eulerAngles.y;
            return Vector3ToBytes(buffer, offset, pos);
        }
         
        /// <summary>
        /// Allocates the arrays only on the first call, or the first call after Cleanup. It
        /// rewrites every header on each call.
        /// </summary>
        public static void Ready()
		{
			if (_buffers == null)
            {
                // Entry i of this list is the buffer for Command value i, and each size is 4
                // header bytes plus exactly what its Send method writes. For example,
                // PlayerUseSkill's 61 is 4 header bytes + sessId 4 + flag 1 + index 4 + transform
                // 12 + target 12 + quaternion 16 + two ints 8.
                _buffers = new byte[][]
				{
                    new byte[8], // command, sessId //ready to start
                    new byte[4], // command //start
					new byte[4],  //command //ready to pvpstart
                    new byte[4], //command //disconnect server
					new byte[28], //command, sessid, vector3, request time //player destnation
                    new byte[20],  //command, sestId, Position, RotationY
					new byte[24],  //command, sessid, position, rotationY
                    new byte[12], //command, sessid, targetEnemyIndex
					
                    new byte[61], //command, sessId, bSkill, skillindex, skill rotation int, Targetpos, playerIndex
					
					new byte[36], //command, sessId, index, location, rotation, skillpos, playerIndex  : 회오리 평타용
					
					new byte[16], // command, sessId, hp, increase
					new byte[16], // command, sessId, hp, decrease
					new byte[29], // command, sessId, bcritical, hp, decrease, boss server index, user server index
					new byte[36], //command, sessId, Vector3dir pushedType, speed, friction, playerIndex
					new byte[36], //command, sessId, Vector3dir pushedType, speed, friction, playerIndex
                    new byte[16], // command, session Id, duration, playerIndex
                    new byte[16], //  command, sessId, resistDuration
					new byte[20], //command, user index,  int totalDamage, int totalAttackedDamage, int totalHeal
					new byte[8], // command, deadCount
                    new byte[24], // command, sessid, vector, damage
                    
					new byte[4], //commad //enemy spawned
					new byte[20], //command, enemyId, vector3
					new byte[20], //command, pos, rot
					new byte[12], //command, enemyIndex, serverIndex
					new byte[60], //enemyid, attackskill index, remain time, position, isAttack, pos, rot, session id
					
                    new byte[16], // command, enemyId, hp, increase
					new byte[16], // command, enemyId, hp, decrease
					new byte[21], // command, enemyId, bcritical, hp, decrease, bossId
					new byte[32], // command, enemyId, Vector3dir pushedType, speed, friction
					new byte[8], //command, enemyid
					
                    new byte[8], //command, sessId
					new byte[8], //command, sessId
					new byte[8], //command, sessId
					new byte[8], //command, sessid
					
					new byte[9], //command, sessId, bAvoid
					new byte[12], //command, dashFlag, cameraInfoIndex
					new byte[4], //command
					new byte[8], //command, attackDashIndex
					new byte[4], //command
					new byte[4], //command
					new byte[5], //command, bGroggy
					new byte[33],  // command, bCritical, hp, shield, hpDec, shieldDec, damagePos
					new byte[4], //command
					new byte[12], // command, shield, maxShield,
					
					new byte[8], // command, trapNumber
					new byte[8], // command, sessId
					
					new byte[21], //command, bEnemy, index, type, change, duration
					new byte[17], //command, bEnemy, index, type, damage
					new byte[4], //command,
					new byte[12], //command, sessId, characterIndex
					
					new byte[16] //command, sessId, playerSessId, emojiType
				};
            }
		
            // Senders only ever write from byte 4 on, so the headers written here stay intact for
            // as long as the arrays live.
            for ( int i = 0 ; i < _buffers.Length ; i++ )
            {
                int offset = 0;
                // Bytes 0-1 hold the total message length including the header, e.g. 28 for
                // PlayerDestChanged.
                offset = BitConverterEx.GetBytes(_buffers[i], offset, (ushort)_buffers[i].Length);
                // Bytes 2-3 hold the array index, which is the Command value the receiver
                // dispatches on.
                BitConverterEx.GetBytes(_buffers[i], offset, (ushort)i); // command // 메세지 구분용 byte 코드 리스트
            }
		}

		/// <summary>
		/// Drops every buffer. Afterwards all Send methods and GetBufferLength throw until Ready
		/// runs again. A second call does nothing because of the null check.
		/// </summary>
		public static void Cleanup()
		{
			if (_buffers != null)
			{
				for (int i = 0; i < _buffers.Length; i++)
				{
					_buffers[i] = null;
				}
				_buffers = null;
			}
		}
		
		//client -> server
		public static void SendReadyToStart(int sessId) //command, sessId 
		{
			// The payload is only sessId at bytes 4-7. The whole 8-byte array is passed to Send,
			// so the length in the header and the sent length agree.
			byte[] sendBuffer = _buffers[(int)Command.ReadyToStart];
            BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		public static void SendStart() //command( ready to start from server)
		{
			// A header-only message: the 4 bytes Ready wrote are sent unchanged.
			byte[] sendBuffer = _buffers[(int)Command.Start];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		
		public static void SendReadyToPvPStart()
		{
			byte[] sendBuffer = _buffers[(int)Command.ReadyToPvPStart];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

        public static void SendDisconnectToTimeOut()
        {
            // Header-only, like SendStart and SendReadyToPvPStart.
            byte[] sendBuffer = _buffers[(int)Command.DisconnectToTimeOut];
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

		//player
		//int sessId, Vector3 dest, local requestTime
		public static void SendPlayerDestChanged(int sessId, Vector3 destPos, float sqrMagnitude, int playerIndex )
		{
			// Layout after the header: sessId 4-7, destination x/y/z 8-19, the sqrMagnitude float
			// 20-23, and playerIndex 24-27, which fills all 28 bytes.
			byte[] sendBuffer = _buffers[(int)Command.PlayerDestChanged];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = Vector3ToBytes(sendBuffer, offset, destPos);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sqrMagnitude);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

        //Player
        //playerSessId, Position t
        public static void SendPlayerCurrentTransform(int sessId, Transform t)
		{
			// sessId sits at 4-7, then x, yaw, z from TransformInfoToBytes at 8-19. The returned
			// offset is dropped because nothing follows.
			byte[] sendBuffer = _buffers[(int)Command.PlayerCurrentTransform];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
			TransformInfoToBytes(sendBuffer, offset, t);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

        public static void SendPlayerStop(int sessId, Transform t, int playerIndex)
		{
			// Same layout as the current-transform message, plus playerIndex at bytes 20-23.
			byte[] sendBuffer = _buffers[(int)Command.PlayerStop];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = TransformInfoToBytes(sendBuffer, offset, t);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

        //Player.cs의 SetTargetEnemy에서 호출 (targetEnemy가 변경되는 모든 곳에서 호출)
        //player가 enemy를 target설정 했을 때
        public static void SendPlayerTargetChanged(int sessId, int enemyIndex)
        {
            // enemyIndex lands at bytes 8-11 and ends the message, so its returned offset is not
            // kept.
            byte[] sendBuffer = _buffers[(int)Command.PlayerTargetChanged];
            int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            BitConverterEx.GetBytes(sendBuffer, offset, enemyIndex);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
		
        public static void SendPlayerUseSkill(int sessId, bool bSkill, int index, Transform t, 
                                              Vector3 skillTargetPos, Quaternion skillTargetRot,
                                              int targetEnemyIndex, int playerIndex)
		{
			// The flag is a single byte at 8, so every later field is off the 4-byte grid: index
			// at 9, transform at 13, target position at 25, rotation at 37, targetEnemyIndex at 53
			// and playerIndex at 57, ending exactly at 61.
			byte[] sendBuffer = _buffers[(int)Command.PlayerUseSkill];
            int offset = 4;
			offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            // Booleans travel as one byte, 1 or 0. The offset is advanced by hand because a plain
            // array store returns no offset.
            sendBuffer[offset] = bSkill ? (byte)1 : (byte)0;
            ++offset;
			offset = BitConverterEx.GetBytes(sendBuffer, offset, index);
			offset = TransformInfoToBytes(sendBuffer, offset, t);
            offset = Vector3ToBytes(sendBuffer, offset, skillTargetPos);
            offset = QuaternionToBytes(sendBuffer, offset, skillTargetRot);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, targetEnemyIndex);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//command, int sessid, int index(skill) t.rot.y, pos 2 앞에는 +로 start하는 위치 보다 적절한 곳을 찍어줌, 뒤로는 -
		public static void SendPlayerUseAverageFocusingSkill(int sessId, int index, 
                                                      Transform t, Vector3 focusPoint, int playerIndex )
		{
			// Layout: sessId, skill index, transform as x, yaw, z, then the focus point's x and z,
			// then playerIndex: 4 + 4 + 4 + 12 + 8 + 4 = 36 bytes.
			byte[] sendBuffer = _buffers[(int)Command.PlayerUseAverageFocusingSkill];
			int offset = 4;
			offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
			offset = BitConverterEx.GetBytes(sendBuffer, offset, index);
			offset = TransformInfoToBytes(sendBuffer, offset, t);
            // Only the horizontal x and z of focusPoint are kept. Its y is dropped, so the point
            // takes 8 bytes instead of 12.
            var v = new Vector2(focusPoint.x, focusPoint.z);
            offset = Vector2ToBytes(sendBuffer, offset, v);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		
		public static void SendPlayerIncHP(int sessId, int hp, int increase )
		{
			// Three ints follow the header: sessId, the hp value, then the increase, for 16 bytes.
			// The HP-decrease senders below use the same shape.
			byte[] sendBuffer = _buffers[(int)Command.PlayerIncHP];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, increase);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		public static void SendPlayerDecHP(int sessId, int hp, int decrease)
		{
			byte[] sendBuffer = _buffers[(int)Command.PlayerDecHP];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, decrease);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//player
        public static void SendPlayerDamage(int sessId, bool bCritical, int hp, int decrease, 
                                            int localCharacter, int remoteCharacter, int localIndex)
		{
			// The critical flag is one byte at 8, then hp at 9, decrease at 13, localCharacter at
			// 17, remoteCharacter at 21 and localIndex at 25, totalling 29 bytes.
			byte[] sendBuffer = _buffers[(int)Command.PlayerDamage];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            sendBuffer[offset] = bCritical ? (byte)1 : (byte)0;
            ++offset;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, decrease);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, localCharacter);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, remoteCharacter);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, localIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//player
        public static void SendPlayerPushed(int sessId, Vector3 dir, int pushedType, float speed, float friction, int playerIndex )
		{
			// Payload: sessId, direction x/y/z, pushedType, speed, friction, playerIndex, for 36
			// bytes.
			byte[] sendBuffer = _buffers[(int)Command.PlayerPushed];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = Vector3ToBytes(sendBuffer, offset, dir);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, pushedType);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, speed);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, friction);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//player
        public static void SendPlayerDead(int sessId, Vector3 dir, int pushedType, float speed, float friction, int playerIndex )
		{
			// Identical field layout to PlayerPushed. Only the command id in bytes 2-3 differs,
			// and that is the only way a receiver can tell the two apart.
			byte[] sendBuffer = _buffers[(int)Command.PlayerDead];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = Vector3ToBytes(sendBuffer, offset, dir);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, pushedType);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, speed);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, friction);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
        //player
        public static void SendPlayerResist(int sessId, float duration, int playerIndex)
        {
            byte[] sendBuffer = _buffers[(int)Command.PlayerResist];
            // The first write starts at byte 4 directly and its returned offset seeds the chain:
            // sessId, duration float, playerIndex.
            int offset = BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, duration);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerIndex);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

        public static void SendPlayerRevival(int sessId, float resistDuration)
        {
            byte[] sendBuffer = _buffers[(int)Command.PlayerRevival];
            int offset = BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            // resistDuration is written at the fixed position 8, which equals the offset returned
            // after sessId. Bytes 12-15 of this 16-byte array are never written, so they go out as
            // the zeros the array was created with.
            offset = BitConverterEx.GetBytes(sendBuffer, 8, resistDuration);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
        

		//battle result player record
		public static void SendPlayerBattleRecord(int userIndex, int totalDamage, int totalAttackedDamage, int totalHeal)
		{
            // userIndex followed by the three totals, four ints that fill the 20 bytes exactly.
            byte[] sendBuffer = _buffers[(int)Command.PlayerBattleRecord];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, userIndex);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, totalDamage);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, totalAttackedDamage);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, totalHeal);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//battle result player record
		public static void SendPlayerDeadEnemyCount(int deadEnemyCount)
		{
            // A single int count after the header, 8 bytes in all.
            byte[] sendBuffer = _buffers[(int)Command.PlayerDeadEnemyCount];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, deadEnemyCount);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

        //Hp drain player skill
        public static void SendPlayerHPDrain(int sessId, Vector3 startPos, int damage)
        {
            // sessId, start position x/y/z, and damage make 4 + 4 + 12 + 4 = 24 bytes.
            byte[] sendBuffer = _buffers[(int)Command.PlayerHPDrain];
            int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, sessId);
            offset = Vector3ToBytes(sendBuffer, offset, startPos);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, damage);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

　//enemy
		public static void SendEnemySpawned()
		{
			// Header-only, so no enemy id is carried.
			byte[] sendBuffer = _buffers[(int)Command.EnemySpawned];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//enemy
        public static void SendEnemyDestChanged(int enemyId, Vector3 destPos)
		{
			// enemyId at 4-7, destination x/y/z at 8-19.
			byte[] sendBuffer = _buffers[(int)Command.EnemyDestChanged];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
			offset = Vector3ToBytes(sendBuffer, offset, destPos);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

        //enemy
        public static void SendEnemyStop(int enemyId, Transform t)
		{
			// The transform is packed as x, yaw, z, like the player stop message but without a
			// trailing index.
			byte[] sendBuffer = _buffers[(int)Command.EnemyStop];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
			offset = TransformInfoToBytes(sendBuffer, offset, t);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
		
		//enemy
        public static void SendEnemyTargetChanged(int enemyId, int targetServerIndex)
		{
			// The enemy id is at 4-7 and the target's index at 8-11, making 12 bytes.
			byte[] sendBuffer = _buffers[(int)Command.EnemyTargetChanged];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
			BitConverterEx.GetBytes(sendBuffer, offset, targetServerIndex);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
		
		//enemy
        public static void SendEnemyUseSkill(int enemyId, int isAttack , int index, Transform t, 
                                             Vector3 skillTargetPos, Quaternion skillTargetRot, int playerSessId)
		{
			// Wire order differs from parameter order: enemyId, index, transform, then isAttack,
			// target position, rotation as w, x, y, z, and playerSessId, for 4 + 4 + 4 + 12 + 4 +
			// 12 + 16 + 4 = 60 bytes.
			byte[] sendBuffer = _buffers[(int)Command.EnemyUseSkill];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, index);
            offset = TransformInfoToBytes(sendBuffer, offset, t);
            // isAttack is an int here and takes 4 bytes, unlike the one-byte flags in the damage
            // messages.
            offset = BitConverterEx.GetBytes(sendBuffer, offset, isAttack);
            offset = Vector3ToBytes(sendBuffer, offset, skillTargetPos);
            offset = QuaternionToBytes(sendBuffer, offset, skillTargetRot);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerSessId);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//enemy
		public static void SendEnemyIncHP(int enemyId, int hp, int increase)
		{
			byte[] sendBuffer = _buffers[(int)Command.EnemyIncHP];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp );
            offset = BitConverterEx.GetBytes(sendBuffer, offset, increase);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//enemy
		public static void SendEnemyDecHP(int enemyId, int hp, int decrease)
		{
			byte[] sendBuffer = _buffers[(int)Command.EnemyDecHP];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, decrease);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//enemy
		public static void SendEnemyDamage(int enemyId, bool bCritical, int hp, int decrease, int userIndex)
		{
			// Same shape as PlayerDamage but shorter: flag at 8, hp at 9, decrease at 13 and
			// userIndex at 17, totalling 21 bytes.
			byte[] sendBuffer = _buffers[(int)Command.EnemyDamage];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
            sendBuffer[offset] = bCritical ? (byte)1 : (byte)0;
            ++offset;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, decrease);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, userIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//enemy
        public static void SendEnemyKnockdown(int enemyId, Vector3 dir, int pushedType, float speed, float friction)
		{
			// Like PlayerPushed without playerIndex: 4 + 4 + 12 + 4 + 4 + 4 = 32 bytes.
			byte[] sendBuffer = _buffers[(int)Command.EnemyKnockdown];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
            offset = Vector3ToBytes(sendBuffer, offset, dir);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, pushedType);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, speed);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, friction);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//enemy
		public static void SendEnemyDead(int enemyId)
		{
			// The enemy id fills bytes 4-7 and is the whole payload.
			byte[] sendBuffer = _buffers[(int)Command.EnemyDead];
			int offset = 4;
            BitConverterEx.GetBytes(sendBuffer, offset, enemyId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

		public static void SendWaveCleared(int sessId)
		{
			// WaveCleared, WaveActivated, BossPositionArrived, BossAppeared and Trapped share this
			// 8-byte form: a header, then one int written at the fixed position 4.
			byte[] sendBuffer = _buffers[(int)Command.WaveCleared];
            BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

        public static void SendWaveActivated(int sessId )
		{
			byte[] sendBuffer = _buffers[(int)Command.WaveActivated];
            BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
        //boss
		public static void SendBossPositionArrived(int sessId)
		{
			byte[] sendBuffer = _buffers[(int)Command.BossPositionArrived];
            BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
        //boss
		public static void SendBossAppeared(int sessId)
		{
			byte[] sendBuffer = _buffers[(int)Command.BossAppeared];
            BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
        //boss
		public static void SendBossPlayerAvoid(int sessId, bool bAvoid)
		{
			// The avoid flag is one byte right after sessId at position 8, which makes a 9-byte
			// message.
			byte[] sendBuffer = _buffers[(int)Command.BossPlayerAvoid];
			int offset = BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            sendBuffer[offset] = bAvoid ? (byte)1 : (byte)0;
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

        //boss
		public static void SendBossTargetChanged(int currentAttakDir, int cameraInfoIndex )
		{
			// currentAttakDir fills bytes 4-7 and cameraInfoIndex bytes 8-11.
			byte[] sendBuffer = _buffers[(int)Command.BossTargetChanged];
			int offset = 4;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, currentAttakDir);
			BitConverterEx.GetBytes(sendBuffer, offset, cameraInfoIndex);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		//when boss target changed, idle
		public static void SendBossIdle()
		{
			// Header-only; the boss messages without arguments below have the same 4-byte form.
			byte[] sendBuffer = _buffers[(int)Command.BossIdle];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		public static void SendBossPrepareAttack(int attackIndex)
		{
			// attackIndex fills bytes 4-7.
			byte[] sendBuffer = _buffers[(int)Command.BossPrepareAttack];
            BitConverterEx.GetBytes(sendBuffer, 4, attackIndex);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

		public static void SendBossAttackReady()
		{
			byte[] sendBuffer = _buffers[(int)Command.BossAttackReady];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

		public static void SendBossUseSkill()
		{
			byte[] sendBuffer = _buffers[(int)Command.BossUseSkill];
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
        public static void SendBossGroggy(bool bGroggy)
		{
			byte[] sendBuffer = _buffers[(int)Command.BossGroggy];
            // The flag byte at position 4 is the whole payload, so the message is 5 bytes.
            sendBuffer[4] = bGroggy ? (byte)1 : (byte)0;
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}


		//see server damage function
		public static void SendBossDamage(bool bCritical, int hp, int shield, int hpDec, int shieldDec, Vector3 damagePos)
		{
			// The flag sits directly after the header at byte 4, so the four ints start at 5 and
			// damagePos at 21, ending at 33.
			byte[] sendBuffer = _buffers[(int)Command.BossDamage];
			int offset = 4;
            sendBuffer[offset] = bCritical ? (byte)1 : (byte)0;
			++offset;
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hp);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, shield);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, hpDec);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, shieldDec);
            offset = Vector3ToBytes(sendBuffer, offset, damagePos);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

        public static void SendBossDead()
		{
			byte[] sendBuffer = _buffers[(int)Command.BossDead];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
        public static void SendBossShield(float shield, float maxShield)
		{
			byte[] sendBuffer = _buffers[(int)Command.BossShield];
			int offset = 4;
            // shield and maxShield are written as 4-byte floats at 4 and 8.
            offset = BitConverterEx.GetBytes(sendBuffer, offset, shield);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, maxShield);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		public static void SendTrapActivate(int trapNumber)
		{
			byte[] sendBuffer = _buffers[(int)Command.TrapActivate];
            BitConverterEx.GetBytes(sendBuffer, 4, trapNumber);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
		
		public static void SendTrapped(int sessId)
		{
			byte[] sendBuffer = _buffers[(int)Command.Trapped];
            BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

		public static void SendChangeStatus(bool bEnemy, int index, StatusChangerType type, float change, float duration)
		{
			// bEnemy goes to byte 4 and index to the fixed position 5, so type, change and
			// duration follow at 9, 13 and 17, totalling 21 bytes. The enum type is sent as its
			// int value.
			byte[] sendBuffer = _buffers[(int)Command.ChangeStatus];
			sendBuffer[4] = bEnemy ? (byte)1 : (byte)0;
			int offset = BitConverterEx.GetBytes(sendBuffer, 5, index);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, (int)type);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, change);
			BitConverterEx.GetBytes(sendBuffer, offset, duration);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		public static void SendStatusChangerDamage(bool bEnemy, int index, StatusChangerType type, int damage)
		{
			// Same prefix as ChangeStatus, with the flag at 4, index at 5 and type at 9, then the
			// int damage at 13, for 17 bytes.
			byte[] sendBuffer = _buffers[(int)Command.StatusChangerDamage];
			sendBuffer[4] = bEnemy ? (byte)1 : (byte)0;
			int offset = BitConverterEx.GetBytes(sendBuffer, 5, index);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, (int)type);
			BitConverterEx.GetBytes(sendBuffer, offset, damage);
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}
		
		public static void SendHeartBeat()
		{
			// Header-only; only the command id carries meaning.
			byte[] sendBuffer = _buffers[(int)Command.HeartBeat];
			TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
		}

        public static void SendPvPFinished(int sessId, int characterIndex)
        {
            // sessId and characterIndex follow the header, 12 bytes in all.
            byte[] sendBuffer = _buffers[(int)Command.PvPFinished];
            int offset = BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, characterIndex);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }

        public static void SendEmoji(int sessId, int playerSessId, EmojiUIType emojiType)
        {
            Debug.Log("SendEmoji [" + sessId + "] - " + playerSessId);

            // sessId, playerSessId and the emoji type as an int fill bytes 4-15.
            byte[] sendBuffer = _buffers[(int)Command.Emoji];
            int offset = BitConverterEx.GetBytes(sendBuffer, 4, sessId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, playerSessId);
            offset = BitConverterEx.GetBytes(sendBuffer, offset, (int)emojiType);

            //자기 자신한테 보내는 패킷은 의미가 없기때문에 send후에 즉시 받아씀.
            Player player = BattleManager.Instance.FindPlayerBySessId(sessId);
            // The emoji is shown locally before Send runs. If FindPlayerBySessId finds no player,
            // this line throws and nothing is sent.
            player.ShowEmoji(emojiType);
            TCPNetwork.Instance.Send(sendBuffer, sendBuffer.Length);
        }
			
    }
}

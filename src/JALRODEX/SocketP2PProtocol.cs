/*
 * Builds and sends the in-game peer messages of a battle. Each static Send method writes an
 * integer command code from Command, plus its own named fields, into the one shared static JSON
 * object obj. It then emits that object through Instance.Emit on the channel named by
 * NET.RoomStateName.InGame.ToString(), which is the text "InGame". Vectors, quaternions and
 * transforms are turned into strings by the Serialize...ToJsonString helpers before being added,
 * so receivers must parse them back from text. Nothing in this class resets or replaces obj, so
 * every sender works on the same instance; SendDisconnectToTimeOut hands off to
 * SocketLobbyProtocol.SendOver instead of emitting, and SendEmoji also shows the emoji locally.
 */
using UnityEngine;

namespace JALRODEX
{
	public class SocketP2PProtocol : SocketNetwork
	{
		/// <summary>
		/// Members go out as their int value, which is their declaration position counted from 0:
		/// ReadyToStart is sent as 0, PlayerDestChanged as 4 and TeamBattlePrepare as 51.
		/// Inserting, removing or reordering members changes these codes and breaks agreement with
		/// any peer that reads them.
		/// </summary>
		public enum Command
		{
			ReadyToStart,
			Start,
			ReadyToPvPStart,
			DisconnectToTimeOut,
			PlayerDestChanged,
			PlayerCurrentTransform,
			PlayerStop,
			PlayerTargetChanged,
			PlayerUseSkill,
			PlayerUseAverageFocusingSkill,
			PlayerIncHP,
			PlayerDecHP,
			PlayerDamage,
			PlayerPushed,
			PlayerDead,
			PlayerResist,
			PlayerRevival,
			PlayerBattleRecord,
			PlayerDeadEnemyCount,
			PlayerHPDrain,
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
			WaveCleared,
			WaveActivated,
			BossPositionArrived,
			BossAppeared,
			BossPlayerAvoid,
			BossTargetChanged,
			BossIdle,
			BossPrepareAttack,
			BossAttackReady,
			BossUseSkill,
			BossGroggy,
			BossDamage,
			BossDead,
			BossShield,
			TrapActivate,
			Trapped,
			ChangeStatus,
			StatusChangerDamage,
			HeartBeat,
			PvPFinished,
			Emoji,
			TeamBattlePrepare,
		}

		/// <summary>
		/// The single message object shared by all senders. Each Send method adds its fields here
		/// and passes this same instance to Emit, so calls made from different places all write
		/// into it.
		/// </summary>
		public static JSONObject obj = new JSONObject();

		/// <summary>
		/// Of the three start-related senders, only this one carries a sessId; SendStart and
		/// SendReadyToPvPStart send the command code alone.
		/// </summary>
		public static void SendReadyToStart( int sessId )
		{
			obj.AddField( "command", (int)Command.ReadyToStart );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendStart()
		{
			obj.AddField( "command", (int)Command.Start );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendReadyToPvPStart()
		{
			obj.AddField( "command", (int)Command.ReadyToPvPStart );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Sets the command code and uses the local UserGoodsInfo.ServerIndex as sessId, but does
		/// not call Emit itself. Sending is left to SocketLobbyProtocol.SendOver, which runs last.
		/// </summary>
		public static void SendDisconnectToTimeOut()
		{
			obj.AddField( "command", (int)Command.DisconnectToTimeOut );
			obj.AddField( "sessId", UserGoodsInfo.ServerIndex );
			SocketLobbyProtocol.SendOver();
		}

		/// <summary>
		/// destPos is serialized to a string, while sqrMagnitude and playerIndex go as plain
		/// numbers, so the receiver must parse only the vector back from text.
		/// </summary>
		public static void SendPlayerDestChanged( int sessId, Vector3 destPos, float sqrMagnitude, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerDestChanged );
			obj.AddField( "sessId", sessId );
			obj.AddField( "destPos", SerializeVector3ToJsonString( destPos ) );
			obj.AddField( "sqrMagnitude", sqrMagnitude );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// The transform is written under the key "transform", whereas SendPlayerStop,
		/// SendPlayerUseSkill, SendPlayerUseAverageFocusingSkill and the enemy senders use "t". A
		/// receiver must read the key that matches the command.
		/// </summary>
		public static void SendPlayerCurrentTransform( int sessId, Transform t )
		{
			obj.AddField( "command", (int)Command.PlayerCurrentTransform );
			obj.AddField( "sessId", sessId );
			obj.AddField( "transform", SerializeTransformToJsonString( t ) );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendPlayerStop( int sessId, Transform t, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerStop );
			obj.AddField( "sessId", sessId );
			obj.AddField( "t", SerializeTransformToJsonString( t ) );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendPlayerTargetChanged( int sessId, int enemyIndex )
		{
			obj.AddField( "command", (int)Command.PlayerTargetChanged );
			obj.AddField( "sessId", sessId );
			obj.AddField( "enemyIndex", enemyIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// bSkill is sent as a JSON boolean, while SendEnemyUseSkill sends its matching flag
		/// isAttack as an int. Both carry the caster transform, a target position and a target
		/// rotation as three separate serialized strings.
		/// </summary>
		public static void SendPlayerUseSkill( int sessId, bool bSkill, int index, Transform t, Vector3 skillTargetPos, Quaternion skillTargetRot, int targetEnemyIndex, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerUseSkill );
			obj.AddField( "sessId", sessId );
			obj.AddField( "bSkill", bSkill );
			obj.AddField( "index", index );
			obj.AddField( "t", SerializeTransformToJsonString( t ) );
			obj.AddField( "skillTargetPos", SerializeVector3ToJsonString( skillTargetPos ) );
			obj.AddField( "skillTargetRot", SerializeQuaternionToJsonString( skillTargetRot ) );
			obj.AddField( "targetEnemyIndex", targetEnemyIndex );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Same shape as SendPlayerUseSkill without the skill flag and the target rotation. The
		/// single focusPoint vector replaces the target position and is serialized to a string.
		/// </summary>
		public static void SendPlayerUseAverageFocusingSkill( int sessId, int index, Transform t, Vector3 focusPoint, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerUseAverageFocusingSkill );
			obj.AddField( "sessId", sessId );
			obj.AddField( "index", index );
			obj.AddField( "t", SerializeTransformToJsonString( t ) );
			obj.AddField( "focusPoint", SerializeVector3ToJsonString( focusPoint ) );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// healerId is added before sessId here, unlike the other player senders. Both hp and
		/// increase are sent, so the receiver gets each value as given rather than deriving one
		/// from the other.
		/// </summary>
		public static void SendPlayerIncHP( int sessId, int healerId, int hp, int increase )
		{
			obj.AddField( "command", (int)Command.PlayerIncHP );
			obj.AddField( "healerId", healerId );
			obj.AddField( "sessId", sessId );
			obj.AddField( "hp", hp );
			obj.AddField( "increase", increase );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendPlayerDecHP( int sessId, int hp, int decrease )
		{
			obj.AddField( "command", (int)Command.PlayerDecHP );
			obj.AddField( "sessId", sessId );
			obj.AddField( "hp", hp );
			obj.AddField( "decrease", decrease );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Besides sessId and the hp figures, it sends localCharacter, remoteCharacter and
		/// localIndex exactly as passed. The method does not check them or relate them to each
		/// other.
		/// </summary>
		public static void SendPlayerDamage( int sessId, bool bCritical, int hp, int decrease, int localCharacter, int remoteCharacter, int localIndex )
		{
			obj.AddField( "command", (int)Command.PlayerDamage );
			obj.AddField( "sessId", sessId );
			obj.AddField( "bCritical", bCritical );
			obj.AddField( "hp", hp );
			obj.AddField( "decrease", decrease );
			obj.AddField( "localCharacter", localCharacter );
			obj.AddField( "remoteCharacter", remoteCharacter );
			obj.AddField( "localIndex", localIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// dir is serialized to a string, while pushedType, speed and friction go as plain numbers.
		/// </summary>
		public static void SendPlayerPushed( int sessId, Vector3 dir, int pushedType, float speed, float friction, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerPushed );
			obj.AddField( "sessId", sessId );
			obj.AddField( "dir", SerializeVector3ToJsonString( dir ) );
			obj.AddField( "pushedType", pushedType );
			obj.AddField( "speed", speed );
			obj.AddField( "friction", friction );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Builds exactly the same field set as SendPlayerPushed. Only the command code differs (14
		/// instead of 13), so a receiver tells the two apart by command alone.
		/// </summary>
		public static void SendPlayerDead( int sessId, Vector3 dir, int pushedType, float speed, float friction, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerDead );
			obj.AddField( "sessId", sessId );
			obj.AddField( "dir", SerializeVector3ToJsonString( dir ) );
			obj.AddField( "pushedType", pushedType );
			obj.AddField( "speed", speed );
			obj.AddField( "friction", friction );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Only duration, a float, is sent; the message carries no resist type.
		/// </summary>
		public static void SendPlayerResist( int sessId, float duration, int playerIndex )
		{
			obj.AddField( "command", (int)Command.PlayerResist );
			obj.AddField( "sessId", sessId );
			obj.AddField( "duration", duration );
			obj.AddField( "playerIndex", playerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendPlayerRevival( int sessId, float resistDuration )
		{
			obj.AddField( "command", (int)Command.PlayerRevival );
			obj.AddField( "sessId", sessId );
			obj.AddField( "resistDuration", resistDuration );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Keyed by userIndex rather than sessId; the three totals are sent as given.
		/// </summary>
		public static void SendPlayerBattleRecord( int userIndex, int totalDamage, int totalAttackedDamage, int totalHeal )
		{
			obj.AddField( "command", (int)Command.PlayerBattleRecord );
			obj.AddField( "userIndex", userIndex );
			obj.AddField( "totalDamage", totalDamage );
			obj.AddField( "totalAttackedDamage", totalAttackedDamage );
			obj.AddField( "totalHeal", totalHeal );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Carries no session or user id, only the count.
		/// </summary>
		public static void SendPlayerDeadEnemyCount( int deadEnemyCount )
		{
			obj.AddField( "command", (int)Command.PlayerDeadEnemyCount );
			obj.AddField( "deadEnemyCount", deadEnemyCount );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// startPos is serialized to a string, while damage goes as a plain int.
		/// </summary>
		public static void SendPlayerHPDrain( int sessId, Vector3 startPos, int damage )
		{
			obj.AddField( "command", (int)Command.PlayerHPDrain );
			obj.AddField( "sessId", sessId );
			obj.AddField( "startPos", SerializeVector3ToJsonString( startPos ) );
			obj.AddField( "damage", damage );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Sends only the command code; the message does not say which enemies spawned.
		/// </summary>
		public static void SendEnemySpawned()
		{
			obj.AddField( "command", (int)Command.EnemySpawned );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendEnemyDestChanged( int enemyId, Vector3 destPos )
		{
			obj.AddField( "command", (int)Command.EnemyDestChanged );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "destPos", SerializeVector3ToJsonString( destPos ) );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendEnemyStop( int enemyId, Transform t )
		{
			obj.AddField( "command", (int)Command.EnemyStop );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "t", SerializeTransformToJsonString( t ) );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// The new target is given as a server index rather than as a session id.
		/// </summary>
		public static void SendEnemyTargetChanged( int enemyId, int targetServerIndex )
		{
			obj.AddField( "command", (int)Command.EnemyTargetChanged );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "targetServerIndex", targetServerIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// isAttack is an int rather than a bool. The player involved travels as playerSessId,
		/// under a different key from the sessId used by player senders.
		/// </summary>
		public static void SendEnemyUseSkill( int enemyId, int isAttack, int index, Transform t, Vector3 skillTargetPos, Quaternion skillTargetRot, int playerSessId )
		{
			obj.AddField( "command", (int)Command.EnemyUseSkill );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "isAttack", isAttack );
			obj.AddField( "index", index );
			obj.AddField( "t", SerializeTransformToJsonString( t ) );
			obj.AddField( "skillTargetPos", SerializeVector3ToJsonString( skillTargetPos ) );
			obj.AddField( "skillTargetRot", SerializeQuaternionToJsonString( skillTargetRot ) );
			obj.AddField( "playerSessId", playerSessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendEnemyIncHP( int enemyId, int hp, int increase )
		{
			obj.AddField( "command", (int)Command.EnemyIncHP );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "hp", hp );
			obj.AddField( "increase", increase );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendEnemyDecHP( int enemyId, int hp, int decrease )
		{
			obj.AddField( "command", (int)Command.EnemyDecHP );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "hp", hp );
			obj.AddField( "decrease", decrease );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// The attacker is identified by userIndex, alongside the critical flag, hp and decrease.
		/// </summary>
		public static void SendEnemyDamage( int enemyId, bool bCritical, int hp, int decrease, int userIndex )
		{
			obj.AddField( "command", (int)Command.EnemyDamage );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "bCritical", bCritical );
			obj.AddField( "hp", hp );
			obj.AddField( "decrease", decrease );
			obj.AddField( "userIndex", userIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Same movement fields as SendPlayerPushed, with enemyId in place of sessId and no
		/// playerIndex.
		/// </summary>
		public static void SendEnemyKnockdown( int enemyId, Vector3 dir, int pushedType, float speed, float friction )
		{
			obj.AddField( "command", (int)Command.EnemyKnockdown );
			obj.AddField( "enemyId", enemyId );
			obj.AddField( "dir", SerializeVector3ToJsonString( dir ) );
			obj.AddField( "pushedType", pushedType );
			obj.AddField( "speed", speed );
			obj.AddField( "friction", friction );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendEnemyDead( int enemyId )
		{
			obj.AddField( "command", (int)Command.EnemyDead );
			obj.AddField( "enemyId", enemyId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendWaveCleared( int sessId )
		{
			obj.AddField( "command", (int)Command.WaveCleared );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendWaveActivated( int sessId )
		{
			obj.AddField( "command", (int)Command.WaveActivated );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossPositionArrived( int sessId )
		{
			obj.AddField( "command", (int)Command.BossPositionArrived );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossAppeared( int sessId )
		{
			obj.AddField( "command", (int)Command.BossAppeared );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossPlayerAvoid( int sessId, bool bAvoid )
		{
			obj.AddField( "command", (int)Command.BossPlayerAvoid );
			obj.AddField( "sessId", sessId );
			obj.AddField( "bAvoid", bAvoid );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// The key is spelled "currentAttakDir", and receivers must use that exact spelling. No
		/// boss id is sent.
		/// </summary>
		public static void SendBossTargetChanged( int currentAttakDir, int cameraInfoIndex )
		{
			obj.AddField( "command", (int)Command.BossTargetChanged );
			obj.AddField( "currentAttakDir", currentAttakDir );
			obj.AddField( "cameraInfoIndex", cameraInfoIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossIdle()
		{
			obj.AddField( "command", (int)Command.BossIdle );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossPrepareAttack( int attackIndex )
		{
			obj.AddField( "command", (int)Command.BossPrepareAttack );
			obj.AddField( "attackIndex", attackIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossAttackReady()
		{
			obj.AddField( "command", (int)Command.BossAttackReady );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossUseSkill()
		{
			obj.AddField( "command", (int)Command.BossUseSkill );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossGroggy( bool bGroggy )
		{
			obj.AddField( "command", (int)Command.BossGroggy );
			obj.AddField( "bGroggy", bGroggy );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Sends hp and shield together with their separate decreases, so one message covers a
		/// change to both. damagePos is serialized to a string.
		/// </summary>
		public static void SendBossDamage( bool bCritical, int hp, int shield, int hpDec, int shieldDec, Vector3 damagePos )
		{
			obj.AddField( "command", (int)Command.BossDamage );
			obj.AddField( "bCritical", bCritical );
			obj.AddField( "hp", hp );
			obj.AddField( "shield", shield );
			obj.AddField( "hpDec", hpDec );
			obj.AddField( "shieldDec", shieldDec );
			obj.AddField( "damagePos", SerializeVector3ToJsonString( damagePos ) );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendBossDead()
		{
			obj.AddField( "command", (int)Command.BossDead );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// shield and maxShield go as floats, whereas SendBossDamage sends its shield values as
		/// ints.
		/// </summary>
		public static void SendBossShield( float shield, float maxShield )
		{
			obj.AddField( "command", (int)Command.BossShield );
			obj.AddField( "shield", shield );
			obj.AddField( "maxShield", maxShield );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendTrapActivate( int trapNumber )
		{
			obj.AddField( "command", (int)Command.TrapActivate );
			obj.AddField( "trapNumber", trapNumber );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendTrapped( int sessId )
		{
			obj.AddField( "command", (int)Command.Trapped );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		// target 이 Enemy 일 경우
		// bEnemy = true, index = enemyId, type = StatusChangerType
		public static void SendChangeStatus( bool bEnemy, int index, StatusChangerType type, float change, float duration )
		{
			// type is cast to int, so StatusChangerType values travel as numbers and their order
			// must match what the reader expects. change and duration are floats.
			obj.AddField( "command", (int)Command.ChangeStatus );
			obj.AddField( "bEnemy", bEnemy );
			obj.AddField( "index", index );
			obj.AddField( "type", (int)type );
			obj.AddField( "change", change );
			obj.AddField( "duration", duration );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Uses the same bEnemy, index and type fields as SendChangeStatus, so index means the same
		/// thing here. The damage is sent as an int.
		/// </summary>
		public static void SendStatusChangerDamage( bool bEnemy, int index, StatusChangerType type, int damage )
		{
			obj.AddField( "command", (int)Command.StatusChangerDamage );
			obj.AddField( "bEnemy", bEnemy );
			obj.AddField( "index", index );
			obj.AddField( "type", (int)type );
			obj.AddField( "damage", damage );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// Only the command code is sent.
		/// </summary>
		public static void SendHeartBeat()
		{
			obj.AddField( "command", (int)Command.HeartBeat );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		public static void SendPvPFinished( int sessId, int characterIndex )
		{
			obj.AddField( "command", (int)Command.PvPFinished );
			obj.AddField( "sessId", sessId );
			obj.AddField( "characterIndex", characterIndex );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

		/// <summary>
		/// emojiType is sent as its int value. After emitting, the local client shows the emoji
		/// itself on the player that BattleManager.Instance.FindPlayerBySessId returns for sessId.
		/// </summary>
		public static void SendEmoji( int sessId, int playerSessId, EmojiUIType emojiType )
		{
			obj.AddField( "command", (int)Command.Emoji );
			obj.AddField( "sessId", sessId );
			obj.AddField( "playerSessId", playerSessId );
			obj.AddField( "emojiType", (int)emojiType );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
			Player p = BattleManager.Instance.FindPlayerBySessId( sessId );
			p.ShowEmoji( emojiType );
		}

		/// <summary>
		/// Writes a debug log line before building the message.
		/// </summary>
		public static void SendTeamBattlePrepare( int sessId )
		{
			Debug.Log( "SendteambattlePrepare" );
			obj.AddField( "command", (int)Command.TeamBattlePrepare );
			obj.AddField( "sessId", sessId );
			Instance.Emit( obj, NET.RoomStateName.InGame.ToString() );
		}

	}
}

/*
 * Turns incoming peer-to-peer socket events into calls on BattleManager and EnemyManager. OnPacket
 * reads the numeric "command" field of each event's JSON payload, uses it as an index into the
 * Delegators table, and invokes the handler stored at that position. Each handler pulls its own
 * fields from the same payload, converts them to ints, floats, bools, vectors or quaternions, and
 * forwards them in the parameter order the manager method expects. The table's order is the
 * protocol: a handler's position is the command number it answers. The handlers share no state
 * besides that static table, so each event is handled on its own, in whatever order events arrive.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class SocketP2PAnalyzer : SocketNetwork
    {
        /// <summary>
        /// Position in this array is the command number, so order is fixed: there are 52 entries,
        /// and valid commands run from 0 to 51. Inserting or removing an entry shifts every later
        /// number; for example, inserting a handler just before OnHeartBeat would send command 48
        /// to the new handler and 49 to OnHeartBeat. An entry appended at the end gets the next
        /// free number, 52. The trailing numeric comments mark positions for lookup.
        /// </summary>
        private static OnSocketDelegate[] Delegators = new OnSocketDelegate[] {
			new OnSocketDelegate(OnReadyToStart),                   // 0
			new OnSocketDelegate(OnStart),                          // 1
			new OnSocketDelegate(OnReadyToPvPStart),
			new OnSocketDelegate(OnDisconnectToTimeOut),
			new OnSocketDelegate(OnPlayerDestChanged),
			new OnSocketDelegate(OnPlayerCurrentTransform),
			new OnSocketDelegate(OnPlayerStop),
			new OnSocketDelegate(OnPlayerTargetChanged),
			new OnSocketDelegate(OnPlayerUseSkill),
			new OnSocketDelegate(OnPlayerUseAverageFocusingSkill),    // 9
			new OnSocketDelegate(OnPlayerIncHP),                    // 10
			new OnSocketDelegate(OnPlayerDecHP),                    // 11
			new OnSocketDelegate(OnPlayerDamage),                   // 12
			new OnSocketDelegate(OnPlayerPushed), 
			new OnSocketDelegate(OnPlayerDead),
			new OnSocketDelegate(OnPlayerResist),                   // 15
			new OnSocketDelegate(OnPlayerRevival),

			new OnSocketDelegate(OnPlayerBattleRecord),
			new OnSocketDelegate(OnPlayerDeadEnemyCount),
			new OnSocketDelegate(OnPlayerHPDrain),

			new OnSocketDelegate(OnEnemySpawned),                   // 20
			new OnSocketDelegate(OnEnemyDestChanged),
			new OnSocketDelegate(OnEnemyStop),
			new OnSocketDelegate(OnEnemyTargetChanged),
			new OnSocketDelegate(OnEnemyUseSkill),
			new OnSocketDelegate(OnEnemyIncHP),                     // 25
			new OnSocketDelegate(OnEnemyDecHP),                     // 26
			new OnSocketDelegate(OnEnemyDamage),                    // 27
			new OnSocketDelegate(OnEnemyKnockdown),
			new OnSocketDelegate(OnEnemyDead),

			new OnSocketDelegate(OnWaveCleared),                    // 30
			new OnSocketDelegate(OnWaveActivated),
			new OnSocketDelegate(OnBossPositionArrived),                  // 32
			new OnSocketDelegate(OnBossAppeared),                   // 33
			new OnSocketDelegate(OnBossPlayerAvoid),
			new OnSocketDelegate(OnBossTargetChanged),
			new OnSocketDelegate(OnBossIdle),
			new OnSocketDelegate(OnBossPrepareAttack),
			new OnSocketDelegate(OnBossAttackReady),
			new OnSocketDelegate(OnBossUseSkill),
			new OnSocketDelegate(OnBossGroggy),
			new OnSocketDelegate(OnBossDamage),                     // 41
			new OnSocketDelegate(OnBossDead),

			new OnSocketDelegate(OnBossShield),                     // 43

			new OnSocketDelegate(OnTrapActivate),                        // 44
			new OnSocketDelegate(OnTrapped),                        // 45

			new OnSocketDelegate(OnChangeStatus),                        // 46
			new OnSocketDelegate(OnStatusChangerDamage),

			new OnSocketDelegate(OnHeartBeat),                        // 48
			new OnSocketDelegate(OnPvPFinished),
            new OnSocketDelegate(OnEmoji),
            new OnSocketDelegate(OnTeamBattlePrepare),
        };
        
        /// <summary>
        /// Entry point for every P2P event: picks the handler by command number and passes the
        /// whole event on, so each handler reads its own fields from e.data.
        /// </summary>
        public static void OnPacket(SocketIO.SocketIOEvent e)
        {
            // The JSON number is cast to int, which truncates toward zero: 4.9 becomes 4
            // (OnPlayerDestChanged), and -0.5 becomes 0, which then passes the range check.
            int command = (int)e.data.GetField("command").n;
            // Guards the array index. For example, 52 or -1 logs a warning and the event is
            // dropped without calling any handler, instead of throwing IndexOutOfRangeException.
            if (command < 0 || command >= Delegators.Length)
            {
                Debug.LogWarning("Unknown P2P command: " + command);
                return;
            }
            Delegators[command].Invoke(e);
        }
        private static void OnUnnaturalDisconnect(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;
            BattleManager.OnUnnaturalDisconnectNew(sessId);
        }
        private static void OnReadyToStart(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            // Most handlers read sessId this way, by casting the numeric value, so any fractional
            // part is dropped.
            int sessId = (int)jsonObject.GetField("sessId").n;
            BattleManager.OnReadyToStart(sessId);
        }

        /// <summary>
        /// Command 1 needs no fields, so the payload is not read.
        /// </summary>
        private static void OnStart(SocketIO.SocketIOEvent e)
        {
            BattleManager.OnStart();
        }

        /// <summary>
        /// Command 2 is also field-less, and the payload is ignored.
        /// </summary>
        private static void OnReadyToPvPStart(SocketIO.SocketIOEvent e)
        {
            BattleManager.OnReadyToPvPStart();
        }
        private static void OnDisconnectToTimeOut(SocketIO.SocketIOEvent e)
        {
            Debug.Log("OnDisconnectToTimeOut");
            JSONObject jsonObject = e.data;
            // sessId is read before the payload is logged, so the full payload is only logged when
            // that read succeeds.
            int sessId = (int)jsonObject.GetField("sessId").n;

            Debug.Log(e.data.ToString());

            BattleManager.OnDisconnectToTimeOut(sessId);
        }

        #region Player
        //-------------- Player ----------------
        private static void OnPlayerDestChanged(SocketIO.SocketIOEvent e)
        {
                // Command 4. The fields are read in one order but passed in another: sqrMagnitude
                // goes before playerIndex in the call.
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            Vector3 destPos = DeSerializeJsonToVector3(jsonObject.GetField("destPos"));
            int playerIndex = (int)jsonObject.GetField("playerIndex").n;
            float sqrMagnitude = jsonObject.GetField("sqrMagnitude").f;

            BattleManager.OnPlayerDestChanged(sessId, destPos, sqrMagnitude, playerIndex);
        }

        private static void OnPlayerCurrentTransform(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // The key "t" holds a position here, and the same key is used as the source position
            // by the stop and skill handlers for players and enemies.
            Vector3 position = DeSerializeJsonToVector3(jsonObject.GetField("t"));

            BattleManager.OnPlayerCurrentTransform(sessId, position);
        }

        private static void OnPlayerStop(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            int playerIndex = (int)jsonObject.GetField("playerIndex").n;

            Vector3 source = DeSerializeJsonToVector3(jsonObject.GetField("t"));
            BattleManager.OnPlayerStop(sessId, source, playerIndex);
        }

        private static void OnPlayerTargetChanged(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // enemyIndex is parsed from the field's text rather than cast from .n. int.Parse needs
            // plain integer text: "3" works, but "3.0" throws FormatException, where the cast
            // would give 3.
            int enemyIndex = int.Parse(jsonObject.GetField("enemyIndex").ToString());
            BattleManager.OnPlayerTargetChanged(sessId, enemyIndex);
        }

        private static void OnPlayerUseSkill(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // bSkill is read through .b, so it must be a JSON boolean rather than a number.
            bool bSkill = jsonObject.GetField("bSkill").b;
            int index = (int)jsonObject.GetField("index").n;
            Vector3 source = DeSerializeJsonToVector3(jsonObject.GetField("t"));
            Vector3 skillTargetPos = DeSerializeJsonToVector3(jsonObject.GetField("skillTargetPos"));
            // Rotation uses a separate quaternion helper; the position and target position use the
            // vector helper.
            Quaternion skillTargetRot = DeSerializeJsonToQuaterion(jsonObject.GetField("skillTargetRot"));
            int targetEnemyIndex = (int)jsonObject.GetField("targetEnemyIndex").n;
            int playerIndex = (int)jsonObject.GetField("playerIndex").n;

            // Eight arguments, in the order BattleManager.OnPlayerUseSkill declares them.
            // targetEnemyIndex and playerIndex come last, even though they are read before the
            // vectors in some other handlers.
            BattleManager.OnPlayerUseSkill(sessId, bSkill, index, source, skillTargetPos, skillTargetRot, targetEnemyIndex, playerIndex);
        }

        private static void OnPlayerUseAverageFocusingSkill(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            int playerIndex = (int)jsonObject.GetField("playerIndex").n;
            int index = (int)jsonObject.GetField("index").n;
            Vector3 source = DeSerializeJsonToVector3(jsonObject.GetField("t"));

            Vector3 focusPoint = DeSerializeJsonToVector3(jsonObject.GetField("focusPoint"));

            // The call order is index, source, focusPoint, then playerIndex, which differs from
            // the read order, where playerIndex is read first.
            BattleManager.OnPlayerUseAverageFocusingSkill(sessId, index, source, focusPoint, playerIndex);
        }

        private static void OnPlayerIncHP(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            int healerId = (int)jsonObject.GetField("healerId").n;
            // healerId is cast from .n, while hp and increase go through int.Parse on the text, so
            // those two must be whole-number text.
            int hp = int.Parse(jsonObject.GetField("hp").ToString());

            int increase = int.Parse(jsonObject.GetField("increase").ToString());

            BattleManager.OnPlayerIncHP(sessId, healerId, hp, increase);
        }

        /// <summary>
        /// Empty, but it keeps slot 11 filled so that command 12 still reaches OnPlayerDamage. The
        /// payload is ignored.
        /// </summary>
        private static void OnPlayerDecHP(SocketIO.SocketIOEvent e)
        {
        }

        private static void OnPlayerDamage(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // bool.Parse accepts only "true" or "false", ignoring case. A numeric 1 or 0 here
            // would throw FormatException, unlike the .b read used by OnPlayerUseSkill.
            bool bCritical = bool.Parse(jsonObject.GetField("bCritical").ToString());

            int hp = int.Parse(jsonObject.GetField("hp").ToString());

            int decrease = int.Parse(jsonObject.GetField("decrease").ToString());

            // The three character and index values are all text-parsed integers, forwarded in read
            // order after decrease.
            int localCharacter = int.Parse(jsonObject.GetField("localCharacter").ToString());
            int remoteCharacter = int.Parse(jsonObject.GetField("remoteCharacter").ToString());
            int localIndex = int.Parse(jsonObject.GetField("localIndex").ToString());

            BattleManager.OnPlayerDamage(sessId, bCritical, hp, decrease, localCharacter, remoteCharacter, localIndex);
        }

        /// <summary>
        /// Reads the same five motion fields as OnPlayerDead and passes them in the same order:
        /// dir, pushedType, speed, friction, then playerIndex last.
        /// </summary>
        private static void OnPlayerPushed(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            int playerIndex = (int)jsonObject.GetField("playerIndex").n;
            Vector3 dir = DeSerializeJsonToVector3(jsonObject.GetField("dir"));
            int pushedType = (int)jsonObject.GetField("pushedType").n;
            float speed = jsonObject.GetField("speed").f;
            float friction = jsonObject.GetField("friction").f;

            BattleManager.OnPlayerPushed(sessId, dir, pushedType, speed, friction, playerIndex);
        }

        /// <summary>
        /// The fields match OnPlayerPushed exactly; only the target method differs.
        /// </summary>
        private static void OnPlayerDead(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            int sessId = (int)jsonObject.GetField("sessId").n;

            int playerIndex = (int)jsonObject.GetField("playerIndex").n;
            Vector3 dir = DeSerializeJsonToVector3(jsonObject.GetField("dir"));
            int pushedType = (int)jsonObject.GetField("pushedType").n;
            float speed = jsonObject.GetField("speed").f;
            float friction = jsonObject.GetField("friction").f;

            BattleManager.OnPlayerDead(sessId, dir, pushedType, speed, friction, playerIndex);
        }

        private static void OnPlayerResist(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // duration is read directly as a float, while OnPlayerRevival parses its duration from
            // text.
            float duration = jsonObject.GetField("duration").f;

            int playerIndex = (int)jsonObject.GetField("playerIndex").n;
            BattleManager.OnPlayerResist(sessId, duration, playerIndex);
        }

        private static void OnPlayerRevival(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // The wire field is "resistDuration" with a capital D. float.Parse uses the invariant
            // culture, so a dot is always read as the decimal separator.
            float resistduration = float.Parse(jsonObject.GetField("resistDuration").ToString(), CultureInfo.InvariantCulture);
            BattleManager.OnPlayerRevival(sessId, resistduration);
        }

        /// <summary>
        /// Carries no sessId. The four totals are parsed from text and passed along with userIndex.
        /// </summary>
        private static void OnPlayerBattleRecord(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int userIndex = int.Parse(jsonObject.GetField("userIndex").ToString());
            int totalDamage = int.Parse(jsonObject.GetField("totalDamage").ToString());
            int totalAttackedDamage = int.Parse(jsonObject.GetField("totalAttackedDamage").ToString());
            int totalHeal = int.Parse(jsonObject.GetField("totalHeal").ToString());

            BattleManager.OnPlayerBattleRecord(userIndex, totalDamage, totalAttackedDamage, totalHeal);
        }

        private static void OnPlayerDeadEnemyCount(SocketIO.SocketIOEvent e) {
            JSONObject jsonObject = e.data;
            // The count is the only field read, and it must be integer text.
            int deadEnemyCount = int.Parse(jsonObject.GetField("deadEnemyCount").ToString());
            BattleManager.OnPlayerDeadEnemyCount(deadEnemyCount);
        }

        private static void OnPlayerHPDrain(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;
            // The cast truncates, so a damage of 12.8 arrives as 12. startPos is passed before
            // damage, the reverse of read order.
            int damage = (int)jsonObject.GetField("damage").n;

            Vector3 startPos = DeSerializeJsonToVector3(jsonObject.GetField("startPos"));

            BattleManager.OnPlayerHPDrain(sessId, startPos, damage);
        }
        #endregion

        #region Enemy
        //-------------- Enemy ----------------	
        private static void OnEnemySpawned(SocketIO.SocketIOEvent e)
        {
        }

        private static void OnEnemyDestChanged(SocketIO.SocketIOEvent e)
        {
                // Enemy handlers key on enemyId instead of sessId and forward to EnemyManager.
                JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            Vector3 destPos = DeSerializeJsonToVector3(jsonObject.GetField("destPos"));

            EnemyManager.OnEnemyDestChanged(enemyId, destPos);
        }

        private static void OnEnemyStop(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            Vector3 source = DeSerializeJsonToVector3(jsonObject.GetField("t"));
            EnemyManager.OnEnemyStop(enemyId, source);
        }

        private static void OnEnemyTargetChanged(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            // The JSON field "targetServerIndex" is passed on as the enemy's target index.
            int targetIndex = int.Parse(jsonObject.GetField("targetServerIndex").ToString());

            EnemyManager.OnEnemyTargetChanged(enemyId, targetIndex);
        }

        private static void OnEnemyUseSkill(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            // isAttack stays an int (it is not converted to bool) and is passed fourth, after
            // source.
            int isAttack = int.Parse(jsonObject.GetField("isAttack").ToString());

            int index = (int)jsonObject.GetField("index").n;
            Vector3 source = DeSerializeJsonToVector3(jsonObject.GetField("t"));
            Vector3 skillTargetPos = DeSerializeJsonToVector3(jsonObject.GetField("skillTargetPos"));
            Quaternion skillTargetRot = DeSerializeJsonToQuaterion(jsonObject.GetField("skillTargetRot"));
            int playerSessId = (int)jsonObject.GetField("playerSessId").n;

            EnemyManager.OnEnemyUseSkill(enemyId, index, source, isAttack, skillTargetPos, skillTargetRot, playerSessId);
        }

        /// <summary>
        /// Empty, but it keeps slot 25 filled so that later commands keep their numbers. The
        /// payload is ignored.
        /// </summary>
        private static void OnEnemyIncHP(SocketIO.SocketIOEvent e)
        {
        }

        /// <summary>
        /// Empty, but it keeps slot 26 filled so that command 27 still reaches OnEnemyDamage.
        /// </summary>
        private static void OnEnemyDecHP(SocketIO.SocketIOEvent e)
        {
        }

        private static void OnEnemyDamage(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            // The same text-based bool.Parse as OnPlayerDamage: only "true" or "false" is
            // accepted.
            bool bCritical = bool.Parse(jsonObject.GetField("bCritical").ToString());

            int hp = int.Parse(jsonObject.GetField("hp").ToString());

            int decrease = int.Parse(jsonObject.GetField("decrease").ToString());

            // userIndex is text-parsed and passed last, after hp and decrease.
            int userIndex = int.Parse(jsonObject.GetField("userIndex").ToString());

            EnemyManager.OnEnemyDamage(enemyId, bCritical, hp, decrease, userIndex);
        }

        private static void OnEnemyKnockdown(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            // The motion fields match the player push handlers, but dir is passed first and there
            // is no player index.
            int pushedType = (int)jsonObject.GetField("pushedType").n;

            float speed = jsonObject.GetField("speed").f;

            float friction = jsonObject.GetField("friction").f;

            Vector3 dir = DeSerializeJsonToVector3(jsonObject.GetField("dir"));

            EnemyManager.OnEnemyKnockdown(enemyId, dir, pushedType, speed, friction);
        }

        private static void OnEnemyDead(SocketIO.SocketIOEvent e)
        {
                JSONObject jsonObject = e.data;
            int enemyId = (int)jsonObject.GetField("enemyId").n;

            EnemyManager.OnEnemyDead(enemyId);
        }
        #endregion

        #region Boss
        //--------------- Boss -----------------
        private static void OnWaveCleared(SocketIO.SocketIOEvent e)
        {
            // Although it sits in the Boss region, wave-cleared (command 30) forwards to
            // BattleManager.
            JSONObject jsonObject = e.data;

            int sessId = (int)jsonObject.GetField("sessId").n;

            BattleManager.OnWaveCleared(sessId);
        }

        private static void OnWaveActivated(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            // Command 31 forwards only sessId to BattleManager, the same as wave-cleared.
            int sessId = (int)jsonObject.GetField("sessId").n;

            BattleManager.OnWaveActivated(sessId);
        }


        private static void OnBossPositionArrived(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;
            // Boss handlers that read sessId pass it to EnemyManager rather than BattleManager.
            EnemyManager.OnBossPositionArrived(sessId);
        }


        private static void OnBossAppeared(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            EnemyManager.OnBossAppeared(sessId);
        }

        private static void OnBossPlayerAvoid(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;
            // bAvoid uses text-based bool.Parse, so it must be "true" or "false".
            bool bAvoid = bool.Parse(jsonObject.GetField("bAvoid").ToString());

            EnemyManager.OnBossPlayerAvoid(sessId, bAvoid);
        }

        private static void OnBossTargetChanged(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            // The field is spelled "currentAttakDir" on the wire. Both values must be integer
            // text.
            int currentAttakDir = int.Parse(jsonObject.GetField("currentAttakDir").ToString());
            int cameraInfoIndex = int.Parse(jsonObject.GetField("cameraInfoIndex").ToString());

            EnemyManager.OnBossTargetChanged(currentAttakDir, cameraInfoIndex);
        }


        private static void OnBossIdle(SocketIO.SocketIOEvent e)
        {
            // Command 36 carries no fields, and the payload is ignored.
            EnemyManager.OnBossIdle();
        }

        private static void OnBossPrepareAttack(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            // attackIndex is the only field read, and it is parsed from text.
            int attackIndex = int.Parse(jsonObject.GetField("attackIndex").ToString());

            EnemyManager.OnBossPrepareAttack(attackIndex);
        }

        private static void OnBossAttackReady(SocketIO.SocketIOEvent e)
        {
            // Command 38 is field-less.
            EnemyManager.OnBossAttackReady();
        }

        private static void OnBossUseSkill(SocketIO.SocketIOEvent e)
        {
            // Command 39 is field-less, and no skill index is read here.
            EnemyManager.OnBossUseSkill();
        }

        private static void OnBossGroggy(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            // The groggy flag arrives as an integer rather than a bool.
            int bGroggy = int.Parse(jsonObject.GetField("bGroggy").ToString());

            // Only 1 maps to true; any other value, such as 0 or 2, maps to false.
            EnemyManager.OnBossGroggy(bGroggy == 1 ? true : false);
        }

	private static void OnBossDamage(SocketIO.SocketIOEvent e)
	{
		// No enemy id or sessId is read. The wire names "hpDec" and "shieldDec" become decrease
		// and shieldDecrease.
		JSONObject jsonObject = e.data;

		bool isCritical = bool.Parse(jsonObject.GetField("bCritical").ToString());
		int hp = int.Parse(jsonObject.GetField("hp").ToString());
		// Here the shield is an integer parsed from text, so fractional text would throw.
		int shield = int.Parse(jsonObject.GetField("shield").ToString());
		int decrease = int.Parse(jsonObject.GetField("hpDec").ToString());
		int shieldDecrease = int.Parse(jsonObject.GetField("shieldDec").ToString());
		// The hit position comes from "damagePos" and is passed last.
		Vector3 localDamagePos = DeSerializeJsonToVector3(jsonObject.GetField("damagePos"));
		EnemyManager.OnBossDamage(isCritical, hp, shield, decrease, shieldDecrease, localDamagePos);
	}

        private static void OnBossDead(SocketIO.SocketIOEvent e)
        {
            // Command 42 is field-less.
            EnemyManager.OnBossDead();
        }

        private static void OnBossShield(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            // Shield values are parsed as floats with invariant-culture float.Parse, unlike the
            // integer shield in OnBossDamage.
            float shield = float.Parse(jsonObject.GetField("shield").ToString(), CultureInfo.InvariantCulture);
            float maxshield = float.Parse(jsonObject.GetField("maxShield").ToString(), CultureInfo.InvariantCulture);

            // Current and maximum shield are forwarded as a pair, current first.
            EnemyManager.OnBossShield(shield, maxshield);
        }

        private static void OnTrapActivate(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            // The JSON key is lowercase "trapNumber". It must be integer text.
            int TrapNumber = int.Parse(jsonObject.GetField("trapNumber").ToString());

            EnemyManager.OnTrapActivate(TrapNumber);
        }

        private static void OnTrapped(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            int sessId = (int)jsonObject.GetField("sessId").n;

            // The sessId goes to EnemyManager, as with the other boss and trap handlers.
            EnemyManager.OnTrapped(sessId);
        }

        private static void OnChangeStatus(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            // bEnemy chooses whether index refers to an enemy or a player slot. Both are read the
            // same way in OnStatusChangerDamage.
            bool bEnemy = jsonObject.GetField("bEnemy").b;
            int index = (int)jsonObject.GetField("index").n;
            // The number is truncated to int and then cast to the enum. C# does not check enum
            // casts, so 99 becomes (StatusChangerType)99 without an error.
            StatusChangerType type = (StatusChangerType)(int)jsonObject.GetField("type").n;
            // change is parsed from text with the invariant culture, while duration is read
            // through .f.
            float change = float.Parse(jsonObject.GetField("change").ToString(), CultureInfo.InvariantCulture);
            float duration = jsonObject.GetField("duration").f;

            BattleManager.OnChangeStatus(bEnemy, index, type, change, duration);
        }

        private static void OnStatusChangerDamage(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            bool bEnemy = jsonObject.GetField("bEnemy").b;
            int index = (int)jsonObject.GetField("index").n;
            StatusChangerType type = (StatusChangerType)(int)jsonObject.GetField("type").n;
            // The damage is cast from .n, so 7.6 arrives as 7.
            int damage = (int)jsonObject.GetField("damage").n;

            BattleManager.OnStatusChangerDamage(bEnemy, index, type, damage);
        }

        /// <summary>
        /// Empty, but it keeps slot 48 filled so that commands 49 to 51 keep their numbers. The
        /// payload is ignored.
        /// </summary>
        private static void OnHeartBeat(SocketIO.SocketIOEvent e)
        {
        }

        private static void OnPvPFinished(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;
            // The same "sessId" field, stored under the local name sessionId.
            int sessionId = (int)jsonObject.GetField("sessId").n;
            int playerIndex = (int)jsonObject.GetField("playerIndex").n;

            BattleManager.OnPvPFinished(sessionId, playerIndex);
        }

        private static void OnEmoji(SocketIO.SocketIOEvent e)
        {
            JSONObject jsonObject = e.data;

            int sessionId = (int)jsonObject.GetField("sessId").n;
            // playerSessId is read separately from sessId, and both are passed on with the emoji
            // type.
            int playerSessId = (int)jsonObject.GetField("playerSessId").n;
            // emojiType is cast from .n and forwarded unchanged.
            int emojiType = (int)jsonObject.GetField("emojiType").n;

            BattleManager.OnEmoji(sessionId, playerSessId, emojiType);
        }

        private static void OnTeamBattlePrepare(SocketIO.SocketIOEvent e) {
            JSONObject jsonObject = e.data;
            // Command 51, the last table entry. Only sessId is read.
            int sessionId = (int)jsonObject.GetField("sessId").n;
       
            Debug.Log("OnteambattlePrepare");
            BattleManager.OnTeamBattlePrepare(sessionId);

        }
        #endregion
    }
}

/*
 * Holds the battle's shared rosters as static lists (allies in Players, opponents in Enemies, the
 * PvP side in PvPPlayers) plus the boss and the two leaders, and answers side, lookup and alive
 * queries against them. GetOurForces and GetOppositiveForces pick a list from a unit's enemy and
 * PvP flags and the current PvP mode, so callers can work on a list without tracking sides
 * themselves. Camera helpers read the selected local player and its target from BattleManager to
 * place the camera pivot, choose a camera preset by distance and measure yaw angles. Clear and the
 * wave, pivot and target events reset the shared camera state between battles or waves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public static class CharActivities
    {
        static Player _leader = null;
        static Player _leaderPvP = null;
        public static List<SkillUser> Players = new List<SkillUser>();
        public static List<SkillUser> Enemies = new List<SkillUser>();
        public static List<SkillUser> PvPPlayers = new List<SkillUser>();
        public static Boss Boss;
        /// <summary>
        /// -1 means no camera preset is cached, so any computed preset index from 0 to 2 counts as
        /// a change.
        /// </summary>
        static int _cameraInfoIndex = -1;

        public static Player Leader
        {
            get { return _leader; }
            set { _leader = value; }
        }

        public static Player PvPLeader
        {
            get { return _leaderPvP; }
            set { _leaderPvP = value; }
        }

        static float _cameraRotation = 0f;
        static float _leftCameraRotationChangeTime = 3f;

        #region Camera

        /// <summary>
        /// In field battles the pivot goes on the player after victory or at the player–target
        /// midpoint while fighting, and stays put when there is no player or target; in other modes
        /// it is the mean of all Players plus the target when one exists.
        /// </summary>
        static void CalcCameraPivotPosition()
        {
            Player player = BattleManager.Instance.GetSelectedLocalPlayer();
            if (Sharing.IsFieldBattleMode)
            {
                if (BattleManager.Instance.State == BattleState.Victory)
                {
                    Transform cameraPivot = BattleManager.Instance.CameraPivot;
                    cameraPivot.position = player.Transform.position;
                }
                else if (player != null && player.Target != null)
                {
                    Transform cameraPivot = BattleManager.Instance.CameraPivot;
                    Vector3 pos1 = player.Transform.position;
                    Vector3 pos2 = player.Target.Transform.position;
                    // Example: a player at (0,0,0) and a target at (4,0,2) give a pivot of
                    // (2,0,1).
                    Vector3 pos = new Vector3((pos1.x + pos2.x) * 0.5f, (pos1.y + pos2.y) * 0.5f, (pos1.z + pos2.z) * 0.5f);
                    cameraPivot.position = pos;
                }
            }
            else
            {
                Transform cameraPivot = BattleManager.Instance.CameraPivot;
                Vector3 sum = Vector3.zero;

                int count = 0;
                for (int i = 0; i < Players.Count; ++i)
                {
                    sum += Players[i].Transform.position;
                    ++count;
                }
                // The target counts as one extra point in the average, e.g. players at (0,0,0) and
                // (2,0,0) with a target at (4,0,3) sum to (6,0,3) over 3, giving (2,0,1).
                if (player != null && player.Target != null)
                {
                    sum += player.Target.Transform.position;
                    ++count;
                }
                sum = sum / (float)count;
                cameraPivot.position = sum;
            }
        }
        #endregion

        /// <summary>
        /// In PvP mode a PvP-enemy unit belongs to PvPPlayers; outside it, enemies and PvP enemies
        /// share Enemies, and every other unit is in Players.
        /// </summary>
        public static List<SkillUser> GetOurForces(SkillUser unit)
        {
            if (Sharing.IsPvPMode && unit.IsPvPEnemy())
            {
                return PvPPlayers;
            }

            return unit.IsEnemy() ? Enemies : unit.IsPvPEnemy()? Enemies: Players;
        }

        /// <summary>
        /// Mirrors GetOurForces: in PvP mode the non-PvP-enemy side faces PvPPlayers and the
        /// PvP-enemy side faces Players; otherwise enemies, bosses and PvP enemies face Players and
        /// the rest face Enemies.
        /// </summary>
        public static List<SkillUser> GetOppositiveForces(SkillUser unit)
        {
            if (Sharing.IsPvPMode && !unit.IsPvPEnemy())
            {
                return PvPPlayers;
            }
            else if (Sharing.IsPvPMode && unit.IsPvPEnemy())
            {
                return Players;
            }

            return (unit.IsEnemy() || unit.IsBoss())? Players: unit.IsEnemy()? Players: unit.IsPvPEnemy()? Players: Enemies;
        }
        /// <summary>
        /// Only looks when at least three PvP players are listed, and returns the first of the
        /// first three with hitpoints above zero, or null when all three are down.
        /// </summary>
        public static SkillUser GetOnePvPPlayer()
        {
            if (PvPPlayers.Count < 3)
            {
                return null;
            }

            for (int i = 0; i < 3; ++i)
            {
                float hp = PvPPlayers[i].GetStatus(StatusType.Hitpoint);
                if(hp > 0)
                {
                    return PvPPlayers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// True as soon as any unit on the player's side is at half hitpoint ratio or below, e.g.
        /// 0.5 counts and 0.51 does not.
        /// </summary>
        public static bool IsOurForceHealAvailable(Player player)
        {
            List<SkillUser> list = GetOurForces(player);
            for(int i = 0; i < list.Count; ++i)
            {
                if(list[i].HitpointRatio <= 0.5f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The key compared depends on the mode: in PvP it is Definition.Index, otherwise the
        /// session id in NetworkInfo; the result is null when nothing matches.
        /// </summary>
        public static Player FindPlayer(int sessId)
        {
            if(Sharing.IsPvPMode)
            {
                if(Sharing.IsPvPMode)
                {
                    List<SkillUser> players = PvPPlayers;

                    for (int i = 0, size = players.Count; i < size; ++i)
                    {
                        // Entries are cast with as and dereferenced at once, so every entry is
                        // expected to be a Player.
                        Player player = players[i] as Player;
                        if (player.Definition.Index == sessId)
                        {
                            return player;
                        }
                    }
                }
            }else
            {
                if (Players != null)
                {
                    for (int i = 0, size = Players.Count; i < size; ++i)
                    {
                        Player player = Players[i] as Player;
                        if (player.Self.NetworkInfo.SessId == sessId)
                        {
                            return player;
                        }
                    }
                }
            }
            
            return null;
        }

        public static SkillUser FindEnemy(SkillUser enemy)
        {
            // Returns the listed entry equal to the argument under ==, or null when it is not in
            // Enemies.
            return Enemies.Find(e => e == enemy);
        }

        /// <summary>
        /// Leader and PvPLeader keep their values.
        /// </summary>
        public static void Clear()
        {
            _cameraInfoIndex = -1;
            Players.Clear();
            Enemies.Clear();
            PvPPlayers.Clear();
            Boss = null;
        }

        /// <summary>
        /// Alive here means the list is non-empty; hitpoints are not checked, so the result
        /// reflects list membership only.
        /// </summary>
        public static bool IsEnemiesAlive()
        {
            return Enemies.Count > 0;
        }

        public static bool IsPlayersAlive()
        {
            return Players.Count > 0;
        }

        public static bool IsPvPPlayersAlive()
        {
            return PvPPlayers.Count > 0;
        }

        /// <summary>
        /// Notifies each enemy of the death in list order.
        /// </summary>
        public static void EnemiesOtherSideDead(SkillUser dead)
        {
            for (int i = 0; i < Enemies.Count; ++i)
            {
                Enemies[i].OnOtherSideDead(dead);
            }
        }

        /// <summary>
        /// Each entry is cast to Enemy, so Enemies is expected to hold only Enemy instances here.
        /// </summary>
        public static void EnemiesMultiuserLeaderChange()
        {
            for (int i = 0; i < Enemies.Count; ++i)
            {
                Enemy enemy = Enemies[i] as Enemy;
                enemy.OnMultiuserLeaderChanged();
            }
        }

        /// <summary>
        /// Returns the first enemy flagged IsMiddleBoss, or null.
        /// </summary>
        public static Enemy GetMiddleBoss()
        {
            for(int i = 0; i < Enemies.Count; ++i)
            {
                Enemy enemy = Enemies[i] as Enemy;
                if(enemy.IsMiddleBoss)
                {
                    return enemy;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs one enemy that is both a middle boss and in its cut-scene state.
        /// </summary>
        public static bool IsMiddleBossCutScene()
        {
            for (int i = 0; i < Enemies.Count; ++i)
            {
                Enemy enemy = Enemies[i] as Enemy;
                if (enemy.IsMiddleBoss && enemy.IsMiddleBossCutScene)
                    return true;
            }
            return false;
        }

        public static bool IsThereMiddleBossCutScene()
        {
            return IsMiddleBossCutScene();
        }

        public static bool IsThereBoss()
        {
            return Boss != null;
        }

        /// <summary>
        /// Reads Boss directly, so call IsThereBoss first when a boss may be absent.
        /// </summary>
        public static bool IsBossAlive()
        {
            return Boss.GetStatus(StatusType.Hitpoint) > 0;
        }

        public static void EnemiesStartBattle()
        {
            for (int i = 0; i < Enemies.Count; ++i)
            {
                Enemies[i].StartBattle();
            }
        }

        /// <summary>
        /// Entries that are not Player reach the action as null because of the as cast.
        /// </summary>
        public static void DoPlayersWith(System.Action<Player> action)
        {
            for (int i = 0; i < Players.Count; ++i)
            {
                action(Players[i] as Player);
            }
        }

        /// <summary>
        /// Uses a direct cast, so a non-Player entry throws, and skips self by reference.
        /// </summary>
        public static void DoOtherPlayersWith(Player self, System.Action<Player> action)
        {
            for (int i = 0; i < Players.Count; ++i)
            {
                Player player = (Player)Players[i];
                if (player != self)
                {
                    action(player);
                }
            }
        }

        /// <summary>
        /// Starts at index 1, so Players[0] is not measured; distances are squared, so 36 and 9
        /// stand for 6 and 3 units, e.g. a farthest squared distance of 20 picks preset 1. Without
        /// a player or target the distances are taken from the world origin.
        /// </summary>
        static void AdjustCameraPositionBasedOnTargetAndFollowers()
        {
            Player player = BattleManager.Instance.GetSelectedLocalPlayer();

            Vector3 targetPos = player != null && player.Target != null ? player.Target.Transform.position : Vector3.zero;

            float maxSqrDist = 0f;

            for (int i = 1 ; i < Players.Count ; ++i)
            {
                float sqrDist = (targetPos - Players[i].Transform.position).sqrMagnitude;
                maxSqrDist = Mathf.Max(maxSqrDist, sqrDist);
            }

            int index = (maxSqrDist >= 36f) ? 2 : (maxSqrDist >= 9f) ? 1 : 0;

            // The preset is only requested when it differs from the cached index.
            if(_cameraInfoIndex != index)
            {
                OffsetFollowCamera.Instance.ChangeCameraInfo(OFCameraType.GameView, index, false);
            }
        }

        /// <summary>
        /// Snaps the pivot to the selected local player's position and rotation and clears the
        /// cached preset so the next check requests one.
        /// </summary>
        public static void OnWaveActivated()
        {
            Player player = BattleManager.Instance.GetSelectedLocalPlayer();
            Transform cameraPivot = BattleManager.Instance.CameraPivot;
            cameraPivot.position = player.Transform.position;
            cameraPivot.rotation = player.Transform.rotation;
            _cameraInfoIndex = -1;
        }

        /// <summary>
        /// Clears the cached preset and sets the rotation-change time back to 3.
        /// </summary>
        public static void OnCameraPivotChanged()
        {
            _cameraInfoIndex = -1;
            _leftCameraRotationChangeTime = 3f;
        }

        public static void OnTargetChanged()
        {
            _leftCameraRotationChangeTime = UnityEngine.Random.Range(2f, 4f);
        }

        public static void OnUpdate()
        {

        }

        /// <summary>
        /// Converts the player's position into the camera's local space and returns its yaw from
        /// Atan2(x, z) in degrees: 0 is straight ahead and positive is to the right, e.g. local
        /// (1,0,1) gives 45. With no player or target the point stays zero and the result is 0.
        /// </summary>
        static float GetAngleBetweenPlayerAndCamera(Transform camera)
        {
            Player player = BattleManager.Instance.GetSelectedLocalPlayer();
            Vector3 playerPosInCameraSpace = Vector3.zero;

            if (player != null && player.Target != null)
            {
                playerPosInCameraSpace = camera.InverseTransformPoint(player.Transform.position);
            }
            return Mathf.Atan2(playerPosInCameraSpace.x, playerPosInCameraSpace.z) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Same calculation as GetAngleBetweenPlayerAndCamera, applied to the target's position.
        /// </summary>
        static float GetAngleBetweenEnemyAndCamera(Transform camera)
        {
            Player player = BattleManager.Instance.GetSelectedLocalPlayer();
            Vector3 enemyPosInCameraSpace = Vector3.zero;

            if (player != null && player.Target != null)
            {
                enemyPosInCameraSpace = camera.InverseTransformPoint(player.Target.Transform.position);
            }
            return Mathf.Atan2(enemyPosInCameraSpace.x, enemyPosInCameraSpace.z) * Mathf.Rad2Deg;
        }
    }
}

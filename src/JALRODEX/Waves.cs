/*
 * Runs the sequence of enemy waves for one stage as a scene singleton. Load reads every wave
 * definition for a normal or infinity stage and merges the enemy and trap needs into shared load
 * lists. StartLoadResources then fills the object pools through a coroutine, one step per frame,
 * and reports progress in LoadInfo. Each Activate moves to the next wave, spawns its enemies or
 * boss and places the players. Enemies with a spawn delay are kept in a list, and Update holds
 * back the wave while the earliest of them is still delayed. Calls must go Load, then
 * StartLoadResources, then Activate once per wave.
 */
namespace JALRODEX
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class Waves : MonoBehaviour
    {
        /// <summary>
        /// Only sets the starting capacity of the merged enemy load list; it does not cap its size.
        /// </summary>
        private const int MaxEnemyLoadListCount = 32;
        /// <summary>
        /// Upper bound on both the per-index pool count in the merged load lists and on
        /// MaxMonsterCount.
        /// </summary>
        private const int MaxEnemyLoadInfoCount = 10;
        private static Waves _instance;
        /// <summary>
        /// Used to size the damage pool (outside raids) and most status-effect particle pools.
        /// </summary>
        private int _maxMonsterCount = 10;
        private Wave[] _waves;
        private List<WaveLoadInfo> _enemyLoadList;
        private List<WaveLoadInfo> _trapLoadList;
        private LoadInformation _loadInfo;
        private Wave _wave;
        /// <summary>
        /// Counts waves already activated. The active wave sits at index _currentWaveIndex - 1.
        /// </summary>
        private int _currentWaveIndex;
        /// <summary>
        /// Set while loading enemy resources when a load entry is a boss; only the last boss
        /// created is kept.
        /// </summary>
        private Boss _boss;

        /// <summary>
        /// True when at least one enemy in the current wave has a spawn delay. It suppresses the
        /// players' initial look-at and gates Update.
        /// </summary>
        private bool _isEnemiesDelayActivate;
        /// <summary>
        /// The enemy in the current wave with the smallest SpawnDelayTime. Update and
        /// IsFirstSpawnDelaying watch its IsUpdateDelayed.
        /// </summary>
        private Enemy _firstSpawnEnemy;
        /// <summary>
        /// Enemies of the current wave created with a spawn delay; entries leave through
        /// DeleteDelayedEnemy or the Clear calls.
        /// </summary>
        private List<Enemy> _delaySpawnEnemies;

        /// <summary>
        /// Formation offsets by player slot. They are rotated by the leader's facing in
        /// PositionPlayers, so at most three players can be placed. Slot 0 is the leader itself.
        /// </summary>
        public static readonly Vector3[] PlayerPositionOffsets = new[]
        {
            Vector3.zero,
            new Vector3(2.0f, 0.0f, -1.0f),
            new Vector3(-2.0f, 0.0f, -2.0f),
        };

        public static Waves Instance
        {
            get
            {
                return _instance;
            }
        }

        public int MaxMonsterCount
        {
            get
            {
                return this._maxMonsterCount;
            }

            // Caps the value at MaxEnemyLoadInfoCount: setting 23 stores 10, while values below 10
            // are kept as given.
            set
            {
                if(value >= MaxEnemyLoadInfoCount)
                {
                    this._maxMonsterCount = MaxEnemyLoadInfoCount;
                }
                else
                    this._maxMonsterCount = value;
            }
        }

        public LoadInformation LoadInfo
        {
            get
            {
                return this._loadInfo;
            }
        }

        public bool IsWaveLeft
        {
            get
            {
                // Stays true until Activate has been called once for every wave.
                return this._currentWaveIndex < this._waves.Length;
            }
        }

        public int CurrentWaveIndex
        {
            get
            {
                return this._currentWaveIndex;
            }
        }

        public int WaveLength
        {
            get
            {
                return this._waves.Length;
            }
        }

        public Wave[] All
        {
            get
            {
                return this._waves;
            }
        }

        public Vector3 CurrentWavePlayerPostion
        {
            get
            {
                // Valid only after the first Activate; before it the index is -1 and the access
                // throws.
                return this._waves[this._currentWaveIndex - 1].PlayerPosition;
            }
        }

        public Vector3[] CurrentWaveFormation
        {
            get
            {
                return this._waves[this._currentWaveIndex - 1].FormationPositon;
            }
        }

        private void Awake()
        {
            this.useGUILayout = false;
            // The last Waves instance to awake becomes the singleton, and OnDestroy clears it
            // again.
            _instance = this;
            this._delaySpawnEnemies = new List<Enemy>();
        }

        private void Update()
        {
            if(this._wave != null)
            {
                // While the first delayed enemy is still waiting, the wave is not updated at all.
                if(this._isEnemiesDelayActivate && this._firstSpawnEnemy != null && this._firstSpawnEnemy.IsUpdateDelayed)
                    return;

                this._wave.OnUpdate();
            }
        }

        private void OnDestroy()
        {
            if(this._waves != null)
            {
                for(int i = 0; i < this._waves.Length; i++)
                {
                    // Each wave gets its own OnDestroy before the array is dropped.
                    this._waves[i].OnDestroy();
                }

                this._waves = null;
            }

            if(this._enemyLoadList != null)
            {
                this._enemyLoadList.Clear();
                this._enemyLoadList = null;
            }

            if(this._trapLoadList != null)
            {
                this._trapLoadList.Clear();
                this._trapLoadList = null;
            }

            this._wave = null;

            // No null check is needed here because Awake always creates this list.
            this._delaySpawnEnemies.Clear();

            _instance = null;
        }

        /// <summary>
        /// Merges one wave's load entries into the shared list. Each index keeps the largest count
        /// seen in any single wave, not the sum, capped at MaxEnemyLoadInfoCount. Example: index 7
        /// with count 4 in wave 1 and 12 in wave 2 ends at 10. New entries are fresh WaveLoadInfo
        /// objects, so the merged list shares no entries with the per-wave lists.
        /// </summary>
        private void SetLoadList(List<WaveLoadInfo> waveLoadList, List<WaveLoadInfo> wavesLoadList)
        {
            for(int j = 0; j < waveLoadList.Count; j++)
            {
                WaveLoadInfo info = waveLoadList[j];

                WaveLoadInfo loadedInfo = wavesLoadList.Find(wave => wave.Index == info.Index);
                if(loadedInfo == null)
                {
                    WaveLoadInfo loadInfo = new WaveLoadInfo(info.Index);
                    loadInfo.Count = info.Count;
                    //몬스터가 최대로 소환할 수 있는 수를 제한
                    if(loadInfo.Count > MaxEnemyLoadInfoCount)
                    {
                        loadInfo.Count = MaxEnemyLoadInfoCount;
                    }
                    wavesLoadList.Add(loadInfo);
                }
                else
                {
                    loadedInfo.Count = Mathf.Max(loadedInfo.Count, info.Count);
                    if(loadedInfo.Count > MaxEnemyLoadInfoCount)
                        loadedInfo.Count = MaxEnemyLoadInfoCount;
                }
            }
        }

        public bool Load(int stageIndex)
        {
            // Infinity dungeon stages use their own table; both paths end in LoadInternal with
            // that stage's wave ids.
            if(StageHelper.IsInfinityDungeon(stageIndex))
            {
                return this.LoadInfinityWave(stageIndex);
            }

            return this.LoadNormalWave(stageIndex);
        }

        private bool LoadNormalWave(int stageIndex)
        {
            var stageData = Tables.Instance.GetStage(stageIndex);
            if(stageData == null)
                return false;

            int loadLength = stageData.Waves.Length;
            int[] waveLoadList = stageData.Waves;

            return this.LoadInternal(loadLength, waveLoadList);
        }

        private bool LoadInfinityWave(int stageIndex)
        {
            var stageData = Tables.Instance.GetInfinityDungeon(stageIndex);
            if(stageData == null)
                return false;

            int loadLength = stageData.Waves.Length;
            int[] waveLoadList = stageData.Waves;

            return this.LoadInternal(loadLength, waveLoadList);
        }

        /// <summary>
        /// Builds every Wave from the text asset at Definitions/Waves/ followed by the wave id. It
        /// returns false as soon as any read fails, which leaves _waves partly filled. After a
        /// successful read, the reader is closed before the next wave opens.
        /// </summary>
        private bool LoadInternal(int waveCount, int[] waveList)
        {
            this._waves = new Wave[waveCount];
            if(this._waves == null)
                return false;

            this._enemyLoadList = new List<WaveLoadInfo>(MaxEnemyLoadListCount);
            if(this._enemyLoadList == null)
                return false;

            this._trapLoadList = new List<WaveLoadInfo>();
            if(this._trapLoadList == null)
                return false;

            // Reset first so that a stage with no enemies ends with 0.
            this.MaxMonsterCount = 0;
            for(int i = 0; i < this._waves.Length; ++i)
            {
                this._waves[i] = new Wave();
                if(this._waves[i] == null)
                    return false;

                string stagePath = "Definitions/Waves/" + waveList[i];

                StringReader stringReader = IOHelper.StringReaderFromTextAsset(stagePath);
                if(stringReader == null)
                    return false;

                if(!this._waves[i].Read(stringReader, false))
                {
                    stringReader.Close();
                    return false;
                }

                stringReader.Close();
            }

            int iter;
            for(iter = 0; iter < this._waves.Length; ++iter)
            {
                Wave wave = this._waves[iter];

                // The merged lists must be built before ClearLoadInfo below runs on each wave.
                this.SetLoadList(wave.EnemyLoadList, this._enemyLoadList);
                this.SetLoadList(wave.TrapLoadList, this._trapLoadList);
            }

            // Per wave, the raw counts of all enemy entries are summed and the largest total is
            // kept. The setter then caps it: totals of 6 and 14 give 14, stored as 10.
            int maxEnemyCountInWave = 0;
            for(iter = 0; iter < this._waves.Length; ++iter)
            {
                int enemyCountInWaves = 0;
                for(int i = 0; i < this._waves[iter].EnemyLoadList.Count; i ++)
                {
                    enemyCountInWaves += this._waves[iter].EnemyLoadList[i].Count;
                }

                if(maxEnemyCountInWave < enemyCountInWaves)
                    maxEnemyCountInWave = enemyCountInWaves;
            }
            this.MaxMonsterCount = maxEnemyCountInWave;

            for(iter = 0; iter < this._waves.Length; ++iter)
            {
                this._waves[iter].ClearLoadInfo();
            }

            return true;
        }

        public void StartLoadResources()
        {
            // The extra 2 are the damage step and the particle step, each of which bumps LoadCount
            // once. For example, 3 enemy entries and 1 trap entry give TotalLoad 6.
            this._loadInfo.TotalLoad = this._enemyLoadList.Count + this._trapLoadList.Count + 2;
            this.StartCoroutine(this.LoadResources());
        }

        public void Activate()
        {
            // Selects the wave before incrementing, which is why the CurrentWave properties
            // subtract one. IsWaveLeft must be true beforehand.
            this._wave = this._waves[this._currentWaveIndex];
            this._currentWaveIndex++;

            // Enemies are activated before players because ActivatePlayers reads
            // _isEnemiesDelayActivate, which ActivateEnemies sets.
            this.ActivateEnemies();
            this.ActivatePlayers();

            this._wave.Activate();
        }

        private void ActivateEnemies()
        {
            // 인게임시 적들이 2차원 회전연속 돌기로 최초 로딩시 어떤 방향으로 바라볼지 설정
            EnemyManager.Instance.FirstLookAtPosition = CurrentWavePlayerPostion;

            this._isEnemiesDelayActivate = false;
            this._delaySpawnEnemies.Clear();

            // Add Enemies
            if(CharHelper.IsBoss(this._wave.Enemies[0].Index))
            {
                this._boss.Activate(this._wave.Enemies[0].Position,
                                    Sharing.RaidInformation.bossLevel,
                                    Sharing.RaidInformation.bossMaxHp,
                                    Sharing.RaidInformation.bossRemainHp);
            }
            else
            {
                // Starts at infinity so the first created enemy always becomes _firstSpawnEnemy.
                // Because the comparison is strict, the earliest enemy wins ties.
                float minDelayTime = Mathf.Infinity;

                for(int i = 0; i < this._wave.Enemies.Length; i++)
                {
                    Enemy enemy = EnemyManager.Instance.CreateEnemy(this._wave.Enemies[i]);

                    if(enemy == null)
                    {
                        Debug.Log("Don't Create Enmey : Waves.cs");
                        // Stops at the first enemy that cannot be created, so later entries in
                        // this wave are not spawned.
                        return;
                    }

                    var isDelaySpawn = enemy.HasSpawnDelayTime();
                    //생성만 하는 몬스터들이 출동하기전 비주얼 "?" 처리 확인후 업데이터 비활성화
                    //업데이트를 끄위해서는 해당 몬스터의 업데이트들을 끈후.. 몇가지 처리를 해야한다.
                    if(isDelaySpawn)
                    {
                        // The OR keeps the flag true once any delayed enemy is found.
                        this._isEnemiesDelayActivate |= isDelaySpawn;
                        this._delaySpawnEnemies.Add(enemy);
                    }

                    //최초 출동하는 몹들을 찾기 위해서
                    if(minDelayTime > enemy.SpawnDelayTime)
                    {
                        minDelayTime = enemy.SpawnDelayTime;
                        this._firstSpawnEnemy = enemy;
                    }
                }
            }
        }

        private void ActivateTraps()
        {
            for(int i = 0; i < this._wave.Traps.Length; i++)
            {
                Trap trap = this._wave.Traps[i];
            }
        }

        private void PositionPlayers()
        {
            // The leader is warped to the wave's player position, which also becomes formation
            // slot 0.
            Player playerBase = CharActivities.Players[0] as Player;
            playerBase.NavAgent.Warp(this._wave.PlayerPosition);
            this._wave.FormationPositon[0] = this._wave.PlayerPosition;

            // In team battle only the leader is moved; other players and their formation slots
            // stay as they were.
            if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle)
            {
                return;
            }

            SkillUser target = playerBase.Target;

            for(int i = 1; i < CharActivities.Players.Count; i++)
            {
                Player player = CharActivities.Players[i] as Player;

                // Each offset is turned by the leader's rotation. With the leader rotated 180
                // degrees about Y, offset (2, 0, -1) becomes (-2, 0, 1) relative to the wave
                // position.
                this._wave.FormationPositon[i] = this._wave.PlayerPosition +
                                                 playerBase.Transform.rotation *
                                                 PlayerPositionOffsets[i];

                player.NavAgent.Warp(this._wave.FormationPositon[i]);
            }
        }

        private void ActivatePlayers()
        {
            this.PositionPlayers();

            Player firstPlayer = CharActivities.Players[0] as Player;
            // If any enemy is still waiting to spawn, no player turns toward a target yet.
            if(this._isEnemiesDelayActivate == false)
            {
                firstPlayer.LookAtTargetImmediately();
            }

            SkillUser target = firstPlayer.Target;
            for(int i = 1; i < CharActivities.Players.Count; i++)
            {

                var player = CharActivities.Players[i] as Player;
                if(this._isEnemiesDelayActivate == false)
                {
                    // Followers take the leader's current target before facing it.
                    player.Target = target;
                    player.LookAtTargetImmediately();
                }
            }

            
            // Starts boss-battle handling whenever a boss is present in the character registry.
            if(CharActivities.Boss != null)
            {
                BattleManager.Instance.OnBossBattleStarted();
            }
        }

        /// <summary>
        /// False whenever no delayed enemy exists; otherwise it reports whether the first delayed
        /// enemy is still paused.
        /// </summary>
        public bool IsFirstSpawnDelaying()
        {
            if(this._isEnemiesDelayActivate && this._firstSpawnEnemy != null)
            {
                var isDelaying = this._firstSpawnEnemy.IsUpdateDelayed;
                return isDelaying;
            }

            return false;
        }

        public void Revival()
        {
            // Only places the players again; the enemies and the wave's progress are left as they
            // are.
            PositionPlayers(); //캐릭터 재 배치.

        }

        public void StartBattleForDelayedEnemies()
        {
            for(int i = 0; i < this._delaySpawnEnemies.Count; i++)
            {
                Enemy enemy = this._delaySpawnEnemies[i];

                // Each enemy gets DeleteDelayedEnemy as its callback, which removes it from the
                // delayed list.
                enemy.OnAfterLazyActivate = DeleteDelayedEnemy;
                enemy.StartBattle();
            }

        }

        /// <summary>
        /// Removing an enemy that is not in the list has no effect.
        /// </summary>
        public void DeleteDelayedEnemy(Enemy enemy)
        {
            if(!this._delaySpawnEnemies.Remove(enemy))
            {
            }

        }

        /// <summary>
        /// Only enemies with a pool-return callback are returned and deactivated; the list is then
        /// emptied for all of them.
        /// </summary>
        public void DeleteAllDelayedEnemy()
        {
            for(int i = 0; i < this._delaySpawnEnemies.Count; i++)
            {
                Enemy enemy = this._delaySpawnEnemies[i];
                if(enemy.callOnPoolObjectReturn != null)
                {
                    enemy.callOnPoolObjectReturn(enemy);
                    enemy.gameObject.SetActive(false);
                }
            }

            if(this._delaySpawnEnemies != null)
                this._delaySpawnEnemies.Clear();

        }

        public bool IsDelayedEnemiesRemain()
        {
            return(this._delaySpawnEnemies.Count > 0);
        }

        /// <summary>
        /// Triggers the delayed enemy with the smallest RemainSpawnDelayTime, with the earliest in
        /// the list winning ties. It does nothing when the list is empty.
        /// </summary>
        public void SpawnNextEnemy()
        {
            if(this._delaySpawnEnemies == null)
                return;

            if(this._delaySpawnEnemies.Count == 0)
                return;

            Enemy firstSpawnEnemy = this._delaySpawnEnemies[0];
            for(int i = 1; i < this._delaySpawnEnemies.Count; i++)
            {
                if(firstSpawnEnemy.RemainSpawnDelayTime > this._delaySpawnEnemies[i].RemainSpawnDelayTime)
                    firstSpawnEnemy = this._delaySpawnEnemies[i];
            }

            firstSpawnEnemy.OnSetSpawn();
        }

        /// <summary>
        /// Triggers every delayed enemy; this method itself leaves the list as it is.
        /// </summary>
        public void SpawnAllEnemy()
        {
            if(this._delaySpawnEnemies == null)
                return;

            if(this._delaySpawnEnemies.Count == 0)
                return;

            for(int i = 0; i < this._delaySpawnEnemies.Count; i++)
            {
                this._delaySpawnEnemies[i].OnSetSpawn();
            }
        }

        public void OnWaveCleared()
        {
            this._wave.OnFinish();
        }

        public void ActivateTrap(int number)
        {
            if(_wave != null)
            {
                _wave.ActivateTrap(number);
            }
        }

        /// <summary>
        /// True only when the given array has the same number of entries as the merged enemy load
        /// list and contains every merged index.
        /// </summary>
        public bool CheckEnemy(int[] enemies)
        {
            //적의 숫자가 다르면 다른 맵.
            if(enemies.Length != this._enemyLoadList.Count)
                return false;

            //블러온 몬스터가 같은지 확인.
            for(int i = 0; i < this._enemyLoadList.Count; i++)
            {
                int enemyIndexForLoad = this._enemyLoadList[i].Index;

                //enemyIndexForLoad 가 enemies 에 포함되어 있지 않다면 다른 맵.
                int index = Array.Find(enemies, e => e == enemyIndexForLoad);
                // Array.Find returns 0 when nothing matches, so a result of 0 counts as missing.
                if(index == 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the values, each followed by a comma and space; [1, 2] gives "1, 2, ".
        /// </summary>
        private string OutputArray(int[] array)
        {
            string outputString = string.Empty;
            for(int i = 0; i < array.Length; i++)
            {
                outputString += array[i].ToString();
                outputString += ", ";
            }
            return outputString;
        }

        /// <summary>
        /// LoadCount acts as one cursor over both lists. It first walks the enemy entries one per
        /// frame, then the trap entries offset by the enemy count, and then runs the remaining
        /// steps in the same frame. A failed enemy or trap step quits the app. The merged enemy
        /// list is released when loading finishes.
        /// </summary>
        private System.Collections.IEnumerator LoadResources()
        {
            while(this._loadInfo.LoadCount < this._enemyLoadList.Count)
            {
                if(!this.LoadResourcesForEnemies())
                {
                    AppHelper.Quit();
                    yield break;
                }

                yield return null;
            }

            int accumulatedCount = this._enemyLoadList.Count + this._trapLoadList.Count;
            while(this._loadInfo.LoadCount < accumulatedCount)
            {
                if(!this.LoadResourcesForTraps())
                {
                    AppHelper.Quit();
                    yield break;
                }

                yield return null;
            }
            if(!this.LoadResourcesForTrapMarkers())
                yield break;
            if(!this.LoadResourcesForDamage())
                yield break;
            if(!this.LoadResourcesForParticles())
                yield break;

            this._enemyLoadList.Clear();
            this._enemyLoadList = null;
        }

        private bool LoadResourcesForEnemies()
        {
            // Indexes the enemy list directly with LoadCount, which is valid only while it is
            // below the list's length.
            WaveLoadInfo loadInfo = this._enemyLoadList[this._loadInfo.LoadCount];

            TRCharFoundation enemyCharacterData = null;
            if(CharHelper.IsBoss(loadInfo.Index))
            {
                // A boss entry creates the boss object instead of an enemy pool.
                this._boss = Boss.Create(loadInfo.Index);
                if(this._boss == null)
                    return false;
            }
            else
            {
                // The enemy pool is sized by the merged count for this index, which is already
                // capped at 10.
                enemyCharacterData = Tables.Instance[TableType.Enemy].Get(loadInfo.Index) as TRCharFoundation;
                
                float ratio = 2f;
                float loadCount = loadInfo.Count;
                //최대 몬스터 숫자가 매직넘버. 이 수만큼 몬스터를 미리 로딩을 시킬 필요가 없습니다. 임시로 강제 .
                if(!EnemyPool.Instance.LoadEnemy(
                                                 ObjectPoolHelper<Enemy>.CreatePoolTarget.Unit,
                                                 enemyCharacterData.Index,
                                                 enemyCharacterData.Path,
                                                 (int)Mathf.Floor(loadCount),
                                                 enemyCharacterData))
                    return false;
            }
            this._loadInfo.LoadCount++;

            return true;
        }

        private bool LoadResourcesForTraps()
        {
            // Subtracting the enemy count turns the shared cursor into a trap list index.
            WaveLoadInfo loadInfo = this._trapLoadList[this._loadInfo.LoadCount - this._enemyLoadList.Count];

            TRTrap trapData = Tables.Instance.GetTrap(loadInfo.Index);
            if(trapData == null)
            {
                AppHelper.Quit("Could not find TRTrap: " + loadInfo.Index);
                return false;
            }

            // Each trap's particle pool is sized by that trap's merged count.
            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           trapData.ParticleName,
                                           loadInfo.Count))
            {
                AppHelper.Quit();
                return false;
            }

            this._loadInfo.LoadCount++;

            return true;
        }

        private bool LoadResourcesForTrapMarkers()
        {
            return true;
        }

        private bool LoadResourcesForDamage()
        {
            int count = 0;

            // Raids use a fixed pool of 50; other modes use the largest single-wave enemy total.
            if(Sharing.GetCurrentGamePlayMode() == GamePlayMode.Raid)
            {
                count = 50;
            }
            else
                count = this._maxMonsterCount;

            if(!DamagePool.Instance.Load(
                                         ObjectPoolHelper<Damage>.CreatePoolTarget.DamageFont,
                                         "Damage",
                                         count))
            {
                AppHelper.Quit("Could not load Damages: " + count);
                return false;
            }

            this._loadInfo.LoadCount++;

            return true;
        }

        /// <summary>
        /// Loads the status and hit effect pools, each sized by _maxMonsterCount except the healing
        /// effect, which has 3. Loading stops and the app quits at the first failure. LoadCount
        /// rises only once, for the whole step.
        /// </summary>
        private bool LoadResourcesForParticles()
        {
            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_unbeat",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_bleeding",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_burn",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_stun",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_poison",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "ef_slow",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_silence",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }
            
            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_restrict",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Sp004_skill1_healing",
                                           3))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Bloodsuck_FX",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Bloodsuck_Hit",
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            //스폰 장판 전용 Effect
            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           Enemy.DelayEnemySpawnEffectName,
                                           this._maxMonsterCount))
            {
                AppHelper.Quit();
                return false;
            }

            this._loadInfo.LoadCount++;

            return true;
        }

        /// <summary>
        /// A static version for PvP that sizes each effect pool by the party length. It does not
        /// touch LoadCount, so no Waves instance is needed.
        /// </summary>
        public static bool LoadResourcesForParticlesForPvPMode()
        {
            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_unbeat",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_bleeding",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_burn",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_stun",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_poison",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "ef_slow",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_restrict",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_silence",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Sp004_skill1_healing",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Bloodsuck_FX",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Bloodsuck_Hit",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the damage pool sized by party length, and then the same status-effect pools as
        /// the particle method, also sized by party length.
        /// </summary>
        public static bool LoadResourcesForDamageForPvPMode()
        {
            if(!DamagePool.Instance.Load(
                                         ObjectPoolHelper<Damage>.CreatePoolTarget.DamageFont,
                                         "Damage",
                                         Sharing.Party.Length))
            {
                AppHelper.Quit("Could not load Damages: " + Sharing.Party.Length * 3);
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_unbeat",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_bleeding",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_burn",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_restrict",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_stun",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "ef_slow",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_poison",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Eff_stat_silence",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Sp004_skill1_healing",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Bloodsuck_FX",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            if(!ParticlePool.Instance.Load(
                                           ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect,
                                           "Bloodsuck_Hit",
                                           Sharing.Party.Length))
            {
                AppHelper.Quit();
                return false;
            }

            return true;
        }
    }
}

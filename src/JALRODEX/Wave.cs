/*
 * Loads one wave from a line-based text asset or from XML: the player start, the enemy records
 * and, in the text format only, the traps. While reading, it builds load lists that total how many
 * of each enemy and trap definition index the wave needs, with extra counts for emitter spawns, so
 * assets can be loaded ahead and the lists dropped with ClearLoadInfo. In editor mode only the
 * header values are read. After a non-editor read, Activate starts the traps, and OnUpdate,
 * OnFinish and OnDestroy pass the call on to each trap.
 */
using System.Xml;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// One load-list entry: a definition index and how many instances the wave needs. Count starts
	/// at 1 because an entry is created on the first occurrence of its index.
	/// </summary>
	public class WaveLoadInfo
	{
		public int	Index;
		public int	Count;

		public WaveLoadInfo(int index)
		{
			Index	= index;
			Count	= 1;
		}
	}

	public class Wave
	{
		private Vector3			_playerPosition;
		private Vector3[]		_formationPosition = new Vector3[MaxFormationCount];
		private WaveEnemy[]		_enemies;
		private Trap[]			_traps;

		/// <summary>
		/// Null until a non-editor read fills it and again after ClearLoadInfo.
		/// </summary>
		private List<WaveLoadInfo>	_enemyLoadList;
		private List<WaveLoadInfo>	_trapLoadList;

		private const int			MaxFormationCount = 3;
		private const int			MaxEnemyLoadListCount = 32;

		public Vector3 PlayerPosition
		{
			get { return _playerPosition; }
		}

		public Vector3[] FormationPositon
		{
			get { return _formationPosition; }
			set { _formationPosition = value; }
		}
		
		public WaveEnemy[] Enemies
		{
			get { return _enemies; }
		}
		
		public Trap[] Traps
		{
			get { return _traps; }
		}

		public List<WaveLoadInfo> EnemyLoadList
		{
			get { return _enemyLoadList; }
		}

		public List<WaveLoadInfo> TrapLoadList
		{
			get { return _trapLoadList; }
		}

		private WaveEnemy ReadWaveEnemy(XmlReader reader, bool bEditor)
		{
			WaveEnemy we = new WaveEnemy();
			if (we == null)
				return null;

			if (!we.Read(reader, bEditor))
				return null;

			return we;
		}

		private WaveEnemy ReadWaveEnemy(TextReader reader, bool bEditor)
		{
			WaveEnemy we = new WaveEnemy();
			if (we == null)
				return null;

			if (!we.Read(reader, bEditor))
				return null;

			return we;
		}

		private Trap ReadTrap(TextReader reader)
		{
			Trap trap = new Trap();
			if (trap == null)
				return null;

			if (!trap.Read(reader))
				return null;

			return trap;
		}

		/// <summary>
		/// Resets the running enemy count in Enemy before the traps start. Expects _traps from a
		/// non-editor Read.
		/// </summary>
		public void Activate()
		{
			Enemy.ResetAccumulatedEnemyCount();

			for (int i = 0; i < _traps.Length; ++i)
				_traps[i].Start();
		}

		public void OnUpdate()
		{
			if (_traps != null)
			{
				for (int i = 0; i < _traps.Length; ++i)
					_traps[i].OnUpdate();
			}
		}

		public void OnFinish()
		{
			if (_traps != null)
			{
				for (int i = 0; i < _traps.Length; ++i)
					_traps[i].OnFinish();
			}
		}

		public void OnDestroy()
		{
			if (_traps != null)
			{
				for (int i = 0; i < _traps.Length; ++i)
					_traps[i].OnDestroy();
			}
		}

		/// <summary>
		/// Trap numbers are file positions assigned in Read, so number 2 triggers the third trap
		/// read. A number that matches no trap does nothing.
		/// </summary>
		public void ActivateTrap(int number)
		{
			for (int i = 0; i < _traps.Length; ++i)
			{
				if (_traps[i].Number == number)
					_traps[i].OnActivated();
			}
		}

		/// <summary>
		/// Reads the fields in this order: player position, enemy count, enemy records, trap count,
		/// trap records. It returns false at the first parse failure, and fields read before that
		/// point stay overwritten.
		/// </summary>
		public bool Read(TextReader reader, bool bEditor)
		{
			int	count = 0;

			if (!Vector3Helper.Read(reader, "Wave::_playerPosition", ref _playerPosition))
				return false;

			if (!IOHelper.Read<int>(reader, "Wave::<count>", ref count))
				return false;

			if (!bEditor)
			{
				_enemies = new WaveEnemy[count];
				if (_enemies == null)
					return false;

				// A wave with no enemies is rejected.
				if (count == 0)
					return false;

				_enemyLoadList = new List<WaveLoadInfo>(MaxEnemyLoadListCount);
				if (_enemyLoadList == null)
					return false;

				for (int i = 0; i < _enemies.Length; ++i)
				{
					_enemies[i] = ReadWaveEnemy(reader, bEditor);
					if (_enemies[i] == null)
						return false;

					WaveEnemy enemy = _enemies[i];
					AddEnemyToLoadList(enemy);
					AddSpawnEnemyToLoadList(enemy);
				}
			}

			int trapCount = 0;

			// A missing or unreadable trap count means no traps rather than a failure.
			if (!IOHelper.Read<int>(reader, "Wave::<trapCount>", ref trapCount))
				trapCount = 0;

			if (!bEditor)
			{
				_traps = new Trap[trapCount];
				if (_traps == null)
					return false;

				_trapLoadList = new List<WaveLoadInfo>();
				if (_trapLoadList == null)
					return false;

				for (int i = 0; i < _traps.Length; ++i)
				{
					_traps[i] = ReadTrap(reader);
					if (_traps[i] == null)
						return false;

					Trap trap = _traps[i];
					trap.Number = i;

					// Groups traps by definition index, so three traps with index 5 give one entry
					// with Count 3.
					WaveLoadInfo info = _trapLoadList.Find(t => t.Index == trap.Definition.Index);
					if (info == null)
						_trapLoadList.Add(new WaveLoadInfo(trap.Definition.Index));
					else
						info.Count++;
				}
			}

			return true;
		}

		/// <summary>
		/// Reads the Wave, PlayerPosition and EnemyCount elements, then the enemy records. Traps
		/// are not read, and zero enemies is accepted here.
		/// </summary>
		public bool ReadXML(XmlReader reader, bool bEditor)
		{
			int	count = 0;

			reader.ReadStartElement("Wave");

			reader.ReadStartElement("PlayerPosition");
			if (!IOHelper.ReadXML(reader, "Wave::_playerPosition", ref _playerPosition))
				return false;
			reader.ReadEndElement();

			reader.ReadStartElement("EnemyCount");
			if (!IOHelper.ReadXML<int>(reader, "Wave::<count>", ref count))
				return false;
			reader.ReadEndElement();

			if (!bEditor)
			{
				_enemies = new WaveEnemy[count];
				if (_enemies == null)
					return false;

				_enemyLoadList = new List<WaveLoadInfo>(MaxEnemyLoadListCount);
				if (_enemyLoadList == null)
					return false;

				for (int i = 0; i < _enemies.Length; ++i)
				{
					_enemies[i] = ReadWaveEnemy(reader, bEditor);
					if (_enemies[i] == null)
						return false;

					WaveEnemy enemy = _enemies[i];
					AddEnemyToLoadList(enemy);
					AddSpawnEnemyToLoadList(enemy);
				}
			}

			return true;
		}

		/// <summary>
		/// After this call, EnemyLoadList and TrapLoadList return null.
		/// </summary>
		public void ClearLoadInfo()
		{
			if (_enemyLoadList != null)
			{
				_enemyLoadList.Clear();
				_enemyLoadList = null;
			}

			if (_trapLoadList != null)
			{
				_trapLoadList.Clear();
				_trapLoadList = null;
			}
		}

		/// <summary>
		/// Adds one to the entry for this Index and creates the entry when it is absent. The
		/// enemy's own spawn list is not visited.
		/// </summary>
		private void AddEnemyToLoadList(WaveEnemy enemy)
		{
			WaveLoadInfo info = _enemyLoadList.Find(e => e.Index == enemy.Index);
			if (info == null)
				_enemyLoadList.Add(new WaveLoadInfo(enemy.Index));
			else
				info.Count++;
		}

		/// <summary>
		/// Counts each spawn entry once, then adds floor(25 / entry count) + 1 to it. With 3
		/// entries: floor(8.33) = 8, plus 1 is 9, so each gets 1 + 9 = 10. With more than 25
		/// entries the extra is 1, and an empty list adds nothing.
		/// </summary>
		private void AddSpawnEnemyToLoadList(WaveEnemy enemy)
		{
			if (enemy.SpawnEnemies == null)
				return;

			// 일단 1개씩 로드 리스트에 넣어준다.
			for (int i = 0; i < enemy.SpawnEnemies.Count; ++i)
			{
				AddEnemyToLoadList(enemy.SpawnEnemies[i]);
			}

			// 로드하기 적당히 서먼 횟수를 늘린다.
			int loadMultiplier = (int)Mathf.Floor(25f / (float)enemy.SpawnEnemies.Count);
			loadMultiplier += 1;

			for (int i = 0; i < enemy.SpawnEnemies.Count; ++i)
			{
				WaveEnemy currentSpawnEnemy = enemy.SpawnEnemies[i];
				// The first loop guarantees an entry here. An index listed twice receives the
				// extra twice.
				WaveLoadInfo info = _enemyLoadList.Find(e => e.Index == currentSpawnEnemy.Index);
				if (info != null)
				{
					info.Count += loadMultiplier;
				}
				else
				{
					Debug.LogError("invalid enemy load info");
				}
			}
		}

		/// <summary>
		/// Reads only the raid boss index from Definitions/Waves/&lt;waveIndex&gt; by skipping the
		/// four lines before it. Returns -1 when the asset is missing or the value does not parse.
		/// </summary>
		public static int GetRaidBossIndex(int waveIndex)
		{
			string waveFilename	= "Definitions/Waves/" + waveIndex;
			StringReader reader	= IOHelper.StringReaderFromTextAsset(waveFilename);
			if (reader == null)
				return -1;

			reader.ReadLine();
			reader.ReadLine();
			reader.ReadLine();
			reader.ReadLine();

			int raidBossIndex = -1;
			if (!IOHelper.Read<int>(reader, "Wave::<raidBossIndex>", ref raidBossIndex))
				raidBossIndex = -1;

			reader.Close();

			return raidBossIndex;
		}
	}
}

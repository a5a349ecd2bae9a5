/*
 * Holds one enemy placement of a wave and its behaviour settings, parsed from the line-based text
 * format or from XML. Both Read methods consume fields in a fixed order, and that order is the
 * file format. Waypoints are read only when the initial state asks for them, and the emit settings
 * and spawn list only when emitCount is above zero. Each spawn entry is itself a WaveEnemy read
 * recursively by the same method, which is how Wave counts an emitter's spawns for loading.
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	public class WaveEnemy
	{
		/// <summary>
		/// Only sizes _selectedSpawnEnemyPopupIndex. The spawn list is sized by emitCount instead.
		/// </summary>
		private const int MaxSpawnEnemy = 50;

		private int			_index		= -1;
		private int			_level		= 0;
		private Vector3		_position	= Vector3.zero;
		
		/// <summary>
		/// These defaults stand for a WaveEnemy that was never read. A successful Read overwrites
		/// each of them.
		/// </summary>
		private float		_awokenRadius		= 7f;
		private float		_sleepingTime		= 10f;
		private float		_spawnDelayTime		= 0f;
		
		private bool		_doesUseDestWaitTime= true;
		
		private float		_wanderRadius		= 8f;
		private float		_wanderTimeMin		= 3f;
		private float		_wanderTimeMax		= 5f;

		private float		_wanderWaitTimeMin	= 3f;
		private float		_wanderWaitTimeMax	= 5f;
		
		private bool		_isIgnoreTargetting = false;
		
		private Enemy.InitialState	_initialState;
		/// <summary>
		/// Null unless the initial state is WayPoints.
		/// </summary>
		private WayPoints 	_wayPoints;

		/// <summary>
		/// Created non-null, so readers see an empty list rather than null when emitCount is zero.
		/// </summary>
		private List<WaveEnemy>	_spawnEnemies	= new List<WaveEnemy>();
		
		private bool		_isEmitter;
		private int[]		_selectedSpawnEnemyPopupIndex = new int[WaveEnemy.MaxSpawnEnemy];
		/// <summary>
		/// Number of spawn records that follow. Zero or less skips the emit block, which keeps
		/// radius 0, cool time 2 and interval 0.3.
		/// </summary>
		private int			_emitCount = 0;
		private float		_emitRadius = 0f;
		private float		_emitCoolTime = 2f;
		private float		_emitInterval = 0.3f;

		private bool		_bBoss;

		public int Index
		{ 
			get { return _index; }
			set { _index = value; }
		}

		public int Level
		{ 
			get { return _level; }
			set { _level = value; }
		}
		
		public Vector3 Position
		{ 
			get { return _position; }
			set { _position = value; }
		}
		
		public float AwokenRadius
		{ 
			get { return _awokenRadius; }
			set { _awokenRadius = value; }
		}
		
		public float SleepingTime
		{ 
			get { return _sleepingTime; }
			set { _sleepingTime = value; }
		}
		
		/// <summary>
		/// The properties from here on are read-only. Their values change only through Read.
		/// </summary>
		public float SpawnDelayTime
		{ 
			get { return _spawnDelayTime; }
		}
		
		public bool doesUseDestWaitTime
		{ 
			get { return _doesUseDestWaitTime; }
		}
		
		public bool IsIgnoreTargetting
		{
			get { return _isIgnoreTargetting; }
		}
		
		public float WanderRadius
		{ 
			get { return _wanderRadius; }
		}
		
		public float WanderTimeMin
		{ 
			get { return _wanderTimeMin; }
		}
		
		public float WanderTimeMax
		{ 
			get { return _wanderTimeMax; }
		}

		public float WanderWaitTimeMin
		{ 
			get { return _wanderWaitTimeMin; }
		}
		
		public float WanderWaitTimeMax
		{ 
			get { return _wanderWaitTimeMax; }
		}
		
		public Enemy.InitialState InitialState
		{
			get { return _initialState; }
		}
		
		public WayPoints WayPoints
		{
			get { return _wayPoints; }
		}

		public List<WaveEnemy> SpawnEnemies
		{
			get { return _spawnEnemies; }
		}

		public bool IsEmitter
		{
			get { return _isEmitter; }
		}

		public float EmitCoolTime
		{
			get { return _emitCoolTime; }
		}

		public float EmitInterval
		{
			get { return _emitInterval; }
		}

		public int EmitCount
		{
			get { return _emitCount; }
		}

		/// <summary>
		/// Each call consumes the next value in order. The first required field that fails makes
		/// the method return false, and fields read before it stay overwritten.
		/// </summary>
		public bool Read(TextReader reader, bool bEditor)
		{
			int		value = 0;

			if (!IOHelper.Read<int>(reader, "WaveEnemy::_index", ref _index))
				return false;

			if (!IOHelper.Read<int>(reader, "WaveEnemy::_level", ref _level))
				return false;

			if (!Vector3Helper.Read(reader, "WaveEnemy::_position", ref _position))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_awokenRaidus", ref _awokenRadius))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_sleepingTime", ref _sleepingTime))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_spawnDelayTime", ref _spawnDelayTime))
				return false;

			if (!IOHelper.Read<bool>(reader, "WaveEnemey::_doesUseDestWaitTime", ref _doesUseDestWaitTime))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_wanderRadius", ref _wanderRadius))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_wanderTimeMin", ref _wanderTimeMin))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_wanderTimeMax", ref _wanderTimeMax))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_wanderWaitTimeMin", ref _wanderWaitTimeMin))
				return false;

			if (!IOHelper.Read<float>(reader, "WaveEnemey::_wanderWaitTimeMax", ref _wanderWaitTimeMax))
				return false;

			if (!IOHelper.Read<bool>(reader, "WaveEnemey::_isIgnoreTargetting", ref _isIgnoreTargetting))
				return false;

			if (!IOHelper.Read<int>(reader, "WaveEnemy::_initialState", ref value))
				return false;

			// The cast accepts any integer, so a number with no named InitialState still passes.
			_initialState = (Enemy.InitialState) value;

			// Waypoint data sits between the initial state and the emitter flag only for WayPoints
			// enemies. Reading it for other enemies would shift every later field.
			if (_initialState == Enemy.InitialState.WayPoints)
			{
				_wayPoints = new WayPoints();
				_wayPoints.Read(reader);
			}

			if (!IOHelper.Read<bool>(reader, "WaveEnemey::_isEmitter", ref _isEmitter))
				return false;

			if (!IOHelper.Read<int>(reader, "WaveEnemy::emitCount", ref _emitCount))
				return false;

			// emitCount both gates the emit block and gives the number of nested records. With 2,
			// three floats are read, then two full WaveEnemy records.
			if (_emitCount > 0)
			{
				if (!IOHelper.Read<float>(reader, "WaveEnemy::emitRadius", ref _emitRadius))
					return false;

				if (!IOHelper.Read<float>(reader, "WaveEnemy::emitCoolTime", ref _emitCoolTime))
					return false;

				if (!IOHelper.Read<float>(reader, "WaveEnemy::emitInterval", ref _emitInterval))
					return false;

				// Clear makes a repeated Read replace the spawn list instead of appending to it.
				if (_spawnEnemies == null)
					_spawnEnemies = new List<WaveEnemy>(_emitCount);
				_spawnEnemies.Clear();

				for (int spawnIndex = 0; spawnIndex < _emitCount; ++spawnIndex)
				{
					_spawnEnemies.Add(new WaveEnemy());
					// A spawn entry with its own emitCount reads its nested records before this
					// loop moves on.
					_spawnEnemies[spawnIndex].Read(reader, bEditor);
				}
			}

			return true;
		}

		/// <summary>
		/// Uses the same field order, with each field a named child of a WaveEnemy element.
		/// ReadStartElement and ReadEndElement throw XmlException on an unexpected element.
		/// </summary>
		public bool Read(XmlReader reader, bool bEditor)
		{
			int		value = 0;

			reader.ReadStartElement("WaveEnemy");

			if (!IOHelper.ReadXML<int>(reader, "WaveEnemy::_index", "index", ref _index))
				return false;

			if (!IOHelper.ReadXML<int>(reader, "WaveEnemy::_level", "level", ref _level))
				return false;

			if (!Vector3Helper.ReadXML(reader, "WaveEnemy::_position", "position", ref _position))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_awokenRaidus", "awokenRadius", ref _awokenRadius))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_sleepingTime", "sleepingTime", ref _sleepingTime))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_spawnDelayTime", "spawnDelayTime", ref _spawnDelayTime))
				return false;

			if (!IOHelper.ReadXML<bool>(reader, "WaveEnemey::_doesUseDestWaitTime", "doesUseDestWaitTime", ref _doesUseDestWaitTime))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_wanderRadius", "wanderRadius", ref _wanderRadius))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_wanderTimeMin", "wanderTimeMin", ref _wanderTimeMin))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_wanderTimeMax", "wanderTimeMax", ref _wanderTimeMax))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_wanderWaitTimeMin", "wanderWaitTimeMin", ref _wanderWaitTimeMin))
				return false;

			if (!IOHelper.ReadXML<float>(reader, "WaveEnemey::_wanderWaitTimeMax", "wanderWaitTimeMax", ref _wanderWaitTimeMax))
				return false;

			if (!IOHelper.ReadXML<bool>(reader, "WaveEnemey::_isIgnoreTargetting", "isIgnoreTargetting", ref _isIgnoreTargetting))
				return false;

			if (!IOHelper.ReadXML<int>(reader, "WaveEnemy::_initialState", "initialState", ref value))
				return false;

			_initialState = (Enemy.InitialState) value;

			// Waypoint elements appear only for WayPoints enemies, as in the text format.
			if (_initialState == Enemy.InitialState.WayPoints)
			{
				_wayPoints = new WayPoints();
				_wayPoints.Read(reader);
			}
			if (!IOHelper.ReadXML<bool>(reader, "WaveEnemey::_isEmitter", "isEmitter", ref _isEmitter))
				return false;

			if (!IOHelper.ReadXML<int>(reader, "WaveEnemy::emitCount", "emitCount", ref _emitCount))
				return false;

			// The emit settings and spawn records are wrapped in a SpawnWaveEnemy element. Each
			// spawn is a nested WaveEnemy element read by this method.
			if (_emitCount > 0)
			{
				reader.ReadStartElement("SpawnWaveEnemy");

				if (!IOHelper.ReadXML<float>(reader, "WaveEnemy::emitRadius", "emitRadius", ref _emitRadius))
					return false;

				if (!IOHelper.ReadXML<float>(reader, "WaveEnemy::emitCoolTime", "emitCoolTime", ref _emitCoolTime))
					return false;

				if (!IOHelper.ReadXML<float>(reader, "WaveEnemy::emitInterval", "emitInterval", ref _emitInterval))
					return false;

				if (_spawnEnemies == null)
					_spawnEnemies = new List<WaveEnemy>(_emitCount);
				_spawnEnemies.Clear();

				for (int spawnIndex = 0; spawnIndex < _emitCount; ++spawnIndex)
				{
					_spawnEnemies.Add(new WaveEnemy());
					_spawnEnemies[spawnIndex].Read(reader, bEditor);
				}

				reader.ReadEndElement();
			}
			// Closes this record's WaveEnemy element, so the reader moves to the next sibling,
			// where Wave.ReadXML reads the following enemy.
			reader.ReadEndElement();

			return true;
		}
	}
}

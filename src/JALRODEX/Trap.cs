/*
 * Models one timed hazard placed in a level. Read loads it from a text stream: it looks up a table
 * definition by index, then reads the activation delay and the position. Start takes a marker from
 * a pool and schedules its first showing at activeTime seconds later. OnUpdate then works in two
 * timers. In single play, or on the multiuser leader, it shows the marker each time the wait ends,
 * broadcasts the trap number to peers and reschedules by WaitTime. After Activate arms a hit
 * sequence, the leader damages every player in range once per HitDelay until HitCount hits are
 * done.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
	public class Trap
	{
		private TRTrap _definition;
		private int _number;
		private float _activeTime;
		private Vector3 _position;
		
		private TrapMarker _trapMarker;
		
		private float _destTime;
		
		private bool _bActivated;
		private float _hitDestTime;
		private int _hitCount;
		
		public Trap()
		{
		}
		
		public TRTrap Definition { get { return _definition; } }
		
		public int Number
		{
			get { return _number; }
			set { _number = value; }
		}
		
		public float ActiveTime { get { return _activeTime; } }
		public Vector3 Position { get { return _position; } }
		
		public void Start()
		{
			_trapMarker = TrapMarkerPool.Instance.Get("TrapMarker");
			_trapMarker.Trap = this;
			
			_destTime = Time.time + _activeTime;
		}
		
		public void OnUpdate()
		{
			if (_trapMarker != null)
			{
				if(!Sharing.IsMultiuser || Player.IsMultiuserLeader)
				{
					// Reached first after activeTime, then after every WaitTime interval.
					if (Time.time >= _destTime) // 최초 발생
					{
						_trapMarker.Show();
						
						if(Sharing.IsMultiuser == true)
						{
							SocketP2PProtocol.SendTrapActivate(_number);		
						}
						
						_destTime = Time.time + _definition.WaitTime;
					}
				}
				
				
				
				if (_bActivated && Time.time >= _hitDestTime) // 흡수 광선 데미지 적용 및 유저 밀어냄(한번에 처리)
				{
					
					// 그냥 _hitDestTime이 지나면 검사하여 넉백 처리 하도록 한다
					// 클라 virtual Player에서는 실제 움직임 처리 안하기 때문에 필요함
					if(!Sharing.IsMultiuser || Player.IsMultiuserLeader)
					{
						_hitCount++;
						
						// With HitCount 3, Activate sets the count to 0. The hits raise it to 1
						// and 2, so the trap stays armed. The third hit makes it 3, which disarms
						// the trap, and that last hit passes true as the second argument to
						// OnTrapped.
						_bActivated = (_hitCount < _definition.HitCount);
						if (_bActivated) _hitDestTime = Time.time + _definition.HitDelay;
						
						// 플레이어 판정 처리
						for (int i = 0; i < CharActivities.Players.Count; i++)
						{
							SkillUser user = CharActivities.Players[i];
							
							float length = user.NavAgent.radius + _definition.Radius;
							// Both sides are squared so no square root is needed. For example, an
							// agent radius of 0.5 plus a trap radius of 1.5 gives 2, which is
							// compared as 4 against the squared distance.
							length *= length;
							
							if ((user.Transform.position-_position).sqrMagnitude <= length)
							{
								user.OnTrapped(_definition.Damage, !_bActivated, false);
							}
						}
					}
					// Client Only
					else
					{
						// Clients disarm at once without applying damage, since the leader
						// resolves the hits.
						_bActivated = false;
					}
					
				}
				
			}
		}
		
		public void OnFinish()
		{
			_trapMarker.OnFinish();
			_trapMarker = null;
		}
		
		public void OnDestroy()
		{
			_definition = null;
		}
		
		public void Activate()
		{
			ParticleHelper particle = ParticlePool.Instance.Get(_definition.ParticleName);
			particle.Emit(_position, Quaternion.identity);
			
			_bActivated = true;
			_hitDestTime = Time.time + _definition.HitDelay;
			_hitCount = 0;
		}
		
		public void OnActivated()
		{
			_trapMarker.Show();
		}
		
		public bool Read(TextReader reader)
		{
			int index = 0;
			if (!IOHelper.Read(reader, "Trap::_index", ref index)) return false;
			_definition = Tables.Instance.GetTrap(index);
			
			if (!IOHelper.Read(reader, "Trap::_activeTime", ref _activeTime)) return false;
			if (!Vector3Helper.Read(reader, "Trap::_position", ref _position)) return false;
			
			return true;
		}
	}
} // namespace JALRODEX

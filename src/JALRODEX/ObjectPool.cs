/*
 * Two object pools built on ObjectPoolHelper, one for damage numbers and one for enemies. Each
 * registers itself as the static Instance in Awake and clears it in OnDestroy. When the damage
 * pool runs dry, its Get loads one more "Damage" object and tries again.
 */
using UnityEngine;

namespace JALRODEX
{
	// Damage 방식의 오브젝트 풀
	public class DamagePool : ObjectPoolHelper<Damage>
	{
		//=========================================================
		public static DamagePool Instance { get { return _instance; } }
		static protected DamagePool _instance;
		
		//=========================================================
		// override Mono
		//=========================================================
		protected void Awake()
		{
			// The base pool is set up before the instance is published, so Instance never exposes
			// an unready pool.
			base.Awake();
			_instance = this;
		}
		
		//=========================================================
		protected void OnDestroy()
		{
			base.OnDestroy();
			// Cleared so no caller reaches a destroyed pool through Instance.
			_instance = null;
		}

		//---------------------------------------------------------

		public Damage Get(string name)
		{
			Damage damage = base.Get(name);
			if(damage != null)
				return damage;

			// 풀에 객체가 모두 소모되고 없을 때는 오브젝트를 생성해서라도 리턴해 주어야 한다.
			if(Instance.Load(CreatePoolTarget.DamageFont, "Damage", 1))
			{
				// Second attempt after one extra object was loaded; if loading fails, null is
				// returned.
				damage = base.Get(name);
				return damage;
			}
					
			return null;
		}
	}

	// 적 객체의 풀
	public class EnemyPool : ObjectPoolHelper<Enemy>
	{
		//=========================================================
		public static EnemyPool Instance { get { return _instance; } }
		static protected EnemyPool _instance;

		//=========================================================
		// override Mono
		//=========================================================
		protected void Awake()
		{
			base.Awake();
			_instance = this;
		}

		//=========================================================
		protected void OnDestroy()
		{
			base.OnDestroy();
			_instance = null;
		}
	}
}

using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 이펙트 및 소환 파티클을 풀링으로 관리함
    /// </summary>
    public class ParticlePool : ObjectPoolHelper<ParticleHelper>
    {
        
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null before the pool wakes and
        /// after it is destroyed; the last instance to wake wins.
        /// </summary>
        static ParticlePool _instance;
        public static ParticlePool Instance { get { return _instance; } }

        protected void Awake()
        {
            base.Awake();
            _instance = this;
        }

        protected void OnDestroy()
        {
            base.OnDestroy();
            _instance = null;
        }

        /// <summary>
        /// 파티클 불러오기(풀에 없다면 생성함)
        /// </summary>
        /// <param name="name">파티클(프리팹) 이름</param>
        /// <param name="owner">파티클의 연출 주체</param>
        public ParticleHelper Get(string name, IParticleOwner owner)
        {
            ParticleHelper particleHelper = base.Get(name); //파티클 가져오기 시도

            if (particleHelper != null)
            {
                particleHelper.Owner = owner;
            }
            else if (Instance.Load(CreatePoolTarget.Effect, name, 1)) //풀에 파티클이 없을 때
            {
                particleHelper = base.Get(name);
                particleHelper.Owner = owner;
                return particleHelper;
            }
            return particleHelper;
        }

    }
}

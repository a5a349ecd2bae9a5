/*
 * Pools trap markers through ObjectPoolHelper and exposes the most recently awakened pool as a
 * static Instance, which is cleared on destroy.
 */
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 함정표식을 풀로 관리
    /// </summary>
    public class TrapMarkerPool : ObjectPoolHelper<TrapMarker>
    {
        static TrapMarkerPool _instance;
        public static TrapMarkerPool Instance { get { return _instance; } }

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

    }
}

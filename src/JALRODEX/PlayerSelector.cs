using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// Ground marker that stays under the selected character.
    /// </summary>
    public class PlayerSelector : MonoBehaviour
    {
        [SerializeField]
        Transform _pivot;
        
        // 연출에 대한 캐싱.
        Transform _transform;

        public Transform Pivot 
        {
            set
            {
                _pivot = value;

                if( _transform != null )
                {
                    // On assignment the marker snaps to the pivot at a fixed height of 0.03 so it
                    // sits just above the ground; LateUpdate then follows the pivot horizontally,
                    // keeping that same height.
                    _transform.position = new Vector3(_pivot.position.x,0.03f, _pivot.position.z);
                }

            }
        }

        void Awake()
        {
            this.useGUILayout = false;
            _transform = this.GetComponent<Transform>();
        }

        void LateUpdate()
        {
            if( _transform != null && _pivot != null )
            {
                _transform.position = new Vector3(_pivot.position.x,0.03f, _pivot.position.z);
            }
        }

        void OnDestroy()
        {
            _pivot = null;
            _transform = null;
        }
    }
}

/*
 * Ground marker that follows a SkillUser. Assigning Pivot hides the marker for a null user or one
 * without a NavAgent; otherwise it places the marker under the user and sizes its quad from the
 * agent radius. LateUpdate then keeps it under the pivot every frame.
 */
using UnityEngine;

namespace JALRODEX
{
    public class EnemySelector : MonoBehaviour
    {
        [SerializeField]
        private Transform _pivot;

		[SerializeField]
		private Transform _quad;

        private Transform _transform;

        #region [Unity]

        void Awake()
        {
            useGUILayout = false;
            _transform = GetComponent<Transform>();
        }

        void LateUpdate()
        {
            if (_transform != null)
            {
                if (_pivot != null)
                {
                    // Only x and z follow the pivot; the height is pinned just above the ground.
                    _transform.position = new Vector3(_pivot.position.x, 0.1f, _pivot.position.z);
                }
            }
        }

        void OnDestroy()
        {
            _pivot = null;
            _transform = null;
        }

        #endregion


        #region [Public]

		public SkillUser Pivot
		{
			set
			{
				if(value == null)
				{
					gameObject.SetActive(false);
					return;
				}

				if(value.NavAgent == null)
				{
					gameObject.SetActive(false);
					return;
				}

				_pivot = value.Transform;
				if(_transform != null)
                {
                    _transform.position = new Vector3(_pivot.position.x, 0.06f, _pivot.position.z);

                    // Example: radius 0.5 and localScale.x 2 give (0.5*4*2)/2+0.5 = 2.5 for the
                    // quad's x and y.
                    Scale = ((value.NavAgent.radius * 4) * value.Transform.localScale.x)/2 + 0.5f;
                }


                if (gameObject.activeSelf == false)
                {
                    gameObject.SetActive(true);
                }
			}
		}

		public float Scale
		{
			set
			{
				_quad.localScale = new Vector3(value, value, 1);
			}
		}

        #endregion
    }

}

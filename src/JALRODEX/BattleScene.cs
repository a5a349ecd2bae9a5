/*
 * Holds the battle scene's scene-assigned references (cameras, camera pivots, player and enemy
 * selectors, and a middle-boss cut prefab) and exposes each through a read-only property. It has
 * no logic of its own; other code reads these properties to reach the scene objects.
 */
using UnityEngine;

namespace JALRODEX
{
    public class BattleScene : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Unity inspector. Private fields behind getter-only properties mean other
        /// code can read these references but cannot reassign them.
        /// </summary>
        [SerializeField]
        private Camera _warmupCamera;

        [SerializeField]
        private Transform _cameraPivot;

        [SerializeField]
        private PlayerSelector _playerSelector;

        [SerializeField]
        private EnemySelector _enemySelector;

        /// <summary>
        /// A GameObject rather than a Camera, so callers have to fetch any camera component from it
        /// themselves.
        /// </summary>
        [SerializeField]
        private GameObject _appear_cam;

        [SerializeField]
        private Transform _appearCamPivot;

        [SerializeField]
        private Transform _appearCamTarget;

        [SerializeField]
        private GameObject _middleBossCutPrefabs;

        //-------------------------------------------------------------------------
        public Camera WarmupCamera { get { return _warmupCamera; } }
        //-------------------------------------------------------------------------
        public Transform CameraPivot { get { return _cameraPivot; } }
        //-------------------------------------------------------------------------
        public PlayerSelector PlayerSelector { get { return _playerSelector; } }
        //-------------------------------------------------------------------------
        public EnemySelector EnemySelector { get { return _enemySelector; } }
        //-------------------------------------------------------------------------
        public GameObject AppearCam { get { return _appear_cam; } }
        //-------------------------------------------------------------------------
        public Transform AppearCamPivot { get { return _appearCamPivot; } }
        //-------------------------------------------------------------------------
        public Transform AppearCamTarget { get { return _appearCamTarget; } }
        //-------------------------------------------------------------------------
        public GameObject MiddleBossCutPrefabs { get { return _middleBossCutPrefabs; } }
    }
}

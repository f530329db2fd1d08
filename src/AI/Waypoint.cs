/*
 * Scene marker giving an agent a target position and arrival facing. It resolves its map
 * coordinate when enabled and again on every PathfindingMapChangedEvent, so MapCoordinate follows
 * the active map and is null with no map. The PathfindingSystem is static, set by the first Awake
 * that finds it unset and shared by all waypoints.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.AI
{
    public class Waypoint : MonoBehaviour, CBComponent<PathfindingSystem>
    {
        [SerializeField]
        private AgentAlignmentEnum alignment;

        [SerializeField]
        [ReadOnly]
        private PathfindingMapCoordinate mapCoordinate;

        #region static variables
        private static PathfindingSystem pathfindingSystem;

        #endregion

        #region private variables
        private Transform cachedTransform;

        /// <summary>
        /// Taken from the transform on first read and never refreshed, so later moves of the object
        /// are not seen.
        /// </summary>
        private Vector3 cachedPosition;
        private Vector3 position
        {
            get
            {
                if(cachedTransform == null)
                {
                    cachedTransform = gameObject.GetComponent<Transform>();
                    cachedPosition = cachedTransform.position;
                    // The z is forced to -1, e.g. (3,2,0) is looked up as (3,2,-1).
                    cachedPosition.z = -1f;
                }

                return cachedPosition;
            }
        }
        #endregion

        public void RegisterSystem(PathfindingSystem pathfindingSystem)
        {
            Waypoint.pathfindingSystem = pathfindingSystem;

        }

        public AgentAlignmentEnum Alignment
        {
            get
            {
                return alignment;
            }
        }

        public PathfindingMapCoordinate MapCoordinate
        {
            get
            {
                return mapCoordinate;
            }
        }

        private void Awake()
        {
            if (pathfindingSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PathfindingSystem>());
            }

        }

        private void OnEnable()
        {
            // Resolves immediately as well, since a map may already be active before this
            // subscription.
            pathfindingSystem.PathfindingMapChangedEvent += onPathfindingMapChangedEvent;
            onPathfindingMapChangedEvent();
        }

        private void OnDisable()
        {
            pathfindingSystem.PathfindingMapChangedEvent -= onPathfindingMapChangedEvent;
        }

        private void OnDestroy()
        {
            pathfindingSystem.PathfindingMapChangedEvent -= onPathfindingMapChangedEvent;
        }

        private void onPathfindingMapChangedEvent()
        {
            mapCoordinate = pathfindingSystem.GetMapCoordinate(position);
        }


    }
}

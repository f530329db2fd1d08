/*
 * Scripted command that makes a chosen PathfindingMap the active one, which deactivates the
 * previous map and notifies agents and waypoints.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Set Pathfinding Map")]
    public class SetPathfindingMapCommand : CBCommand, CBComponent<PathfindingSystem>
    {
        [SerializeField]
        private ExposedReference<PathfindingMap> map;
        private PathfindingMap resolvedMap;

        /// <summary>
        /// Static, so one registration serves every instance of this command.
        /// </summary>
        private static PathfindingSystem pathfindingSystem;


        public void RegisterSystem(PathfindingSystem pathfindingSystem)
        {
            SetPathfindingMapCommand.pathfindingSystem = pathfindingSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedMap = map.Resolve(resolver);
        }

        public override void StartExecution()
        {

            // Fetches the system from SystemManager on first use when nothing registered it.
            if (pathfindingSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PathfindingSystem>());
            }

            pathfindingSystem.SetPathFindingMap(resolvedMap);
        }

        public override void SkipExecution()
        {
            // Switching maps is instant, so skipping does the same.
            StartExecution();
        }
    }
}

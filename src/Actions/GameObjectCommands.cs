/*
 * GameObject statements that toggle active state, reparent an object, or instantiate a prefab
 * under a spawn point. Each resolves its ExposedReference fields in ResolveReferences and uses the
 * results without null checks, so resolution must run first and must find the objects. Every
 * command repeats its work when skipped, so a skipped run leaves the scene as a normal run would,
 * including the spawned prefab.
 */
using ZalveTec.Extensions;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Activates or Deactivates the specified GameObject.")]
    [CBStatementMenuEntry("GameObject/Set GameObject Active State")]
    public class SetGameObjectActiveCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<GameObject> gameObjectRef;
        private GameObject resolvedGameObject;

        [SerializeField]
        private bool activeState;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedGameObject = gameObjectRef.Resolve(resolver);
        }

        public override void StartExecution()
        {
            // For example, false deactivates the object, and with it its children in the
            // hierarchy.
            resolvedGameObject.SetActive(activeState);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }

    [CBStatementTooltip("Sets the parent of the specified GameObject.")]
    [CBStatementMenuEntry("GameObject/Set GameObject Parent")]
    public class SetGameObjectParentCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<GameObject> gameObjectRef;
        private GameObject resolvedGameObjectRef;

        [SerializeField]
        private ExposedReference<GameObject> parent;
        private GameObject resolvedParent;

        [SerializeField]
        private bool KeepWorldPosition;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedGameObjectRef = gameObjectRef.Resolve(resolver);
            resolvedParent = parent.Resolve(resolver);
        }

        public override void StartExecution()
        {
            // KeepWorldPosition true keeps the object's world position, rotation and scale under
            // the new parent. False keeps the local values, so the object moves with the parent.
            resolvedGameObjectRef.transform.SetParent(resolvedParent.transform, KeepWorldPosition);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }

    [CBStatementTooltip("Spawns a Prefab.")]
    [CBStatementMenuEntry("GameObject/Spawn Prefab")]
    public class SpawnPrefabCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<GameObject> prefab;
        private GameObject resolvedPrefab;

        [SerializeField]
        private ExposedReference<Transform> spawnPoint;
        private Transform resolvedSpawnPoint;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedPrefab = prefab.Resolve(resolver);
            resolvedSpawnPoint = spawnPoint.Resolve(resolver);
        }

        public override void StartExecution()
        {
            // Instantiate with a parent Transform makes the copy a child of the spawn point; each
            // call creates a new instance.
            UnityEngine.Object.Instantiate(resolvedPrefab, resolvedSpawnPoint);
        }

        public override void SkipExecution()
        {
            // Skipping still spawns, so the instance exists whether or not the statement was
            // skipped.
            StartExecution();
        }
    }
}

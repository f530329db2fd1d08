/*
 * Keeps a snoop marker floating over a character and shows or hides it to match the character's
 * current hotspot. Awake loads the shared snoop database once, spawns the marker prefab as a
 * child, and starts it disabled. OnEnable subscribes to the character's hotspot-changed event.
 * That handler moves the subscription to the new hotspot's state event and passes each state on to
 * the marker. LateUpdate moves this transform to the animator bounds every frame.
 */
using ZalveTec.Databases;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(Transform))]
    public class CharacterSnoopPosition : MonoBehaviour
	{
        [Header("References")]
        [SerializeField] private CharacterComponent characterComponent = null;
        [SerializeField, CBDatabaseRefType(typeof(SnoopDatabase))] private CBDatabaseRef snoopType = null;

        [Header("RunTime Data")]
        [ReadOnly, SerializeField]
        private HotspotComponent currentHotspot = null;

        private Transform cachedTransform;
        /// <summary>
        /// Static, so all instances share it; only the first Awake with no database yet fetches it.
        /// </summary>
        private static SnoopDatabase snoopDatabase = null;
        private SnoopComponent snoopComponent = null;

        private void Awake()
        {
            if(snoopDatabase == null)
            {
                snoopDatabase = CBDatabaseManager.GetDatabase<SnoopDatabase>();
            }

            cachedTransform = this.gameObject.GetComponent<Transform>();

            var tSnoopEntry = snoopDatabase.GetEntry(snoopType);
            // Parented to this transform so the marker follows the position set in LateUpdate.
            snoopComponent = Instantiate(tSnoopEntry.GetSnoopPrefab(), this.gameObject.GetComponent<Transform>());
            // Starts disabled so the marker stays hidden until a hotspot reports itself active.
            snoopComponent.SetHotspotState(EnableStateEnum.Disable);
        }

        private void OnEnable()
        {
            characterComponent.HotspotChangedEvent += onHotspotChangedEvent;
        }

        private void OnDisable()
        {
            characterComponent.HotspotChangedEvent -= onHotspotChangedEvent;
        }

        private void OnDestroy()
        {
            characterComponent.HotspotChangedEvent -= onHotspotChangedEvent;

            if (currentHotspot != null)
            {
                currentHotspot.HotspotStateChangedEvent -= onHotspotEnabled;
                currentHotspot = null;
            }

            if (snoopComponent != null)
            {
                Destroy(snoopComponent);
                snoopComponent = null;
            }
        }

        private void LateUpdate()
        {
            Bounds tBounds;
            if (characterComponent.GetAnimatorBounds(out tBounds))
            {
                // Puts the marker halfway between the bounds' centre and top, e.g. center.y 2 and
                // extents.y 1 give y 2.5. If no bounds are available the position is left
                // unchanged.
                cachedTransform.position = tBounds.center + Vector3.up * tBounds.extents.y * 0.5f;
            }

            // Resets the orientation each frame so the local x axis stays on world right whatever
            // the parent's rotation.
            cachedTransform.right = Vector3.right;
        }

        private void onHotspotChangedEvent(HotspotComponent hotspot)
        { 
            // Unsubscribes from the old hotspot before switching, so only one hotspot ever drives
            // the marker; a null hotspot hides it.
            if (currentHotspot != hotspot)
            {
                if (currentHotspot != null)
                {
                    currentHotspot.HotspotStateChangedEvent -= onHotspotEnabled;
                }

                currentHotspot = hotspot;

                if (currentHotspot != null)
                {
                    currentHotspot.HotspotStateChangedEvent += onHotspotEnabled;
                    // Pushes the new hotspot's current state at once, so the marker matches it
                    // without waiting for its next state event.
                    onHotspotEnabled(currentHotspot.IsActive ? EnableStateEnum.Enable : EnableStateEnum.Disable);
                }
                else
                {
                    onHotspotEnabled(EnableStateEnum.Disable);
                }
            }
        }

        private void onHotspotEnabled(EnableStateEnum state)
        {
            snoopComponent.SetHotspotState(state);
        }
    }
}

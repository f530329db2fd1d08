/*
 * Spawns a snoop marker under this object and ties it to a hotspot. Awake looks up the configured
 * entry in SnoopDatabase and instantiates its prefab as a child. OnEnable subscribes to the
 * hotspot's state changes and pushes the current state at once. LateUpdate rescales the object to
 * follow the main camera's orthographic size. The camera system and the database are cached in
 * static fields, so the first instance resolves them for all the others.
 */
using UnityEngine;
using ZalveTec.Cameras;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry {
    public class SnoopPosition : MonoBehaviour, CBComponent<CameraSystem> {

        [Header("References")]
        [SerializeField] private HotspotComponent hotspotComponent = default;

        [Header("Config")]
        [SerializeField, CBDatabaseRefType(typeof(SnoopDatabase))] private CBDatabaseRef snoopType = default;

        private Transform cachedTransform;
        
        private static SnoopDatabase snoopDatabase;
        private SnoopComponent snoopComponent;
        private static CameraSystem cameraSystem;

        public void RegisterSystem(CameraSystem System) {
            cameraSystem = System;
        }

        void Awake() {
            if (cameraSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CameraSystem>());
            }
            if (snoopDatabase == null) {
                snoopDatabase = CBDatabaseManager.GetDatabase<SnoopDatabase>();
            }
            SnoopDatabaseEntry snoop = snoopDatabase.GetEntry(snoopType);
            // The snoop is parented to this object's transform, so the scale set in LateUpdate
            // also applies to it.
            snoopComponent = Instantiate(snoop.GetSnoopPrefab(), gameObject.GetComponent<Transform>());
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        void OnEnable() {
            hotspotComponent.HotspotStateChangedEvent += onHotspotStateChanged;
            // Syncs the snoop now, because any state change that happened while this was disabled
            // went unheard.
            onHotspotStateChanged(hotspotComponent.IsActive ? Utils.EnableStateEnum.Enable : Utils.EnableStateEnum.Disable); 
        }
    
        void OnDisable() {
            hotspotComponent.HotspotStateChangedEvent -= onHotspotStateChanged;
        }

        void OnDestroy() {
            hotspotComponent.HotspotStateChangedEvent -= onHotspotStateChanged;
        }

        private void LateUpdate() {
            if (cameraSystem.MainCameras.Count > 0 && cameraSystem.MainCameras[0].Camera != null) {
                // Example: an orthographic size of 27 gives scale 1, and 13.5 gives 0.5.
                cachedTransform.localScale = Vector3.one * cameraSystem.MainCameras[0].Camera.orthographicSize / 27f;
            }
        }

        private void onHotspotStateChanged(Utils.EnableStateEnum state) {
            snoopComponent.SetHotspotState(state);
        }
    }
}

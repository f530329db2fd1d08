/*
 * Links the CameraCollection on its own object to LarryCameraSystem and carries out that system's
 * camera edits. While enabled, it listens to CameraSystem's collection-change event. It registers
 * itself with LarryCameraSystem whenever the current collection is its own, and clears that
 * registration when another collection takes over or when it is disabled or destroyed. It also
 * sizes and moves the main cameras, maps viewport areas to world space, and swaps the post-process
 * profile. Both systems are static fields that the first Awake sets.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

using ZalveTec.Cameras;
using ZalveTec.Extensions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(CameraCollection))]
    public class LarryCameraComponent : MonoBehaviour, CBComponent<CameraSystem>, CBComponent<LarryCameraSystem>
    {
        [Header("References"), SerializeField]
        private Transform cameraTransforms;
        [SerializeField]
        private PostProcessVolume effectVolume;

        /// <summary>
        /// Shown read-only in the inspector. Nothing in this class writes these velocities; values
        /// arrive only through the public setters.
        /// </summary>
        [Header("RunTime Data"), SerializeField, ReadOnly]
        private Vector3 movementVelocity;
        public Vector3 MovementVelocity { get { return movementVelocity; } set { movementVelocity = value; } }

        [SerializeField, ReadOnly]
        private Vector3 zoomVelocity;
        public Vector3 ZoomVelocity { get { return zoomVelocity; } set { zoomVelocity = value; } }

        private static CameraSystem cameraSystem;
        private static LarryCameraSystem larryCameraSystem;
        private CameraCollection cachedCameraCollection;

        /// <summary>
        /// Given back through the out parameter whenever no camera is found, so callers get a
        /// zero-sized box at the origin.
        /// </summary>
        private static Bounds emptyBounds = new Bounds();



        public void RegisterSystem(CameraSystem System)
        {
            cameraSystem = System;
        }
        public void RegisterSystem(LarryCameraSystem System)
        {
            larryCameraSystem = System;
        }


        private void Awake()
        {
            if (cameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<CameraSystem>());
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            cachedCameraCollection = gameObject.GetComponent<CameraCollection>();
        }

        private void OnEnable()
        {
            // Subscribes first, then runs the handler once by hand, so a collection that is
            // already current is claimed without waiting for a change event.
            cameraSystem.CollectionChangdEvent += onCameraCollectionChangedEvent;
            onCameraCollectionChangedEvent(cameraSystem.GetCameraCollection());
        }
        private void OnDisable()
        {
            cameraSystem.CollectionChangdEvent -= onCameraCollectionChangedEvent;

            // Clears only when this instance is the registered one, so disabling an inactive rig
            // leaves another rig's registration alone.
            if(larryCameraSystem.GetComponent() == this)
                larryCameraSystem.ClearComponent();
        }
        private void OnDestroy()
        {
            // Repeats the OnDisable teardown. Removing a handler that is no longer attached leaves
            // the event unchanged.
            cameraSystem.CollectionChangdEvent -= onCameraCollectionChangedEvent;
            if (larryCameraSystem.GetComponent() == this)
                larryCameraSystem.ClearComponent();
        }

        /// <summary>
        /// Every main camera that exists gets the box size through SetOrthographicSize, and null
        /// entries are skipped. The rig then moves its local position to the box center.
        /// </summary>
        public void SetCameraBounds(Bounds bounds)
        {
            for(int count = cachedCameraCollection.MainCameras.Count, i = 0; i < count; ++i)
            {
                ACameraComponent aCameraComponent = cachedCameraCollection.MainCameras[i];
                if (aCameraComponent != null && aCameraComponent.Camera != null)
                    aCameraComponent.Camera.SetOrthographicSize(bounds.size);
            }

            cameraTransforms.localPosition = bounds.center;
        }
        /// <summary>
        /// The rectangle that the first main camera shows now, around the camera rig's local
        /// position: the inverse of SetCameraBounds. False with empty bounds if there is no camera.
        /// </summary>
        public bool GetCameraBounds(out Bounds bounds)
        {
            if (cachedCameraCollection.MainCameras.Count > 0)
            {
                Camera camera = cachedCameraCollection.MainCameras[0].Camera;
                if (camera != null)
                {
                    bounds = new Bounds(cameraTransforms.localPosition, camera.GetOrthographicSize());
                    return true;
                }
            }

            bounds = emptyBounds;
            return false;
        }

        /// <summary>
        /// Maps a viewport rectangle to world space on the first main camera. Size is a
        /// half-extent, and offset shifts the rectangle away from the screen center. With offset
        /// (0, 0) and size (0.25, 0.25), the corners are viewport (0.25, 0.25) and (0.75, 0.75),
        /// the middle half of the view. Returns false with empty bounds when there is no camera.
        /// </summary>
        public bool GetCameraFocusBounds(Vector2 offset, Vector2 size, out Bounds bounds)
        {
            if (cachedCameraCollection.MainCameras.Count > 0)
            {
                Camera camera = cachedCameraCollection.MainCameras[0].Camera;


                if (camera != null)
                {
                    // The Vector2 sums convert to Vector3 with a z of 0, so both corners are taken
                    // at zero depth from the camera.
                    Vector3 min = camera.ViewportToWorldPoint(offset + (Vector2.one * 0.5f - size));
                    Vector3 max = camera.ViewportToWorldPoint(offset + (Vector2.one * 0.5f + size));

                    bounds = new Bounds();
                    // SetMinMax is used because the two corners are known while the center and
                    // size are not.
                    bounds.SetMinMax(min, max);

                    return true;
                }
            }

            bounds = emptyBounds;
            return false;
        }

        public void CopyEffectSettings(PostProcessProfile effectProfile)
        {
            // Assigning sharedProfile makes the volume use the given asset itself rather than its
            // own copy. Nothing happens when no volume is referenced.
            if (effectVolume != null)
                effectVolume.sharedProfile = effectProfile;
        }
        public void ClearEffectSettings()
        {
            if (effectVolume != null)
                effectVolume.sharedProfile = null;
        }

        /// <summary>
        /// The argument is ignored: the current collection is asked for again from CameraSystem and
        /// compared with the collection on this object.
        /// </summary>
        private void onCameraCollectionChangedEvent(CameraCollection collection)
        {
            if (cameraSystem.GetCameraCollection() == cachedCameraCollection)
                larryCameraSystem.SetComponent(this);
            else if (larryCameraSystem.GetComponent() == this)
                larryCameraSystem.ClearComponent();
        }
    }
}

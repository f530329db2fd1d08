/*
 * Holds the fade settings, a mode and a mask texture, and pushes them onto whichever fade
 * component is active, raising an event when that component changes. Awake sets the defaults
 * before installing the default component, so that component starts with them. The system also
 * tracks the first main camera and the current character through their systems' events.
 * GetCharacterViewportPosition uses them to place a point on the character relative to the screen
 * centre.
 */
using UnityEngine;

using ZalveTec.Cameras;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class LarryFadeSystem : CBSystem
    {
        public delegate void ComponentChanged(LarryFadeComponent component);

        [Header("References")]
        [SerializeField]
        private LarryFadeComponent      defaultComponent        = null;
        [SerializeField]
        private Texture                 defaultFadeMask         = null;

        [Header("System dependencies")]
        [SerializeField]
        private CharacterSystem	        characterSystem         = null;
        [SerializeField]
        private CameraSystem            cameraSystem            = null;

        [Header("RunTime Data")]
        [SerializeField][ReadOnly]
        private LarryFadeComponent      activeComponent         = null;
        [SerializeField][ReadOnly]
        private LarryFadeModeEnum       activeFadeMode;
        [SerializeField][ReadOnly]
        private Texture                 activeFadeMask          = null;
        [SerializeField][ReadOnly]
        private ACameraComponent        currentCamera           = null;
        [SerializeField][ReadOnly]
        private CharacterComponent      currentCharacter        = null;

        [Header("Config")]
        [SerializeField]
        private LarryFadeModeEnum       defaultFadeMode         = LarryFadeModeEnum.Mask;

        public event ComponentChanged   ComponentChangedEvent   = null;

        //======================================================================
        #region Unity Methods
        //======================================================================

        private void Awake() 
        {
            // Mode and mask are set before SetComponent, whose update pushes them onto the default
            // component.
            activeFadeMode = defaultFadeMode;
            activeFadeMask = defaultFadeMask;
            SetComponent(defaultComponent);
        }

        private void OnEnable()
        {
            cameraSystem.MainCamerasChangedEvent += onMainCameraChanged;
            onMainCameraChanged( cameraSystem.MainCameras );

            characterSystem.CurrentCharacterChangedEvent += onCurrentCharacterChanged;
            // Only the character component is used; the handler ignores the reference argument.
            onCurrentCharacterChanged( characterSystem.GetMainCharacter(), characterSystem.CurrentCharacter );
        }

        private void OnDisable()
        {
            cameraSystem.MainCamerasChangedEvent    -= onMainCameraChanged;
            characterSystem.CurrentCharacterChangedEvent  -= onCurrentCharacterChanged;
        }

        private void OnDestroy()
        {
            cameraSystem.MainCamerasChangedEvent    -= onMainCameraChanged;
            characterSystem.CurrentCharacterChangedEvent  -= onCurrentCharacterChanged;
        }

        #endregion

        //======================================================================
        #region Event Handling
        //======================================================================

        private void onCurrentCharacterChanged( Databases.CBDatabaseRef characterRef, CharacterComponent character )
        {
            currentCharacter = character;
        }

        private void onMainCameraChanged( CameraComponentList cameraList )
        {
            currentCamera = null;
            // The first camera in the list is used; an empty list leaves none.
            if (cameraList.Count > 0)
            {
                currentCamera = cameraList[0];
            }
        }

        #endregion

        //======================================================================
        #region Public Methods
        //======================================================================

        public void SetComponent( LarryFadeComponent component )
        {
            // Settings are pushed and the event raised only when the component really changes;
            // null is allowed and is reported as such.
            if (activeComponent != component)
            {
                activeComponent = component;
                updateComponent();
                throwComponentChangedEvent( component );
            }
        }

        public void ClearComponent()
        {
            SetComponent( null );
        }

        public LarryFadeComponent GetComponent()
        {
            return activeComponent;
        }

        private void updateComponent()
        {
            // With no active component the settings are only stored, and they reach the next
            // component set.
            if (activeComponent != null) {
                activeComponent.FadeMode = activeFadeMode;
                activeComponent.FadeMask = activeFadeMask;
            }
        }

        public void SetFadeMode( LarryFadeModeEnum mode )
        {
            if (activeFadeMode != mode)
            {
                activeFadeMode = mode;
                updateComponent();
            }
        }

        public void SetDefaultFadeMode()
        {
            // Unlike SetFadeMode, this pushes even when the mode is already the default.
            activeFadeMode = defaultFadeMode;
            updateComponent();
        }

        public void SetFadeMask( Texture mask )
        {
            if (activeFadeMask != mask)
            {
                // The mask is first reset to the default, so a null argument restores the default
                // mask and a non-null one then replaces it. Example: with active mask A,
                // SetFadeMask(null) leaves the default and SetFadeMask(B) leaves B.
                SetDefaultFadeMask();
                if (mask != null)
                {
                    activeFadeMask = mask;
                    updateComponent();
                }
            }
        }

        public void SetDefaultFadeMask()
        {
            activeFadeMask = defaultFadeMask;
            updateComponent();
        }

        public Vector2 GetCharacterViewportPosition()
        {
            Vector2 viewPoint   = Vector2.zero;

            Bounds charBounds;

            if
            (
                currentCamera != null  && currentCamera.Camera != null && currentCharacter != null &&
                currentCharacter.GetAnimatorBounds( out charBounds )
            )
            {
                // Aims a quarter of the bounds height above the centre: centre y 2 and height 4
                // give extents y 2, so the point sits at y 3.
                Vector3 charTop = charBounds.center + Vector3.up * charBounds.extents.y * 0.5f;

                // Viewport coordinates run from 0 to 1, so subtracting 0.5 centres them: (0, 0) is
                // mid-screen and the corners are ±0.5. The same zero is returned when the camera,
                // character or bounds are unavailable.
                viewPoint = (Vector2) (currentCamera.Camera.WorldToViewportPoint( charTop )) - Vector2.one*0.5f;
            }

            return viewPoint;
        }

        #endregion

        //======================================================================
        #region Internal Methods
        //======================================================================

        private void throwComponentChangedEvent( LarryFadeComponent component )
        {
            // Raised with the new component, which may be null after ClearComponent.
            if (ComponentChangedEvent != null)
            {
                ComponentChangedEvent( component );
            }
        }

        #endregion
    }
}

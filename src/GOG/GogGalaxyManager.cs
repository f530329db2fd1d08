/*
 * Starts the GOG Galaxy SDK for the whole game session, signs the user in, plugs the GOG
 * achievement handler into the achievement system and pumps the SDK every frame. Awake initializes
 * the SDK and requests sign-in. Start hands the handler over and refreshes state, and a successful
 * sign-in refreshes state again through a nested listener. The isInitialized flag gates Start,
 * Update and OnDestroy, so after a failed Init the SDK is never touched again.
 */
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Services;
using Galaxy.Api;

namespace ZalveTec.GOG
{
    [DisallowMultipleComponent]
    public class GogGalaxyManager : MonoBehaviour, CBComponent<AchievementSystem>
    {
        [Header("Config")]
        [SerializeField]
        private string clientID;

        [SerializeField]
        private string clientSecret;

        [SerializeField]
        private GogAchievementBackendHandler backendHandler;

        [Header("RunTime Data")]
        [ReadOnly]
        [SerializeField]
        private bool isInitialized = false;

        /// <summary>
        /// Static so the nested auth listener, which holds no reference to this component, can
        /// reach the system.
        /// </summary>
        private static AchievementSystem achievementSystem;

        #region CBComponent
        public void RegisterSystem(AchievementSystem achievementSystem)
        {
            GogGalaxyManager.achievementSystem = achievementSystem;
        }
        #endregion

        #region MonoBehaviour
        void Awake()
        {
            // Keeps the object across scene loads, so a scene change does not run OnDestroy and
            // shut the SDK down.
            DontDestroyOnLoad(gameObject);            

            if (achievementSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AchievementSystem>());
            }

            /// Init Galaxy SDK\Library\NativeApi
            try
            {
                var galaxyInitParams = new InitParams(clientID, clientSecret);
                GalaxyInstance.Init(galaxyInitParams);                
            }
            catch (GalaxyInstance.Error e)
            {
                Debug.LogError(string.Format("[GOG] Failed to initialize [Error: {0}]", e.ToString()), this);
                // Leaves isInitialized false, so Start never assigns the handler, and Update and
                // OnDestroy skip the SDK.
                return;
            }

            Debug.Log(string.Format("[GOG] Initialized... attempt authentification..."), this);

            /// Trigger GOGAuthListener.
            try
            {                 
                GalaxyInstance.User().SignIn(false, new GOGAuthListener());
            }
            catch (GalaxyInstance.Error e)
            {
                Debug.LogError(string.Format("[GOG] Failed authentification... [Error: {0}]", e.ToString()), this);
            }

            // Set even if SignIn threw, because Init itself succeeded.
            isInitialized = true;   
        }

        void OnDestroy()
        {
            if (!isInitialized)
            {
                return;
            }

            GalaxyInstance.Shutdown(true);
        }

        /// <summary>
        /// Runs after Awake, so the handler is assigned before any refresh. The user may not be
        /// signed in yet at this point; in that case the later auth success refreshes again.
        /// </summary>
        void Start()
        {
            if (isInitialized)
            {
                achievementSystem.BackendHandler = backendHandler;

                achievementSystem.UpdateClientState();
                achievementSystem.UpdateBackendState();
            }
        }

        void Update()
        {
            if (!isInitialized)
            {
                return;
            }

            /// Necessary to trigger the Galaxy SDK
            GalaxyInstance.ProcessData();
        }
        #endregion

        #region Listeners
        class GOGAuthListener : IAuthListener
        {
            public override void OnAuthSuccess()
            {
                Debug.Log(string.Format("[GOG] Authentification success... [IsSignedIn: {0}, IsLoggedIn: {1}]", GalaxyInstance.User().SignedIn(), GalaxyInstance.User().IsLoggedOn()));

                achievementSystem.UpdateClientState();
                achievementSystem.UpdateBackendState();                
            }

            public override void OnAuthFailure(FailureReason failureReason)
            {
                Debug.Log(string.Format("[GOG] Authentification failure... [Reason: {0}]", failureReason));
            }

            public override void OnAuthLost()
            {
                Debug.Log(string.Format("[GOG] Authentification lost... [IsSignedIn: {0}, IsLoggedIn: {1}]", GalaxyInstance.User().SignedIn(), GalaxyInstance.User().IsLoggedOn()));
            }
        }
        #endregion
    }
}

/*
 * Drives a single death screen. Awake fetches the needed systems and instantiates the view
 * template as a child of this object. Start fills the view with a configured sprite and localised
 * text, and Show and Hide fade it in or out. Start runs after Awake, so deathView already exists
 * when its content is set.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    using Actions;
    using GlobalState;
    using Localisation;
    using Systems;
    using Utils;


    public class DeathInterfaceController : AInterfaceController, CBComponent<LocalisationSystem>
    {
        #region References
        [Header("References")]
        [SerializeField]
        DeathView deathViewTemplate;
        #endregion

        #region Config
        [Header("Config")]
        [SerializeField]
        Sprite deathSprite;
        [SerializeField]
        [Databases.CBDatabaseRefType(typeof(TextDatabase))]
        Databases.CBDatabaseRef deathText;
        #endregion

        #region Private Attributes
        private static LocalisationSystem localisationSystem;

        DeathView deathView;
        #endregion

        #region Monobehaviour Methods
        public void RegisterSystem(LocalisationSystem System)
        {
            localisationSystem = System;
        }
        private void Awake()
        {
            // These fields are static and shared with other controllers; each is fetched only if
            // no instance has registered it yet.
            if(actionSystem == null) { RegisterSystem(SystemManager.GetSystem<ActionSystem>()); }
            if (localisationSystem == null) { RegisterSystem(SystemManager.GetSystem<LocalisationSystem>()); }
            if (globalStateSystem == null) { RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>()); }
            deathView = Instantiate(deathViewTemplate, transform);
        }
        private void Start()
        {
            deathView.SetDeath(deathSprite, localisationSystem.GetText(deathText));
        }

        private Coroutine activeCoroutine = null;
        #endregion

        #region Public Methods
        [References.ExposeMethod]
        public void Show()
        {
            // Only one fade runs at a time: a new Show or Hide stops the previous fade wherever it
            // has reached and starts its own.
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
            activeCoroutine = StartCoroutine(deathView.SetVisibilityState(VisibilityStateEnum.Show));
        }
        [References.ExposeMethod]
        public void Hide()
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
            activeCoroutine = StartCoroutine(deathView.SetVisibilityState(VisibilityStateEnum.Hide));
        }

        #endregion
    }
}

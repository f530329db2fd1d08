/*
 * Action command that either gives LarryCameraSystem a post-process profile or clears the current
 * one, as clearConfig chooses. Skipping runs the same change, so the profile switch is not lost
 * when a sequence is skipped.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;

using ZalveTec.Actions;
using ZalveTec.Cameras;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Camera/Set Camera Post Effect Profile")]
    public class SetCameraPostEffectProfileCommand : CBCommand, CBComponent<LarryCameraSystem>
    {
        [SerializeField]
        private bool clearConfig = false;

        [SerializeField]
        private PostProcessProfile profile;

        /// <summary>
        /// Static and fetched lazily in StartExecution, so every instance shares it.
        /// </summary>
        private static LarryCameraSystem larryCameraSystem;


        public void RegisterSystem(LarryCameraSystem System)
        {
            larryCameraSystem = System;
        }


        /// <summary>
        /// Empty, because the profile is a serialized asset reference rather than an exposed
        /// reference.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }
        public override void StartExecution()
        {
            if (larryCameraSystem == null)
                RegisterSystem(SystemManager.GetSystem<LarryCameraSystem>());

            if (clearConfig == false)
                larryCameraSystem.SetPostEffectProfile(profile);
            else if (clearConfig == true)
                larryCameraSystem.ClearPostEffectProfile();
        }
        /// <summary>
        /// Skipping has the same effect as running, since the change is made at once.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}

/*
 * Plays feedback sounds for a UI element from Unity's event system. Select and deselect play their
 * clips through the shared AudioSystem. Submit, or a left-button click, plays the submit clip the
 * same way and also plays the voice AudioSource directly on that source. Each sound is skipped
 * when its clip or source is unassigned or the component is not active and enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class UIAudioComponent : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerClickHandler, CBComponent<AudioSystem>
    {
        [Header("Audio Clips"), SerializeField]
        AudioClip selectSFX;
        [SerializeField]
        AudioClip deselectSFX;

        [SerializeField]
        AudioClip submitSFX;

        [SerializeField]
        AudioSource voiceSFX;

        /// <summary>
        /// Static, so the first Awake fills it and every instance reuses it.
        /// </summary>
        private static AudioSystem audioSystem;


        public void RegisterSystem(AudioSystem System)
        {
            audioSystem = System;
        }

        private void Awake()
        {
            if (audioSystem == null)
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
        }

        public void OnSelect(BaseEventData eventData)
        {
            // The isActiveAndEnabled check keeps a disabled component silent, since the event
            // system can still deliver these calls to it.
            if (isActiveAndEnabled && selectSFX != null)
                audioSystem.PlaySFX(selectSFX);
        }
        public void OnDeselect(BaseEventData eventData)
        {
            if (isActiveAndEnabled && deselectSFX != null)
                audioSystem.PlaySFX(deselectSFX);
        }
        public void OnSubmit(BaseEventData eventData)
        {
            if (isActiveAndEnabled && submitSFX != null)
                audioSystem.PlaySFX(submitSFX);

            if (isActiveAndEnabled && voiceSFX != null)
                voiceSFX.Play();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the left button counts, so right and middle clicks play nothing, and a left
            // click sounds the same as a submit.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                if (isActiveAndEnabled && submitSFX != null)
                    audioSystem.PlaySFX(submitSFX);

                if (isActiveAndEnabled && voiceSFX != null)
                    voiceSFX.Play();
            }
        }


    }
}

/*
 * Fades a SpriteRenderer's alpha back and forth between alphaMinValue and alphaMaxValue, spending
 * half of cycleDuration on each direction. Between runs it rests for pauseTime. Start copies the
 * renderer's color. Update runs the fade, and a separate timer switches between cycleDuration of
 * fading and pauseTime of rest. The first half fades down, because increaseValue starts false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.GFX
{

    /*
    Used to make sprites pulse by changing their color/alpha
     */
    public class SpriteAlphaController : MonoBehaviour
    {
        #region fields

        [SerializeField]
        private SpriteRenderer spriteRenderer;
        [SerializeField, Range(0.0f, 1.0f)]
        private float alphaMaxValue;
        [SerializeField, Range(0.0f, 1.0f)]
        private float alphaMinValue;

        [SerializeField]
        private float cycleDuration;
        [SerializeField]
        private float pauseTime;

        private Color color;
        private float pauseTimer;
        private float transitionTimer;
        private bool increaseValue;
        private bool paused;
        #endregion


        #region methods

        // Use this for initialization
        void Start()
        {
            // Later writes change only the alpha of this copy, so the sprite keeps the RGB it had
            // at start.
            color = spriteRenderer.color;
            pauseTimer = 0.0f;
            transitionTimer = 0.0f;
            increaseValue = false;
            paused = false;
        }

        // Update is called once per frame
        void Update()
        {

            //transitions the color/alpha
            if(alphaMinValue < alphaMaxValue && paused == false)
            {
                // This is the fraction of the current half-cycle. For example, cycleDuration 2 and
                // transitionTimer 0.5 give 0.5, and Mathf.Lerp clamps it to 0..1.
                float t = transitionTimer / (cycleDuration / 2.0f);
                if (increaseValue)
                {
                    color.a = Mathf.Lerp(alphaMinValue, alphaMaxValue, t);
                }
                else
                {
                    color.a = Mathf.Lerp(alphaMaxValue, alphaMinValue, t);
                }
                // The timer advances after the alpha is written, so each half starts exactly at
                // its starting value.
                transitionTimer += Time.deltaTime;

                if(transitionTimer >= cycleDuration / 2.0f)
                {
                    transitionTimer = 0.0f;
                    increaseValue = !increaseValue;
                }

                spriteRenderer.color = color;
            }


            //pauses the cycle according to the cycleDuration and the pauseTime
            pauseTimer += Time.deltaTime;
            // The rest does not reset transitionTimer or increaseValue, so the fade resumes where
            // it stopped.
            if (pauseTimer >= cycleDuration && paused == false)
            {
                paused = true;
                pauseTimer = 00f;
            }
            else if(pauseTimer >= pauseTime && paused == true)
            {
                paused = false;
                pauseTimer = 0.0f;
            }
        }


        IEnumerator Pause()
        {
            yield return new WaitForSeconds(pauseTime);
            pauseTimer = 0.0f;
        }
        #endregion


        #region getters/setters

        public SpriteRenderer GetSpriteRenderer()
        {
            return spriteRenderer;
        }
        #endregion


    }
}

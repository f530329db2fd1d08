/*
 * Helpers for Animator that work with state names or hashes on a given layer. The string overloads
 * hash the name with Animator.StringToHash. The int overloads compare it against shortNameHash of
 * the current or next state info. Play and CrossFade do nothing when the state is already current
 * or is the target of a running transition. WaitForState is a coroutine that waits for a state to
 * become current and then for one full loop, or until the state is left.
 */
using ZalveTec.Utils;
using System;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Extensions
{
    public static class AnimatorExtension
    {
        public static void SetParameter(this Animator animator, string parameterName, Variant value)
        {
            // Only Bool, Float and Int reach the Animator; any other variant type is just logged
            // and nothing is set.
            switch (value.ValueType)
            {
                case VariantTypeEnum.Bool:
                    animator.SetBool(parameterName, value.BoolValue);
                    break;
                case VariantTypeEnum.Float:
                    animator.SetFloat(parameterName, value.FloatValue);
                    break;
                case VariantTypeEnum.Int:
                    animator.SetInteger(parameterName, value.IntValue);
                    break;
                default:
                    Debug.LogWarning("Animator has no parameter with type " + value.ValueType);
                    break;
            }
        }

        public static bool IsCurrentState(this Animator animator, string state, int layer = 0)
        {
            return animator.IsCurrentState(Animator.StringToHash(state), layer);
        }

        public static bool IsCurrentState(this Animator animator, int state, int layer = 0)
        {
            // shortNameHash is compared, so the hash must come from the bare state name; a hash of
            // a layer-qualified path will not match.
            return animator.GetCurrentAnimatorStateInfo(layer).shortNameHash == state;
        }


        public static int GetNumberOfLoops(this Animator animator, string state, int layer = 0)
        {
            return animator.GetNumberOfLoops(Animator.StringToHash(state), layer);
        }

        public static int GetNumberOfLoops(this Animator animator, int state, int layer = 0)
        {
            // The integer part of normalizedTime counts finished loops: 2.4 gives 2. A state that
            // is not current gives 0.
            return animator.IsCurrentState(state, layer) ? (int)animator.GetCurrentAnimatorStateInfo(layer).normalizedTime : 0;
        }


        public static void Play(this Animator animator, string state, int layer)
        {
            animator.Play(Animator.StringToHash(state), layer);
        }

        public static void Play(this Animator animator, int state, int layer)
        {
            // Skips the call when the state is already current or a transition on this layer is
            // heading into it.
            if (!animator.IsCurrentState(state, layer) && !animator.IsEnteringState(state, layer))
            {
                animator.Play(state, layer);
            }
        }

        public static void CrossFade(this Animator animator, string state, int layer, float duration)
        {
            animator.CrossFade(Animator.StringToHash(state), layer, duration);
        }

        public static void CrossFade(this Animator animator, int state, int layer, float duration)
        {
            if (!animator.IsCurrentState(state, layer) && !animator.IsEnteringState(state, layer))
            {
                // The arguments are reordered here because Animator.CrossFade takes the duration
                // before the layer.
                animator.CrossFade(state, duration, layer);
            }
        }


        public static bool IsEnteringState(this Animator animator, string state, int layer)
        {
            return animator.IsEnteringState(Animator.StringToHash(state), layer);
        }

        public static bool IsEnteringState(this Animator animator, int state, int layer)
        {
            // True only while a transition on the layer is running and its destination is this
            // state.
            return animator.IsInTransition(layer) && animator.GetNextAnimatorStateInfo(layer).shortNameHash == state;
        }

        public static bool IsLeavingState(this Animator animator, string state, int layer)
        {
            return animator.IsLeavingState(Animator.StringToHash(state), layer);
        }

        public static bool IsLeavingState(this Animator animator, int state, int layer)
        {
            // The state must be the current one and the transition's destination must differ, so a
            // transition from the state back into itself does not count as leaving.
            return animator.IsInTransition(layer) && animator.IsCurrentState(state, layer) && animator.GetNextAnimatorStateInfo(layer).shortNameHash != state;
        }


        public static IEnumerator WaitForState(this Animator animator, string state, int layer)
        {
            // Yielding the inner enumerator makes Unity's coroutine runner finish it before this
            // coroutine ends.
            yield return animator.WaitForState(Animator.StringToHash(state), layer);
        }

        public static IEnumerator WaitForState(this Animator animator, int state, int layer)
        {
            while (!animator.IsCurrentState(state, layer))
            {
                yield return null;
            }

            // Ends once normalizedTime reaches 1 or another state becomes current, whichever comes
            // first.
            while (animator.IsCurrentState(state, layer) && animator.GetNumberOfLoops(state, layer) < 1)
            {
                yield return null;
            }
        }

        public static T GetAnimationEventHandler<T>(this Animator animator) where T : MonoBehaviour
        {
            return animator.gameObject.GetComponent<T>();
        }
    }
}

/*
 * Adds an extension method that copies the name of each AnimationState in an Animation into a new
 * list, in enumeration order. An Animation with no states gives an empty list.
 */
using ZalveTec.Extensions;

using System.Collections.Generic;

using UnityEngine;

namespace ZalveTec.Extensions {
    public static class AnimationExtensions {
        public static List<string> GetAnimationNames(this Animation animation) {
            List<string> animations = new List<string>();
            foreach (AnimationState state in animation) {
                animations.Add(state.name);
            }
            return animations;
        }
    }
}

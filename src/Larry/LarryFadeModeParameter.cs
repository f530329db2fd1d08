/*
 * Wraps LarryFadeModeEnum as a post-processing parameter override, so post-processing settings can
 * serialize and override a fade mode value.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace ZalveTec.Larry
{
    [Serializable]
    public sealed class LarryFadeModeParameter : ParameterOverride<LarryFadeModeEnum>
    {
    }
}

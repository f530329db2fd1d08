using System;

namespace ZalveTec.CBSpine
{
    /// <summary>
    /// Whether a move changes its skeleton's time scale, and to what.
    /// </summary>
    [Serializable]
    public class ChangeTimeScaleData
    {
        public bool ChangeTimeScale;
        public float TimeScale = 1.0f;
    }
}

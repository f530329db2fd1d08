/*
 * Payload classes carried by SubtitleSystem's display events. All share a Color from the base
 * class, and subtitles also carry a speaker name alongside the text.
 */
using System;
using UnityEngine;

namespace ZalveTec.Larry {
    [Serializable]
    public class BaseTextData {
        public Color Color;
    }

    [Serializable]
    public class HoverTextData : BaseTextData {
        public string Text;
    }

    [Serializable]
    public class SubtitleTextData : BaseTextData {
        public string Speaker;
        public string Text;
    }

    [Serializable]
    public class TitlecardTextData : BaseTextData {
        public string Text;
    }
}

using UnityEngine;

namespace ZalveTec.Utils
{
    // This class serves as a way to put a note on GameObjects in the hierarchy
    public class CBGameObjectNote : MonoBehaviour { }
}

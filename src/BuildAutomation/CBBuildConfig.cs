/*
 * Declares an empty serializable build target class and an empty ScriptableObject config class,
 * neither holding any data.
 */
using System;
using UnityEngine;

namespace ZalveTec.BuildAutomation
{  
    [Serializable]
    public class CBBuildTarget
    {
    }

    public class CBBuildConfig : ScriptableObject
    {
    }
}

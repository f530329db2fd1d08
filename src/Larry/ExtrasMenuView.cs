using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalveTec.Databases;
using ZalveTec.Flow.UI;
using ZalveTec.Gameplay;
using ZalveTec.Gameplay.CharacterData;
using ZalveTec.Gameplay.Characters;
using ZalveTec.Responsibilities;
using ZalveTec.Settings;
using ZalveTec.SFX.UI;
using ZalveTec.Utils;
using ZalveTec.Utils.Easing;

namespace ZalveTec.Larry
{
    /// <summary>
    /// No members of its own; all behaviour comes from AMenuControllerView.
    /// </summary>
    public class ExtrasMenuView : AMenuControllerView
    {
    }
}

/*
 * Declares an empty menu view that adds nothing to AMenuControllerView.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class ExtrasMenuView : AMenuControllerView
    {
    }
}

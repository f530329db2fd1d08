/*
 * Holds the title, description and icon widgets that display one achievement.
 */
using ZalveTec.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Services
{
    public class AchievementUI : MonoBehaviour
    {
        public LocalisedUIText Title;
        public LocalisedUIText Desc;
        public Image Icon;
    }
}

/*
 * Button for one quest giver in the quest log; SetImage shows the giver's sprite through the
 * Image's overrideSprite, which changes what is drawn without replacing its sprite field.
 */
using ZalveTec.Databases;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class QuestlogQuestGiverButton : MonoBehaviour
    {
        public Button Button
        {
            get { return button; }
        }

        [SerializeField]
        private Button button;
        [SerializeField]
        private Image image;

        public void SetImage(Sprite questgiverSprite)
        {
            image.overrideSprite = questgiverSprite;
        }
    }
}

/*
 * Keeps an inspector-ordered list of Selectables for a menu bound to a MenuController and reports
 * the first one that can currently be interacted with.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveTec.Utils;

namespace ZalveTec.Larry { 
    public class AMenuControllerView : AMenuView<MenuController> {
        [System.Serializable]
        public class SelectableCollection : ReorderableList<Selectable> { }

        [Header("AutoSelected Objects")]
        [SerializeField]
        [ReorderableList(false)]
        private SelectableCollection selectables;

        public GameObject GetFirstSelectable() {
            // Returns null when the list is empty or when none of its entries is interactable.
            for (int i = 0, size = selectables.Count; i < size; i++) { 
                if (selectables[i].IsInteractable()) {
                    return selectables[i].gameObject;
                }
            }
            return null;
        }
    }
}

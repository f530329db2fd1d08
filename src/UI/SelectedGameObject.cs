/*
 * On Start, gives EventSystem selection to the first listed object that is active in the
 * hierarchy, so list order sets the priority; if none is active, the selection is left unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.UI
{
    public class SelectedGameObject : MonoBehaviour
    {
        public GameObject[] gameObjects;

        void Start()
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                GameObject currentGameObject = gameObjects[i];
                if (currentGameObject.activeInHierarchy)
                {
                    EventSystem.current.SetSelectedGameObject(gameObjects[i]);
                    break;
                }
            }
        }
    }
}

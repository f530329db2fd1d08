/*
 * Rotates three sets of screen objects, keeping at most one object per screen visible. Each screen
 * has a ShuffledIntList built from that screen's object count. Start hides every object and starts
 * waitForNextScreenUpdate. Each updateScreen method hides its own screen's objects, activates the
 * one at the index returned by Next, and starts waitForNextScreenUpdate again. UpdateScreens only
 * starts updateScreensAction.
 */
using System;
using System.Collections.Generic;
using ZalveTec.Actions;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class StripGym_ScreenStatesController : MonoBehaviour, CBComponent<ActionSystem>
    {
        [Header("Actions")]
        [SerializeField]
        private CBBaseAction updateScreensAction;

        [SerializeField]
        private CBBaseAction waitForNextScreenUpdate;

        [Header("States")]
        [SerializeField]
        private List<GameObject> screen1States;

        [SerializeField]
        private List<GameObject> screen2States;

        [SerializeField]
        private List<GameObject> screen3States;

        private static ActionSystem actionSystem;

        private ShuffledIntList screen1List;
        private ShuffledIntList screen2List;
        private ShuffledIntList screen3List;

        public void RegisterSystem(ActionSystem actionSystem)
        {
            StripGym_ScreenStatesController.actionSystem = actionSystem;
        }

        void Start()
        {
            // Hides every state object so no screen shows anything until its first update.
            disableGameObjectList(screen1States);
            disableGameObjectList(screen2States);
            disableGameObjectList(screen3States);

            // Each list is sized from its screen's object count at Start, so objects added to a
            // screen list afterwards are never chosen.
            screen1List = new ShuffledIntList(screen1States.Count);
            screen2List = new ShuffledIntList(screen2States.Count);
            screen3List = new ShuffledIntList(screen3States.Count);

            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            // Needs actionSystem, so it runs after the lookup above.
            actionSystem.StartAction(waitForNextScreenUpdate);
        }

        [ExposeMethod]
        void updateScreen1()
        {
            // Clears the whole screen first, so after the activation below exactly one of its
            // objects is active.
            disableGameObjectList(screen1States);
            // The value from Next is used directly as an index into screen1States.
            int i = screen1List.Next();
            Debug.Log(i);
            screen1States[i].gameObject.SetActive(true);
            actionSystem.StartAction(waitForNextScreenUpdate);
        }

        [ExposeMethod]
        void updateScreen2()
        {
            disableGameObjectList(screen2States);
            int i = screen2List.Next();
            Debug.Log(i);
            screen2States[i].gameObject.SetActive(true);
            actionSystem.StartAction(waitForNextScreenUpdate);
        }

        [ExposeMethod]
        void updateScreen3()
        {
            disableGameObjectList(screen3States);
            int i = screen3List.Next();
            Debug.Log(i);
            screen3States[i].gameObject.SetActive(true);
            actionSystem.StartAction(waitForNextScreenUpdate);
        }

        [ExposeMethod]
        void UpdateScreens()
        {
            actionSystem.StartAction(updateScreensAction);
        }

        void disableGameObjectList(List<GameObject> list)
        {
            foreach(GameObject go in list)
            {
                go.SetActive(false);
            }
        }
    }
}

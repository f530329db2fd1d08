using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.AI;
using ZalveTec.Cameras;
using ZalveTec.Databases;
using ZalveTec.GlobalState;
using ZalveTec.InControl;
using ZalveTec.Larry;
using ZalveTec.Systems;
using ZalveTec.Test;
using ZalveTec.Utils;

namespace Game.Tests
{
    public class InputControlNavigationTests : GameTest
    {
        [Fact]
        public void ControllerScrollsTheListAboveTheSelectionButNotFromTheKeyboardOrInACutscene()
        {
            BootSystems();
            GameObject events = new GameObject("EventSystem");
            events.SetActive(false);
            JsonUtility.FromJsonOverwrite("{'inputDevices':['Controller'],'AllowMouseInput':false}".Replace('\'', '"'), events.AddComponent<CBInControlInputModule>());
            JsonUtility.FromJsonOverwrite("{'upControls':{'deviceControlList':{'list':['DPadUp']}}}".Replace('\'', '"'), events.AddComponent<CBInControlScrollHandler>());
            events.SetActive(true);

            GameObject list = new GameObject("List", typeof(RectTransform));
            list.SetActive(false);
            Transform viewport = new GameObject("Viewport", typeof(RectTransform)).transform, content = new GameObject("Content", typeof(RectTransform)).transform;
            viewport.SetParent(list.transform, false);
            content.SetParent(viewport, false);
            for (int i = 0; i < 3; i++)
            {
                new GameObject("Item" + i, typeof(RectTransform)).transform.SetParent(content, false);
            }
            ScrollRect scroll = list.AddComponent<ScrollRect>();
            scroll.viewport = (RectTransform)viewport;
            scroll.content = (RectTransform)content;
            CBScrollRect scrollRect = list.AddComponent<CBScrollRect>();
            JsonUtility.FromJsonOverwrite("{'scrollType':'Elements','scrollDirection':'Vertical'}".Replace('\'', '"'), scrollRect);
            list.AddComponent<CBScrollRectAxisInputHandler>();
            list.SetActive(true);
            Engine.RunFor(0.2f);
            EventSystem.current.SetSelectedGameObject(content.GetChild(0).gameObject);

            Input.QueueEvent("UpArrow");
            Engine.RunFor(0.2f);
            Assert.Equal(0, scrollRect.CurrentElement);

            InputDevice pad = new InputDevice("Pad");
            InputManager.AttachDevice(pad);
            pad.SetControlValue(InputControlType.DPadUp, true);
            Engine.RunFrame();
            pad.SetControlValue(InputControlType.DPadUp, false);
            Engine.RunFor(0.2f);
            Assert.Same(pad, CBInputDeviceManager.ActiveInputDevice);
            Assert.Equal(1, scrollRect.CurrentElement);

            SystemManager.GetSystem<ActionSystem>().StartAction(Action("[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement'},{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':30}}]"));
            Engine.RunFrame();
            pad.SetControlValue(InputControlType.DPadUp, true);
            Engine.RunFor(0.2f);
            Assert.Equal(1, scrollRect.CurrentElement);
        }
    }

    public class InputControlMouseTests : GameTest
    {
        /// <summary>The frames in which the probe held, read after every Update of the frame as a game script would.</summary>
        private static List<int> framesWhere(MonoBehaviour host, Func<bool> probe)
        {
            List<int> frames = new List<int>();
            host.StartCoroutine(watch(probe, frames));
            return frames;
        }

        private static IEnumerator watch(Func<bool> probe, List<int> frames)
        {
            while (true)
            {
                yield return null;
                if (probe())
                {
                    frames.Add(Time.frameCount);
                }
            }
        }

        [Fact]
        public void MouseInputReportsASingleClickAfterTheThresholdAndTwoQuickClicksAsOneDoubleClick()
        {
            CBMouseInput mouse = SceneObject<CBMouseInput>("Mouse");
            List<int> singles = framesWhere(mouse, CBMouseInput.GetSingleClick), doubles = framesWhere(mouse, CBMouseInput.GetDoubleClick);
            Engine.RunFrame();

            Input.QueueEvent("click 10 10");
            Engine.RunFrame();
            int clicked = Time.frameCount;
            Engine.RunFor(0.5f);
            Assert.Single(singles);
            Assert.InRange((singles[0] - clicked) * Engine.FrameTime, 0.2f, 0.25f);

            Input.QueueEvent("click 10 10");
            Engine.RunFrames(2);
            Input.QueueEvent("click 10 10");
            Engine.RunFor(0.5f);
            Assert.Single(singles);
            Assert.Single(doubles);
        }

        [Fact]
        public void TouchpadTellsATapFromSwipesByTheMouseDrag()
        {
            GearVRTouchpad touchpad = SceneObject<GearVRTouchpad>("Touchpad");
            List<int> taps = framesWhere(touchpad, GearVRTouchpad.Tap), lefts = framesWhere(touchpad, GearVRTouchpad.SwipeLeft), ups = framesWhere(touchpad, GearVRTouchpad.SwipeUp);
            Engine.RunFrame();

            Input.QueueEvent("click 500 300");
            Engine.RunFrames(2);
            Assert.Equal(new[] { Time.frameCount }, taps);

            foreach (string end in new[] { "mouse 100 300", "mouse 100 700" })
            {
                Input.QueueEvent("down Mouse0");
                Engine.RunFrame();
                Input.QueueEvent(end);
                Engine.RunFrame();
                Input.QueueEvent("up Mouse0");
                Engine.RunFrame();
            }
            Assert.Single(taps);
            Assert.Single(lefts);
            Assert.Equal(new[] { Time.frameCount }, ups);
        }

        [Fact]
        public void PickFindsWhatIsUnderTheMouseByRaySphereAndOverlap()
        {
            Camera camera = SceneObject<Camera>("Camera", "{'m_Orthographic':true}");
            camera.transform.position = new Vector3(0f, 0f, -10f);
            BoxCollider near = SceneObject<BoxCollider>("Near"), far = SceneObject<BoxCollider>("Far"), aside = SceneObject<BoxCollider>("Aside");
            far.transform.position = new Vector3(0f, 0f, 5f);
            aside.transform.position = new Vector3(4f, 0f, 0f);
            BoxCollider2D flat = SceneObject<BoxCollider2D>("Flat");
            flat.transform.position = new Vector3(-4f, 0f, 0f);
            PickingConfig pick = new PickingConfig { AnchorType = PickingAnchorTypeEnum.MousePosition, PickingCamera = camera, PickingLayer = -1, PickingLength = 20f, SpherecastRadius = 0.5f };
            float pixelsPerUnit = Screen.height / 10f;

            Input.QueueEvent("mouse " + (Screen.width / 2) + " " + (Screen.height / 2));
            Engine.RunFrame();
            Assert.Same(near, Pick.ByMode<BoxCollider>(pick));
            Assert.Equal(new HashSet<BoxCollider> { near, far }, new HashSet<BoxCollider>(PickAll.ByMode<BoxCollider>(pick)));

            Input.QueueEvent("mouse " + (Screen.width / 2 + 3.2f * pixelsPerUnit) + " " + (Screen.height / 2));
            Engine.RunFrame();
            Assert.Null(Pick.ByMode<BoxCollider>(pick));
            pick.Mode = PickingModeEnum.Sphere;
            Assert.Same(aside, Pick.ByMode<BoxCollider>(pick));

            Input.QueueEvent("mouse " + (Screen.width / 2 - 4f * pixelsPerUnit) + " " + (Screen.height / 2));
            Engine.RunFrame();
            pick.Mode = PickingModeEnum.Overlap;
            GameObject picked;
            Assert.True(Pick.ByMode(pick, out picked));
            Assert.Same(flat.gameObject, picked);

            pick.AnchorType = PickingAnchorTypeEnum.Transform;
            pick.PickingAnchor = new GameObject("Eye").transform;
            pick.PickingAnchor.position = new Vector3(4f, 0f, -3f);
            pick.Mode = PickingModeEnum.Ray;
            Assert.Same(aside, Pick.ByMode<BoxCollider>(pick));
        }
    }

    public class InputControlGameInputTests : GameTest
    {
        private static void press(params string[] events)
        {
            foreach (string e in events)
            {
                Input.QueueEvent(e);
                Engine.RunFrames(2);
            }
        }

        /// <summary>Sets a serialized reference as the scene file holds it.</summary>
        private static void wire(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(field);
        }

        [Fact]
        public void InputSystemFollowsTheActiveDeviceAndKeepsTheCursorOnTheScreen()
        {
            BootSystems();
            InputSystem input = SystemManager.GetSystem<InputSystem>();
            List<InputDevice> devices = new List<InputDevice>();
            input.InputDeviceChangedEvent += devices.Add;
            int menus = 0;
            input.ToggleMenuEvent += () => menus++;

            Input.QueueEvent("mouse 5000 -20");
            Engine.RunFrame();
            Assert.Equal(new Vector3(Screen.width, 0f, 0f), input.GetCursorPosition());

            InputDevice pad = new InputDevice("Pad");
            InputManager.AttachDevice(pad);
            pad.SetControlValue(InputControlType.RightStickX, -1f);
            pad.SetControlValue(InputControlType.RightStickY, -1f);
            pad.SetControlValue(InputControlType.Back, true);
            Engine.RunFrames(2);

            Assert.Equal(new[] { InputManager.Devices[0], pad }, devices);
            Assert.Same(pad, input.GetInputDevice());
            Assert.Equal(1, menus);
            Vector3 cursor = input.GetCursorPosition();
            Assert.Equal(0f, cursor.y);
            Assert.InRange(cursor.x, Screen.width - 20f, Screen.width - 5f);
        }

        [Fact]
        public void InputSystemRunsOnlyTheRulesOfTheGameStateButTheBossKeyAlways()
        {
            BootSystems();
            Engine.RunFrame();
            InputSystem input = SystemManager.GetSystem<InputSystem>();
            GlobalStateSystem globals = SystemManager.GetSystem<GlobalStateSystem>();
            InventorySystem inventory = SystemManager.GetSystem<InventorySystem>();
            List<string> events = new List<string>();
            input.ToggleMenuEvent += () => events.Add("menu");
            input.ToggleInventoryEvent += () => events.Add("inventory");
            input.ToggleBossKeyEvent += () => events.Add("boss");

            press("I", "Escape");
            Assert.Equal(new[] { "menu" }, events);
            globals.SetGameState(new CBDatabaseRef("state-ingame"));
            press("I");
            Assert.Equal(new[] { "menu", "inventory" }, events);

            globals.SetGameState(new CBDatabaseRef("state-ingame-menu"));
            inventory.SetSelectedItem(new CBDatabaseRef("item-key"));
            press("Escape", "click 10 10");
            Assert.Equal("item-key", inventory.GetEquippedItem().KeyId);
            press("click 10 10 1");
            Assert.Null(inventory.GetEquippedItem());

            globals.SetGameState(new CBDatabaseRef("state-ingame"));
            globals.DisableInput();
            press("Escape", "down LeftControl", "B", "up LeftControl");
            Assert.Equal(new[] { "menu", "inventory", "boss" }, events);
        }

        [Fact]
        public void ClickingAHotspotUnderTheCursorRunsItsInteractActionRightClickingItsExamineActionAndDoubleClickingItsQuickAction()
        {
            BootSystems();
            List<string> logs = new List<string>();
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
            SystemManager.GetSystem<GlobalStateSystem>().SetGameState(new CBDatabaseRef("state-ingame"));

            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            GameObject rig = new GameObject("Cameras");
            rig.SetActive(false);
            CameraComponent cameraComponent = rig.AddComponent<CameraComponent>();
            wire(cameraComponent, "camera", camera);
            CameraCollection collection = rig.AddComponent<CameraCollection>();
            collection.MainCameras.Add(cameraComponent);
            wire(collection, "activateWhenEnabled", true);
            rig.SetActive(true);

            GameObject door = new GameObject("Door");
            door.SetActive(false);
            door.layer = 9;
            door.transform.position = new Vector3(2f, 1f, 0f);
            door.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f), new Vector2(-1f, 1f) };
            HotspotComponent hotspot = door.AddComponent<HotspotComponent>();
            wire(hotspot, "onInteract", new HotspotActionRef(Action("[{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'used'}}]"), false));
            wire(hotspot, "onExamine", new HotspotActionRef(Action("[{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'examined'}}]"), false));
            wire(hotspot, "onQuickInteract", Action("[{'$type':'ZalveTec.Actions.CBLogCommand','message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'quick'}}]"));
            wire(door.AddComponent<HotspotColliderComponent>(), "linkedHotspot", hotspot);
            door.SetActive(true);
            Vector3 screen = Vector3.Scale(camera.WorldToViewportPoint(door.transform.position), new Vector3(Screen.width, Screen.height, 0f));

            press("mouse " + screen.x + " " + screen.y);
            Assert.Same(hotspot, SystemManager.GetSystem<HotspotSystem>().GetHotspot());
            press("click " + screen.x + " " + screen.y, "click " + screen.x + " " + screen.y + " 1");

            Assert.Equal(new[] { "used", "examined" }, logs.FindAll(l => l == "used" || l == "examined").ToArray());

            Engine.RunFor(0.5f);
            press("click " + screen.x + " " + screen.y, "click " + screen.x + " " + screen.y);
            Assert.Contains("quick", logs);
        }

        [Fact]
        public void AKeyTypedIntoTheStartReachesTheInputSystem()
        {
            BootSystems();
            int menus = 0;
            SystemManager.GetSystem<InputSystem>().ToggleMenuEvent += () => menus++;

            Engine.Run(new System.IO.StringReader("Escape\n"));

            Assert.Equal(1, menus);
        }

        [Fact]
        public void MouseAndKeyboardRulesPickTheActionFromTheContextAndTheWheelTogglesOnce()
        {
            MouseKeyboardInputController mouse = ScriptableObject.CreateInstance<MouseKeyboardInputController>();
            InputContext context = new InputContext { IsHotspotSelected = true };
            mouse.GetUseHotspotInput(context);

            Input.QueueEvent("click 10 10");
            Engine.RunFrame();
            Assert.True(mouse.GetUseHotspotInput(context));
            Assert.False(mouse.GetUseHotspotImmediatelyInput(context));
            Assert.False(mouse.GetStartCharacterMovementInput(context));
            Engine.RunFrame();
            Input.QueueEvent("click 10 10");
            Engine.RunFrame();
            Assert.False(mouse.GetUseHotspotInput(context));
            Assert.True(mouse.GetUseHotspotImmediatelyInput(context));

            context.IsItemEquipped = true;
            Engine.RunFor(0.5f);
            Input.QueueEvent("click 10 10");
            Engine.RunFrame();
            Assert.False(mouse.GetUseHotspotInput(context));
            Assert.True(mouse.GetUseItemInput(context));

            Input.QueueEvent("scroll -1");
            Engine.RunFrame();
            Assert.True(mouse.GetToggleInventoryInput(context));
            Input.QueueEvent("scroll -1");
            Engine.RunFrame();
            Assert.False(mouse.GetToggleInventoryInput(context));

            Input.QueueEvent("Escape");
            Engine.RunFrame();
            Assert.True(mouse.GetToggleMenuInput(context));
            Assert.False(mouse.GetSkipCutsceneInput(context));
            context.IsCutsceneRunning = true;
            Assert.False(mouse.GetToggleMenuInput(context));
            Assert.True(mouse.GetSkipCutsceneInput(context));
        }

        [Fact]
        public void GamepadMovesTheCursorAndCharacterByItsSticksAndMapsItsButtons()
        {
            GamepadInputController gamepad = Asset<GamepadInputController>("{'mouseSpeed':10}");
            InputContext context = new InputContext();
            InputDevice pad = new InputDevice("Pad");
            InputManager.AttachDevice(pad);
            gamepad.GetCursorPosition(context, Vector2.zero);

            pad.SetControlValue(InputControlType.RightStickX, 1f);
            pad.SetControlValue(InputControlType.LeftStickY, -1f);
            pad.SetControlValue(InputControlType.Back, true);
            Engine.RunFrame();
            Assert.Equal(new Vector2(110f, 50f), gamepad.GetCursorPosition(context, new Vector2(100f, 50f)));
            Vector3 target = new Vector3(2f, 2f, 0f);
            Assert.True(gamepad.GetStartCharacterMovementInput(context) && gamepad.GetMovementTargetPosition(context, ref target));
            Assert.Equal(new Vector3(2f, 1f, 0f), target);
            Assert.Equal(AgentTargetTypeEnum.Direction, gamepad.GetMovementTargetType(context));
            Assert.True(gamepad.GetToggleMenuInput(context));

            pad.ClearInputState();
            pad.SetControlValue(InputControlType.Start, true);
            Engine.RunFrame();
            Assert.True(gamepad.GetStopCharacterMovementInput(context));
            Assert.True(gamepad.GetTogglePhoneInput(context));
            Assert.False(gamepad.GetSkipCutsceneInput(context));
            context.IsCutsceneRunning = true;
            Assert.False(gamepad.GetTogglePhoneInput(context));
            Assert.True(gamepad.GetSkipCutsceneInput(context));
        }
    }

    public class InputControlSkipperAndExampleTests : GameTest
    {
        [Fact]
        public void ReleasingEscapeSkipsTheRunningActions()
        {
            BootSystems();
            SceneObject<ActionSkipper>("Skipper");
            GameObject lamp = new GameObject("Lamp");
            CBAction action = Action("[{'$type':'ZalveTec.Actions.CBStartCutsceneStatement','isSkippable':true},{'$type':'ZalveTec.Actions.CBWaitCommand','waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':30}}," +
                "{'$type':'ZalveTec.Actions.SetGameObjectActiveCommand','gameObjectRef':{'exposedName':'lamp'},'activeState':false},{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}]", ("lamp", lamp));
            SystemManager.GetSystem<ActionSystem>().StartAction(action);

            Input.QueueEvent("down Escape");
            Engine.RunFrames(3);
            Assert.True(lamp.activeSelf);
            Input.QueueEvent("up Escape");
            Engine.RunFrames(5);
            Assert.False(lamp.activeSelf);
            Assert.False(action.IsActive());
        }

        [Fact]
        public void BasicExampleTurnsWithTheStickAndTintsWithTheButtonsOfTheActiveDevice()
        {
            GameObject cube = new GameObject("Cube");
            cube.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            cube.AddComponent<BasicExample.BasicExample>();
            InputDevice pad = new InputDevice("Pad");
            InputManager.AttachDevice(pad);

            pad.SetControlValue(InputControlType.LeftStickX, 1f);
            pad.SetControlValue(InputControlType.Action1, true);
            Engine.RunFrame();

            Assert.Equal(500f * Engine.FrameTime, Quaternion.Angle(Quaternion.identity, cube.transform.rotation), 3);
            Assert.Equal(Color.Lerp(Color.red, Color.white, 0.5f), cube.GetComponent<Renderer>().material.color);
        }
    }
}

/*
 * Scene-level tests for the inventory, dialogue, voice-over, subtitle, audio, options, boss-key
 * and developer features. GameItemsTest boots the systems, records every logged message, makes
 * char-larry the main character and runs a frame. Its helpers build JSON for commands and
 * expression graphs, set serialized fields by reflection, and assemble inactive view hierarchies
 * that are activated once their references are in place, as a scene load would. Each derived class
 * builds the views or data it needs and drives them through commands, system calls, queued input
 * or simulated time. It then asserts on system state, logs, audio sources or displayed text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Larry;
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Utils;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The boot object with Larry as main character, and the builders of the scenes' views.</summary>
    public abstract class GameItemsTest : GameTest
    {
        /// <summary>
        /// Filled by the handler the constructor adds; tests read its last or filtered entries to
        /// see which log statements ran.
        /// </summary>
        protected readonly List<string> logs = new List<string>();

        protected GameItemsTest()
        {
            BootSystems();
            Application.logMessageReceived += (condition, stack, type) => logs.Add(condition);
            // Set before the first frame, so the inventory system and any view start on inv-larry,
            // the current inventory the tests expect.
            Sys<CharacterSystem>().SetMainCharacter(Ref("char-larry"));
            Engine.RunFrame();
        }

        protected static T Sys<T>() where T : CBSystem => SystemManager.GetSystem<T>();
        protected static CBDatabaseRef Ref(string id) => new CBDatabaseRef(id);
        protected static string R(string id) => "{'KeyId':'" + id + "'}";
        /// <summary>
        /// Prefixes the type with the root namespace and adds a comma only when fields are given,
        /// so Cmd("Larry.EndDialogueCommand") yields a statement with just its '$type'.
        /// </summary>
        protected static string Cmd(string type, string fields = "") => "{'$type':'ZalveTec." + type + "'" + (fields.Length > 0 ? "," + fields : "") + "}";
        protected static string Log(string message) => Cmd("Actions.CBLogCommand", "'message':{'$type':'ZalveTec.Actions.CBConstantStringParameter','constValue':'" + message + "'}");
        protected static string Wait(float seconds) => Cmd("Actions.CBWaitCommand", "'waitParameter':{'$type':'ZalveTec.Actions.CBConstantFloatParameter','constValue':" + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");

        /// <summary>A bool expression graph of one element node, as an expression field of a scene or asset holds it.</summary>
        protected static string Graph(string id, string element, string fields) => "{'$id':'" + id + "','elements':[{'$id':'" + id + "-e','$type':'ZalveTec." + element + "','expr':{'$ref':'#" + id + "'}," + fields +
            "}],'result':{'$type':'ZalveTec.Expressions.CBBoolResultElement','expr':{'$ref':'#" + id + "'},'result':{'$ref':'#" + id + "-e'}}}";

        /// <summary>Starts the statements (comma separated) as an action through the action system and runs three frames.</summary>
        protected static CBAction Run(string statements, params (string name, Object value)[] bindings)
        {
            // Only three frames are run, so actions with waits are still running when this returns
            // and tests advance time themselves.
            CBAction action = Action("[" + statements + "]", bindings);
            Sys<ActionSystem>().StartAction(action);
            Engine.RunFrames(3);
            return action;
        }

        private static System.Reflection.FieldInfo field(object target, string name)
        {
            // Searches from the runtime type upward; DeclaredOnly with NonPublic reaches private
            // fields a base class declares, which GetField on the derived type would not return.
            System.Reflection.FieldInfo info = null;
            for (Type t = target.GetType(); info == null; t = t.BaseType)
            {
                info = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            }
            return info;
        }

        /// <summary>A serialized field's value, as the scene's data holds it.</summary>
        protected static object Get(object target, string name) => field(target, name).GetValue(target);

        /// <summary>Sets a serialized field (a dotted path into nested serialized classes), as the scene's data does.</summary>
        protected static void Set(object target, string path, object value)
        {
            // Every segment but the last reads the nested object, so 'inspectActions.list' fetches
            // inspectActions and then sets its list field.
            string[] names = path.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                target = Get(target, names[i]);
            }
            field(target, names[names.Length - 1]).SetValue(target, value);
        }

        /// <summary>An inactive root of a view, activated by the test once its parts are in place.</summary>
        protected static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            // Kept inactive so Awake and OnEnable of components added later wait until their
            // fields and references are set.
            go.SetActive(false);
            return go;
        }

        /// <summary>A scene object (a part of the parent, when given) with the component, activated as a scene load does.</summary>
        protected static T Part<T>(string name, GameObject parent, string json = "{}", params (string field, object value)[] refs) where T : Component
        {
            GameObject go = Root(name);
            if (parent != null)
            {
                // worldPositionStays is false, so the child keeps its local placement under the
                // parent.
                go.transform.SetParent(parent.transform, false);
            }
            T component = Add<T>(go, json, refs);
            go.SetActive(true);
            return component;
        }

        /// <summary>The component on the object, its fields from the JSON and the scene references.</summary>
        protected static T Add<T>(GameObject go, string json = "{}", params (string field, object value)[] refs) where T : Component
        {
            // An existing component is reused, so Add on an object that already has one configures
            // it instead of adding a second.
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            // JsonUtility reads standard JSON only, so the single-quoted test notation becomes
            // double-quoted; the references are applied after this overwrite.
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), component);
            foreach (var r in refs)
            {
                Set(component, r.field, r.value);
            }
            return component;
        }

        protected static CBAction LogAction(string message) => Action("[" + Log(message) + "]");

        /// <summary>Makes the built objects prefabs, as the project's assets are.</summary>
        protected static void Prefabs(params GameObject[] roots)
        {
            foreach (GameObject root in roots)
            {
                // Builders keep roots inactive, so the object MakePrefab returns is switched on
                // here.
                Engine.MakePrefab(root).SetActive(true);
            }
        }

        protected static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The object's RectTransform, placed at x from its parent's centre.</summary>
        protected static RectTransform Rect(GameObject go, float x)
        {
            // Adds a RectTransform when the object has a plain Transform; only x of the anchored
            // position is set, y stays 0.
            RectTransform rect = go.transform as RectTransform ?? go.AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(x, 0f);
            return rect;
        }

        protected static void EventSystemObject() => Part<EventSystem>("EventSystem", null);

        /// <summary>The parts of a panel that slides and fades: its group and the standby and active positions 300 apart.</summary>
        protected static (string, object)[] Panel(GameObject root, out CanvasGroup app, params (string, object)[] refs)
        {
            app = Part<CanvasGroup>("App", root);
            // The names are those of the view components' serialized fields. The extra refs come
            // first, then the app group at 0, the standby position at −300 and the active position
            // at 0.
            return refs.Concat(new (string, object)[] { ("appTransform", Rect(app.gameObject, 0f)), ("appGroup", app), ("standbyPosition", Rect(Child(root, "Standby"), -300f)),
                ("activePosition", Rect(Child(root, "Active"), 0f)) }).ToArray();
        }
    }

    public class GameItemsInventoryTests : GameItemsTest
    {
        /// <summary>
        /// Looks the system up on every access rather than keeping a reference.
        /// </summary>
        private InventorySystem inventory => Sys<InventorySystem>();

        /// <summary>
        /// The KeyIds of an inventory's items in the order GetAllItems returns them, which the
        /// assertions compare against.
        /// </summary>
        private List<string> items(string inventoryId) => inventory.GetAllItems(Ref(inventoryId)).ConvertAll(i => i.KeyId);

        /// <summary>
        /// Item commands sit in the Larry namespace under the root prefix Cmd adds.
        /// </summary>
        private static string itemCmd(string type, string fields) => Cmd("Larry." + type, fields);

        private static CBRequiredActionLink link(string message)
        {
            CBRequiredActionLink link = new CBRequiredActionLink();
            Set(link, "linkedAction", LogAction(message));
            return link;
        }

        /// <summary>
        /// The lamp is driven by an expression that is true while inv-larry holds item-key, so it
        /// switches with the item moves below without any command touching it.
        /// </summary>
        [Fact]
        public void InventoryFollowsTheMainCharacterStartsWithItsItemsAndTheItemCommandsChangeItAndItsExpressions()
        {
            GameObject lamp = new GameObject("Lamp");
            // The wrapper's private list field is filled by reflection, as serialized scene data
            // would fill it.
            ZalveTec.Utils.ReorderableGameObjectList controlled = new ZalveTec.Utils.ReorderableGameObjectList();
            Set(controlled, "list", new List<GameObject> { lamp });
            Part<ZalveTec.Expressions.GameObjectActiveExpression>("Switch", null, "{'isActiveExpression':" + Graph("has-key", "Larry.ContainsItemElement", "'inventory':" + R("inv-larry") + ",'item':" + R("item-key")) + "}",
                ("controlledObjects", controlled));
            // Starting contents come from the inventory data: the phone for inv-larry and the key
            // for inv-bartender.
            Assert.Equal("inv-larry", inventory.GetCurrentInventory().KeyId);
            Assert.Equal(new[] { "item-phone" }, items("inv-larry"));
            Assert.Equal(new[] { "item-key" }, items("inv-bartender"));

            // A reusable If/Else that logs 'has key' or 'no key' depending on whether inv-larry
            // holds item-key when it runs.
            string has = "{'$type':'ZalveTec.Actions.CBIfStatement','Condition':" + itemCmd("ContainsItemCondition", "'inventory':" + R("inv-larry") + ",'item':" + R("item-key")) + "}," + Log("has key") +
                ",{'$type':'ZalveTec.Actions.CBElseStatement'}," + Log("no key") + ",{'$type':'ZalveTec.Actions.CBEndIfStatement'}";
            // Moving the key from inv-bartender gives inv-larry phone then key, equips the key
            // through SetCurrentItemCommand and makes the If log 'has key'.
            Run(itemCmd("MoveItemCommand", "'item':" + R("item-key") + ",'inventoryFrom':" + R("inv-bartender") + ",'inventoryTo':" + R("inv-larry")) + "," +
                itemCmd("SetCurrentItemCommand", "'item':" + R("item-key")) + "," + has);
            Assert.Equal(new[] { "item-phone", "item-key" }, items("inv-larry"));
            Assert.Empty(items("inv-bartender"));
            Assert.Equal("item-key", inventory.GetEquippedItem().KeyId);
            Assert.True(lamp.activeSelf);
            Assert.Equal("has key", logs.Last());

            // Moving every item to inv-bartender appends them in order, and with the equipped and
            // selected key gone from the current inventory both are expected to be cleared.
            inventory.SetSelectedItem(Ref("item-key"));
            Run(itemCmd("MoveAllItemsCommand", "'inventoryFrom':" + R("inv-larry") + ",'inventoryTo':" + R("inv-bartender")) + "," + has);
            Assert.Equal(new[] { "item-phone", "item-key" }, items("inv-bartender"));
            Assert.Empty(items("inv-larry"));
            Assert.Null(inventory.GetEquippedItem());
            Assert.Null(inventory.GetSelectedItem());
            Assert.False(lamp.activeSelf);
            Assert.Equal("no key", logs.Last());

            // After the earlier move inv-bartender holds phone and key, and removing the phone and
            // then everything leaves it empty. inv-larry gets the key back, equipped and then
            // unequipped again by ClearCurrentItemCommand.
            Run(itemCmd("AddItemCommand", "'inventory':" + R("inv-larry") + ",'item':" + R("item-key")) + "," + itemCmd("SetCurrentItemCommand", "'item':" + R("item-key")) + "," +
                itemCmd("ClearCurrentItemCommand", "") + "," + itemCmd("RemoveItemCommand", "'inventory':" + R("inv-bartender") + ",'item':" + R("item-phone")) + "," +
                itemCmd("RemoveAllItemsCommand", "'inventory':" + R("inv-bartender")));
            Assert.Equal(new[] { "item-key" }, items("inv-larry"));
            Assert.Empty(items("inv-bartender"));
            Assert.Null(inventory.GetEquippedItem());

            // The current inventory follows the main character to that character's inventory.
            Sys<CharacterSystem>().SetMainCharacter(Ref("char-bartender"));
            Assert.Equal("inv-bartender", inventory.GetCurrentInventory().KeyId);
        }

        /// <summary>
        /// The expected sequence has no second 'added' for the duplicate key and no event for
        /// reselecting the same phone. A 'cleared' falls between the two selections, and the final
        /// 'cleared' comes from starting the cutscene.
        /// </summary>
        [Fact]
        public void AddingAnItemTwiceRaisesOneEventAndACutsceneClearsTheSelection()
        {
            List<string> events = new List<string>();
            // Handlers record KeyIds so the whole sequence can be compared in one assertion.
            inventory.ItemAddedEvent += (inv, item) => events.Add("added " + item.KeyId);
            inventory.SelectedItemChangedEvent += item => events.Add("selected " + item.KeyId);
            inventory.SelectedItemClearedEvent += () => events.Add("cleared");

            inventory.AddItem(Ref("inv-larry"), Ref("item-key"));
            inventory.AddItem(Ref("inv-larry"), Ref("item-key"));
            inventory.SetSelectedItem(Ref("item-phone"));
            inventory.SetSelectedItem(Ref("item-phone"));
            inventory.SetSelectedItem(Ref("item-key"));
            Run("{'$type':'ZalveTec.Actions.CBStartCutsceneStatement'}," + Wait(0.2f) + ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}");

            Assert.Equal(new[] { "item-phone", "item-key" }, items("inv-larry"));
            Assert.Equal(new[] { "added item-key", "selected item-phone", "cleared", "selected item-key", "cleared" }, events);
        }

        [Fact]
        public void TheSavegameKeepsTheItemsAndTheEquippedItemAndTheirLoadRestoresThem()
        {
            // A screen is entered before writing slot 1. UnloadSavegameData resets inv-larry to
            // its starting phone and drops the equipped item, and loading the slot brings back the
            // saved key and its equipped state.
            EnterScreen();
            ZalveTec.Savegame.SavegameSystem savegames = Sys<ZalveTec.Savegame.SavegameSystem>();
            inventory.AddItem(Ref("inv-larry"), Ref("item-key"));
            inventory.SetEquippedItem(Ref("item-key"));
            savegames.WriteSavegame(1);

            inventory.RemoveAllItems(Ref("inv-larry"));
            savegames.UnloadSavegameData();
            Assert.Equal(new[] { "item-phone" }, items("inv-larry"));
            Assert.Null(inventory.GetEquippedItem());

            savegames.LoadSavegame(1);
            Assert.Equal(new[] { "item-phone", "item-key" }, items("inv-larry"));
            Assert.Equal("item-key", inventory.GetEquippedItem().KeyId);
        }

        [Fact]
        public void ExamineAndCombineRunTheActionsOfTheCurrentInventorysComponentInEitherOrder()
        {
            // The component's three tables are filled by reflection: inspect actions per item,
            // any-item combination actions per item, and actions for a specific pair of items.
            GameObject root = Root("LarryInventory");
            InventoryComponent component = root.AddComponent<InventoryComponent>();
            Set(component, "inspectActions.list", new List<InventoryComponent.ItemAction> { new InventoryComponent.ItemAction { Item = Ref("item-phone"), ActionLink = link("looked at the phone") } });
            Set(component, "anyItemCombinationActions.list", new List<InventoryComponent.ItemAction> { new InventoryComponent.ItemAction { Item = Ref("item-key"), ActionLink = link("key with anything") } });
            Set(component, "combinationActions.list", new List<InventoryComponent.ItemCombinationAction>
            {
                new InventoryComponent.ItemCombinationAction { Item1 = Ref("item-phone"), Item2 = Ref("item-key"), ActionLink = link("phone with key") }
            });
            // The database entry is a shared asset, so its inventoryPrefab is set only inside the
            // try and put back to null in finally, even when a call throws.
            InventoryDatabaseEntry entry = CBDatabaseManager.GetDatabase<InventoryDatabase>().GetEntry(Ref("inv-larry")) as InventoryDatabaseEntry;
            try
            {
                // The root becomes a prefab before the entry points at its component.
                Prefabs(root);
                Set(entry, "inventoryPrefab", component);
                // Examining the phone runs its inspect action. Combining key with phone matches
                // the pair stored as phone and key, so the order does not matter. Key with key has
                // no pair entry and falls back to the key's any-item action. Examining in
                // inv-bartender adds no message.
                inventory.ExamineItem(Ref("inv-larry"), Ref("item-phone"));
                inventory.CombineItems(Ref("inv-larry"), Ref("item-key"), Ref("item-phone"));
                inventory.CombineItems(Ref("inv-larry"), Ref("item-key"), Ref("item-key"));
                inventory.ExamineItem(Ref("inv-bartender"), Ref("item-phone"));
                Engine.RunFrames(3);
            }
            finally
            {
                Set(entry, "inventoryPrefab", null);
            }
            Assert.Equal(new[] { "looked at the phone", "phone with key", "key with anything" }, logs.Where(l => l.Contains("phone") || l.Contains("key")).ToArray());
        }
    }

    public class GameItemsInventoryViewTests : GameItemsTest
    {
        /// <summary>
        /// The parent under which the view builds item buttons; the buttons property searches it.
        /// </summary>
        private readonly GameObject items;
        /// <summary>
        /// The panel's canvas group, whose alpha shows how far the show or hide tween has got.
        /// </summary>
        private readonly CanvasGroup app;
        private readonly InventoryView view;

        /// <summary>The inventory app as its scene holds it: the panel with the button row, its two positions and the item button prefab with background, icon and badge.</summary>
        public GameItemsInventoryViewTests()
        {
            // The pointer events sent by the tests need an EventSystem in the scene.
            EventSystemObject();
            GameObject button = Root("ItemButton");
            // The button prefab gets select and deselect tweens of 0.1 s, with its background,
            // icon and badge children as references.
            InventoryItemButton prefab = Add<InventoryItemButton>(button, "{'selectEasingDuration':0.1,'deselectEasingDuration':0.1}",
                ("backgroundImage", Part<Image>("Background", button)), ("iconImage", Part<Image>("Icon", button)), ("notificationObject", Child(button, "Badge")));
            GameObject root = Root("Inventory");
            (string, object)[] panel = Panel(root, out app, ("itemButtonPrefab", prefab));
            items = Child(app.gameObject, "Items");
            // The view's show and hide tweens take 0.2 s; the equipped background is given as a
            // sprite named Equipped, which the tests read back from the Background image.
            view = Add<InventoryView>(root, "{'activateDuration':0.2,'deactivateDuration':0.2,'itemEquippedBackground':{'name':'Equipped'}}", panel.Append(("itemButtonParent", items.transform)).ToArray());
            // Only the button becomes a prefab; the view builds its buttons from it, and one frame
            // after activation the row for the current inventory exists.
            Prefabs(button);
            root.SetActive(true);
            Engine.RunFrame();
        }

        /// <summary>
        /// In child order, which follows the items' order in the inventory, so buttons[1] is the
        /// second item.
        /// </summary>
        private InventoryItemButton[] buttons => items.GetComponentsInChildren<InventoryItemButton>();

        private static Image image(InventoryItemButton button, string name) => button.transform.Find(name).GetComponent<Image>();

        /// <summary>
        /// At start the panel is hidden at alpha 0, with one button for the phone. The added key
        /// gets the second button, the Equipped background and a badge. Hovering selects it, clears
        /// its badge and scales it to 1.2 within the 0.2 s step, and leaving it plus unequipping
        /// brings back scale 1 and no background sprite.
        /// </summary>
        [Fact]
        public void ViewBuildsAButtonPerItemWithIconEquippedMarkAndBadgeAndHoveringSelectsTheItem()
        {
            InventorySystem inventory = Sys<InventorySystem>();
            Assert.Equal(new[] { "PhoneIcon" }, buttons.Select(b => image(b, "Icon").overrideSprite.name));
            Assert.Equal(0f, app.alpha);

            inventory.AddItem(Ref("inv-larry"), Ref("item-key"));
            inventory.SetEquippedItem(Ref("item-key"));
            Engine.RunFrame();
            InventoryItemButton key = buttons[1];
            Assert.Equal("KeyIcon", image(key, "Icon").overrideSprite.name);
            Assert.Equal("Equipped", image(key, "Background").overrideSprite.name);
            Assert.True(key.transform.Find("Badge").gameObject.activeSelf);
            Assert.False(buttons[0].transform.Find("Badge").gameObject.activeSelf);

            // Pointer enter and exit are sent straight to the button through ExecuteEvents,
            // without a raycast.
            ExecuteEvents.Execute(key.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            Engine.RunFor(0.2f);
            Assert.Equal("item-key", inventory.GetSelectedItem().KeyId);
            Assert.False(key.transform.Find("Badge").gameObject.activeSelf);
            Assert.Equal(1.2f, key.transform.localScale.x, 3);

            ExecuteEvents.Execute(key.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
            inventory.ClearEquippedItem();
            Engine.RunFor(0.2f);
            Assert.Null(inventory.GetSelectedItem());
            Assert.Equal(1f, key.transform.localScale.x, 3);
            Assert.Null(image(key, "Background").overrideSprite);
        }

        /// <summary>
        /// OnEnteredArea raises AreaEnteredEvent only while the panel is fully shown: the calls
        /// before Show and after Hide are ignored, so the count ends at 1. With 0.2 s tweens the
        /// alpha is part way at 0.1 s, and the app moves between the standby position at −300 and
        /// the active one at 0.
        /// </summary>
        [Fact]
        public void ShowAndHideTweenThePanelAndAreaEventsPassOnlyWhileItIsShown()
        {
            int entered = 0;
            view.AreaEnteredEvent += () => entered++;
            view.OnEnteredArea(null);
            Assert.Equal(-300f, ((RectTransform)app.transform).anchoredPosition.x);

            // SetVisibilityState is a coroutine, so it runs only when started on a MonoBehaviour.
            view.StartCoroutine(view.SetVisibilityState(VisibilityStateEnum.Show));
            Engine.RunFor(0.1f);
            Assert.InRange(app.alpha, 0.1f, 0.9f);
            Engine.RunFor(0.2f);
            view.OnEnteredArea(null);
            Assert.Equal(1f, app.alpha);
            Assert.Equal(0f, ((RectTransform)app.transform).anchoredPosition.x);

            view.StartCoroutine(view.SetVisibilityState(VisibilityStateEnum.Hide));
            Engine.RunFor(0.3f);
            view.OnEnteredArea(null);
            Assert.Equal(0f, app.alpha);
            Assert.Equal(-300f, ((RectTransform)app.transform).anchoredPosition.x);
            Assert.Equal(1, entered);
        }

        /// <summary>
        /// Switching to char-bartender rebuilds the row for inv-bartender's key. The phone is added
        /// while the view is disabled, so no button exists for it; removing it must not fail, and
        /// removing the key then leaves no buttons.
        /// </summary>
        [Fact]
        public void SwitchingToAnotherCharactersInventoryRebuildsTheButtonsAndRemovingAnItemWithoutButtonIsIgnored()
        {
            InventorySystem inventory = Sys<InventorySystem>();
            Sys<CharacterSystem>().SetMainCharacter(Ref("char-bartender"));
            Engine.RunFrame();
            Assert.Equal(new[] { "KeyIcon" }, buttons.Select(b => image(b, "Icon").overrideSprite.name));

            view.enabled = false;
            inventory.AddItem(Ref("inv-bartender"), Ref("item-phone"));
            view.enabled = true;
            inventory.RemoveItem(Ref("inv-bartender"), Ref("item-phone"));
            inventory.RemoveItem(Ref("inv-bartender"), Ref("item-key"));
            Engine.RunFrame();
            Assert.Empty(buttons);
        }
    }

    public class GameItemsDialogueTests : GameItemsTest
    {
        [Fact]
        public void DialogueShowsAButtonPerActiveOptionAndAChoiceHidesTheViewWaitsForTheRunningActionThenRunsIt()
        {
            // Graph gives the graph the '$id' passed in and its element that id plus '-e', here
            // 'off' and 'off-e'; the second copy is renamed to 'shut' so the ids within one asset
            // stay distinct.
            string off = Graph("off", "Expressions.ConstBoolElement", "'boolValue':false");
            // Three options: an active text option bound to 'ask'; a text option made inactive by
            // the off graph, so it gets no button; and a subtitle option disabled by the shut
            // graph, whose 'refuse' disabled action runs when it is chosen.
            DialogueData data = Asset<DialogueData>("{'options':[{'isSubtitle':false,'orText':" + R("text-item-phone") + ",'action':{'exposedName':'ask'}}," +
                "{'isSubtitle':false,'orText':" + R("text-item-key") + ",'isActiveExpression':" + off + "}," +
                "{'subtitle':" + R("vo-hello") + ",'isEnabledExpression':" + off.Replace("off", "shut") + ",'action':{'exposedName':'ask'},'disabledAction':{'exposedName':'refuse'}}]}");
            // 'ask' logs and then waits 0.5 s, so it is still running when it is chosen from the
            // dialogue below.
            CBAction ask = Action("[" + Log("asked") + "," + Wait(0.5f) + "]");
            DialogueContext context = Part<DialogueContext>("Talk", null, "{}", ("dialogueData", data));
            // Binds the exposed names the options use to actions.
            context.SetReferenceValue("ask", ask);
            context.SetReferenceValue("refuse", LogAction("refused"));

            EventSystemObject();
            GameObject option = Root("Option");
            // The option template gets its Button and a text box child and becomes a prefab below.
            Add<DialogueButton>(option, "{}", ("button", Add<Button>(option)), ("textbox", Part<TMPro.TextMeshProUGUI>("Text", option)));
            GameObject root = Root("Dialogue");
            (string, object)[] panel = Panel(root, out CanvasGroup app, ("optionTemplate", option.GetComponent<DialogueButton>()));
            GameObject options = Child(app.gameObject, "Options");
            // Enabled options take the white colour ref and disabled ones the highlight ref.
            DialogueView view = Add<DialogueView>(root, "{'deactivateDuration':0.2,'enabledColorRef':" + R("color-white") + ",'disabledColorRef':" + R("color-highlight") + "}",
                panel.Append(("optionParent", Rect(options, 0f))).ToArray());
            Prefabs(option);
            root.SetActive(true);
            // The phone is equipped so that the dialogue start's clearing of it can be checked.
            Sys<InventorySystem>().SetEquippedItem(Ref("item-phone"));

            // Starting the dialogue builds one button per active option, the enabled one in white
            // and the disabled one in the highlight colour, and clears the equipped phone.
            Run(Cmd("Larry.StartDialogueCommand", "'dialogueContext':{'exposedName':'talk'}"), ("talk", context));
            DialogueButton[] buttons = options.GetComponentsInChildren<DialogueButton>();
            TMPro.TextMeshProUGUI[] texts = buttons.Select(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>()).ToArray();
            Assert.Equal(new[] { "Phone", "Hello there." }, texts.Select(t => t.text));
            Assert.Equal(new[] { Color.white, new Color(1f, 0.8f, 0.2f, 1f) }, texts.Select(t => t.color));
            Assert.Null(Sys<InventorySystem>().GetEquippedItem());

            view.StartCoroutine(view.SetVisibilityState(VisibilityStateEnum.Show));
            // 'ask' is already running when the first option is chosen. The view hides within 0.3
            // s while only one 'asked' has been logged; the choice waits for that run and its 0.5
            // s wait to end, so the second 'asked' appears only after 0.6 s.
            Sys<ActionSystem>().StartAction(ask);
            Engine.RunFrame();
            // Clicks are simulated by invoking the button's onClick directly.
            buttons[0].Button.onClick.Invoke();
            Engine.RunFor(0.3f);
            Assert.Equal(0f, app.alpha);
            Assert.Single(logs.FindAll(l => l == "asked"));
            Engine.RunFor(0.3f);
            Assert.Equal(2, logs.FindAll(l => l == "asked").Count);

            // Choosing the disabled option runs its disabled action; ending the dialogue then
            // removes the option buttons.
            buttons[1].Button.onClick.Invoke();
            Engine.RunFor(0.3f);
            Run(Cmd("Larry.EndDialogueCommand"));
            Assert.Equal(new[] { "asked", "asked", "refused" }, logs.Where(l => l == "asked" || l == "refused"));
            Assert.Empty(options.GetComponentsInChildren<DialogueButton>());
        }
    }

    public class GameItemsVoiceOverTests : GameItemsTest
    {
        /// <summary>
        /// Only playing sources parented under the VO Sources object count.
        /// </summary>
        private static AudioSource[] speaking => Object.FindObjectsOfType<AudioSource>().Where(s => s.transform.parent.name == "VO Sources" && s.isPlaying).ToArray();

        /// <summary>
        /// Starting the same line for the same character again while it plays adds no source, so
        /// one clip is heard. SpeakTextCommand waits, so 'spoken' is not logged after 1 s. By 1.6 s
        /// the line has ended, the character is no longer speaking and the voice-over sources are
        /// gone.
        /// </summary>
        [Fact]
        public void SpeakTextPlaysTheLocalisedLineOncePerSpeakerWaitsForItAndFadesItOutAtTheEnd()
        {
            Run(Cmd("Larry.SpeakTextCommand", "'character':" + R("char-larry") + ",'text':" + R("vo-hello")) + "," + Log("spoken"));
            Sys<VoiceOverSystem>().StartCharacterVoiceOver(Ref("char-larry"), Ref("vo-hello"), false);
            Engine.RunFor(1f);
            Assert.Equal(new[] { Resources.Load<AudioClip>("Localisation/Speech/English/Hello") }, speaking.Select(s => s.clip));
            Assert.True(Sys<VoiceOverSystem>().IsCharacterVoiceOverActive(Ref("char-larry")));
            Assert.DoesNotContain("spoken", logs);

            Engine.RunFor(0.6f);
            Assert.Contains("spoken", logs);
            Assert.False(Sys<VoiceOverSystem>().IsCharacterVoiceOverActive(Ref("char-larry")));
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.transform.parent.name == "VO Sources");
        }

        /// <summary>
        /// In the ingame state with German voice-over, the non-waiting character line and Pi line
        /// both play the German clip, and WaitUntilCharacterStopsSpeakingCommand holds the action.
        /// Space skips the text: two frames later both sources are fading at volume 0.33; two more
        /// and all are stopped and the action logs 'went on'.
        /// </summary>
        [Fact]
        public void TheSkipTextInputStopsEveryLineAndTheWaitingActionGoesOn()
        {
            Sys<ZalveTec.GlobalState.GlobalStateSystem>().SetGameState(Ref("state-ingame"));
            Sys<ZalveTec.Localisation.LocalisationSystem>().SetVOLanguage(Ref("lang-de"));
            Run("{'$type':'ZalveTec.Actions.CBStartCutsceneStatement'}," + Cmd("Larry.SpeakTextCommand", "'character':" + R("char-larry") + ",'text':" + R("vo-hello") + ",'wait':false") + "," +
                Cmd("Larry.PiTextCommand", "'text':" + R("vo-hello") + ",'wait':false") + "," + Cmd("Larry.WaitUntilCharacterStopsSpeakingCommand", "'character':" + R("char-larry")) + "," + Log("went on") +
                ",{'$type':'ZalveTec.Actions.CBEndCutsceneStatement'}");
            Assert.Equal(2, speaking.Count(s => s.clip == Resources.Load<AudioClip>("Localisation/Speech/German/Hello")));
            Assert.True(Sys<VoiceOverSystem>().IsPiVoiceOverActive());

            Input.QueueEvent("Space");
            Engine.RunFrames(2);
            Assert.Equal(new[] { 0.33f, 0.33f }, speaking.Select(s => (float)System.Math.Round(s.volume, 2)));
            Engine.RunFrames(2);
            Assert.Contains("went on", logs);
            Assert.False(Sys<VoiceOverSystem>().IsPiVoiceOverActive());
            Assert.Empty(speaking);
        }
    }

    public class GameItemsSubtitleTests : GameItemsTest
    {
        private static VoiceOverSystem voiceOver => Sys<VoiceOverSystem>();

        /// <summary>
        /// The char-larry and Pi lines display in white and the Pi colour and are cleared in that
        /// order; with the show-subtitles pref off, the bartender line raises no event. Selecting
        /// and clearing the phone shows and clears its hover text, the mouse over and off the door
        /// hotspot does the same for the hotspot's text, and the titlecard commands display in
        /// highlight and clear.
        /// </summary>
        [Fact]
        public void SubtitleSystemTurnsVoiceOverSelectionsAndTitlecardCommandsIntoDisplayAndClearEvents()
        {
            SubtitleSystem subtitles = Sys<SubtitleSystem>();
            List<string> events = new List<string>();
            subtitles.DisplaySubtitleTextEvent += (id, data) => events.Add(data.Speaker + ": " + data.Text + " " + data.Color);
            // Ids starting with 'char' are kept; any other clear is recorded as 'pi', the only
            // other speaker started.
            subtitles.ClearSubtitleTextEvent += id => events.Add("clear " + (id.StartsWith("char") ? id : "pi"));
            subtitles.DisplayHoverTextEvent += (id, data) => events.Add("hover " + data.Text);
            subtitles.ClearHoverTextEvent += id => events.Add("clear hover");
            subtitles.DisplayTitlecardEvent += (id, data) => events.Add("titlecard " + data.Text + " " + data.Color);
            subtitles.ClearTitlecardEvent += id => events.Add("clear titlecard");

            voiceOver.StartCharacterVoiceOver(Ref("char-larry"), Ref("vo-hello"), false);
            voiceOver.StartPiVoiceOver(Ref("vo-hello"), true);
            voiceOver.StopCharacterVoiceOver(Ref("char-larry"));
            voiceOver.StopPiVoiceOver();
            Sys<PlayerPrefsSystem>().SetBool(Ref("pref-show-subtitles"), false);
            voiceOver.StartCharacterVoiceOver(Ref("char-bartender"), Ref("vo-hello"), false);
            Sys<InventorySystem>().SetSelectedItem(Ref("item-phone"));
            Sys<InventorySystem>().ClearSelectedItem();

            // An orthographic camera at z = −10, registered as a main camera, and a 2×2 collider
            // at the origin let the first mouse position hover the door and the second leave it,
            // as the expected events require.
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            GameObject rig = Root("Cameras");
            ZalveTec.Cameras.CameraComponent view = Add<ZalveTec.Cameras.CameraComponent>(rig, "{}", ("camera", camera));
            // The camera component joins the collection's main cameras, and the collection
            // activates when enabled.
            Add<ZalveTec.Cameras.CameraCollection>(rig, "{'activateWhenEnabled':true}").MainCameras.Add(view);
            rig.SetActive(true);
            GameObject door = Root("Door");
            door.layer = 9;
            door.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f), new Vector2(-1f, 1f) };
            // The collider links to the hotspot on the same object, whose hover text the subtitle
            // system raises.
            Add<HotspotColliderComponent>(door, "{}", ("linkedHotspot", Add<HotspotComponent>(door, "{'hoverText':" + R("text-screen-bar") + "}")));
            door.SetActive(true);
            Input.QueueEvent("mouse 960 540");
            Engine.RunFrames(2);
            Input.QueueEvent("mouse 10 10");
            Run(Cmd("Larry.DisplayTitlecardCommand", "'text':" + R("text-title") + ",'color':" + R("color-highlight")) + "," + Cmd("Larry.ClearTitlecardCommand"));

            Color pi = new Color(0.4f, 0.8f, 1f, 1f), highlight = new Color(1f, 0.8f, 0.2f, 1f);
            Assert.Equal(new[] { "Larry: Hello there. " + Color.white, "Pi: Hello there. " + pi, "clear char-larry", "clear pi", "hover Phone", "clear hover",
                "hover Lefty's Bar", "clear hover", "titlecard The Adventure " + highlight, "clear titlecard" }, events);
        }

        /// <summary>
        /// After 0.2 s the line pool shows the bartender line in the highlight colour and the Pi
        /// line in the Pi colour, and the text pool shows the selected key in the hover colour. The
        /// card pool shows the white titlecard, which has no CanvasGroup, so its alpha part is
        /// empty. After clearing, the bartender line still shows three frames later while it hides
        /// and is gone after 0.2 s, while the Pi line stays.
        /// </summary>
        [Fact]
        public void SubtitlesViewShowsTheTextsFromItsPoolsInTheSpeakersColourAndHidesThemOnClear()
        {
            GameObject hover = Root("HoverText"), line = Root("Subtitle"), card = Root("Titlecard");
            // Hover text and subtitle prefabs get a CanvasGroup to fade; the titlecard prefab has
            // none.
            TextDisplay hoverPrefab = Add<TextDisplay>(hover, "{'showDuration':0.1,'hideDuration':0.1}", ("textbox", Part<TMPro.TextMeshProUGUI>("Text", hover)), ("contentGroup", Add<CanvasGroup>(hover)));
            SubtitleDisplay linePrefab = Add<SubtitleDisplay>(line, "{'showDuration':0.1,'hideDuration':0.1}", ("subtitleTextbox", Part<TMPro.TextMeshProUGUI>("Text", line)), ("contentGroup", Add<CanvasGroup>(line)));
            TitlecardDisplay cardPrefab = Add<TitlecardDisplay>(card, "{}", ("textbox", Part<TMPro.TextMeshProUGUI>("Text", card)));
            Prefabs(hover, line, card);
            GameObject root = Root("Subtitles");
            GameObject texts = Child(root, "Texts"), lines = Child(root, "Lines"), cards = Child(root, "Cards");
            Add<SubtitlesView>(root, "{'hoverTextColor':" + R("color-highlight") + "}", ("textContainer", Rect(texts, 0f)), ("subtitleContainer", Rect(lines, 0f)), ("titlecardContainer", Rect(cards, 0f)),
                ("textDisplayPrefab", hoverPrefab), ("subtitleDisplayPrefab", linePrefab), ("titlecardDisplayPrefab", cardPrefab));
            root.SetActive(true);
            // Each entry is text, colour and the alpha of the nearest CanvasGroup above the text,
            // or nothing when there is none.
            Func<GameObject, string[]> shown = container => container.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text + " " + t.color + " " + t.GetComponentInParent<CanvasGroup>()?.alpha).ToArray();

            voiceOver.StartCharacterVoiceOver(Ref("char-bartender"), Ref("vo-hello"), false);
            voiceOver.StartPiVoiceOver(Ref("vo-hello"), false);
            Sys<InventorySystem>().SetSelectedItem(Ref("item-key"));
            Sys<SubtitleSystem>().DisplayTitlecard(Ref("color-white"), Ref("text-title"));
            Engine.RunFor(0.2f);
            Color highlight = new Color(1f, 0.8f, 0.2f, 1f);
            Assert.Equal(new[] { "Hello there. " + highlight + " 1", "Hello there. " + new Color(0.4f, 0.8f, 1f, 1f) + " 1" }, shown(lines));
            Assert.Equal(new[] { "Key " + highlight + " 1" }, shown(texts));
            Assert.Equal(new[] { "The Adventure " + Color.white + " " }, shown(cards));

            voiceOver.StopCharacterVoiceOver(Ref("char-bartender"));
            Sys<InventorySystem>().ClearSelectedItem();
            Sys<SubtitleSystem>().ClearTitlecard();
            Engine.RunFrames(3);
            Assert.Equal(2, shown(lines).Length);
            Engine.RunFor(0.2f);
            Assert.Equal(new[] { "Hello there. " + new Color(0.4f, 0.8f, 1f, 1f) + " 1" }, shown(lines));
            Assert.Empty(shown(texts));
            Assert.Empty(shown(cards));
        }
    }

    public class GameItemsAudioTests : GameItemsTest
    {
        /// <summary>The audio system's pooled sources in use, as clip name, volume (one decimal) and loop.</summary>
        private static string[] playing => Object.FindObjectsOfType<AudioSource>().Where(s => s.transform.parent.name == "Audio Sources" && s.isPlaying)
            .Select(s => (s.clip == null ? "one-shot" : s.clip.name) + " " + System.Math.Round(s.volume, 1).ToString(System.Globalization.CultureInfo.InvariantCulture) + (s.loop ? " loop" : "")).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        /// <summary>Loads the street screen as its scene does: the screen info with its walkmap, tintmap and bounds, then entering it.</summary>
        private static void enterStreet()
        {
            // Frames run until the Street scene is active before the screen objects are built, so
            // new objects land in that scene.
            Sys<ScreenSystem>().LoadScreen(Ref("screen-street"));
            Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Street");
            GameObject screen = Root("Screen");
            Add<TintmapController>(screen);
            Add<ZalveTec.Fade.SimpleFadeComponent>(screen, "{'ActivateWhenEnabled':true}");
            // The list entries only name the walkmap, tintmap and bounds; the walkmap entry's
            // component is attached by reflection next, since this JSON cannot hold a component
            // reference.
            ScreenInfo info = Add<ScreenInfo>(screen, "{'screenWalkmapList':[{'walkmapName':'Walkmap'}],'screenTintmapList':[{'tintmapName':'Tintmap'}],'screenBoundsList':[{'boundsName':'Bounds'}]}");
            ((List<ScreenInfoWalkmapListEntry>)Get(info, "screenWalkmapList"))[0].Walkmap = Add<WalkmapComponent>(screen);
            screen.SetActive(true);
            // Entered without a fade; the assertion expects the command to put the game into
            // state-ingame.
            Run(Cmd("Larry.EnterScreenCommand", "'fadeInOnScreenChange':false"));
            Assert.Equal("state-ingame", Sys<ZalveTec.GlobalState.GlobalStateSystem>().GetGameState().KeyId);
        }

        /// <summary>
        /// The street track fades in to 0.6: between 0.1 and 0.5 at 0.3 s, full at 1 s. Setting
        /// music for screen-bar leaves the current screen alone, while setting screen-street to
        /// music-bar with a 0.2 s fade switches clips at 0.8 within 0.2 s. Escape opens the menu,
        /// and the music is gone within 0.3 s.
        /// </summary>
        [Fact]
        public void ScreenMusicFadesInOnAScreenChangeSwitchesByCommandAndStopsWithTheMenuAndASceneChange()
        {
            enterStreet();
            Engine.RunFor(0.3f);
            Assert.Matches("^Street 0\\.[1-5]$", playing.Single());
            Engine.RunFor(0.7f);
            Assert.Equal(new[] { "Street 0.6" }, playing);

            Run(Cmd("Larry.SetBackgroundMusicCommand", "'screenRef':" + R("screen-bar") + ",'backgroundMusicRef':" + R("music-street")) + "," +
                Cmd("Larry.SetBackgroundMusicFadeConfigCommand", "'fadeConfig':{'Duration':0.2}") + "," +
                Cmd("Larry.SetBackgroundMusicCommand", "'screenRef':" + R("screen-street") + ",'backgroundMusicRef':" + R("music-bar")));
            Engine.RunFor(0.2f);
            Assert.Equal(new[] { "LeftysBar 0.8" }, playing);

            Input.QueueEvent("Escape");
            Engine.RunFor(0.3f);
            Assert.Empty(playing);

            // With the fade config cleared and the street music restored, the scene change fades
            // the track out: 0.3 after 0.5 s, silent after 1.1 s.
            Run(Cmd("Larry.SetBackgroundMusicFadeConfigCommand", "'clearFadeConfig':true") + "," +
                Cmd("Larry.SetBackgroundMusicCommand", "'screenRef':" + R("screen-street") + ",'backgroundMusicRef':" + R("music-street")));
            Sys<ScreenSystem>().LoadScene("MainMenu");
            Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
            Engine.RunFor(0.5f);
            Assert.Equal(new[] { "Street 0.3" }, playing);
            Engine.RunFor(0.6f);
            Assert.Empty(playing);

            // A screen entered while the scene change still fades the old track out lets it end.
            enterStreet();
            Engine.RunFor(1.2f);
            Sys<ScreenSystem>().LoadScene("MainMenu");
            Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu");
            enterStreet();
            Engine.RunFor(2f);
            Assert.Equal(new[] { "Street 0.6" }, playing);
        }

        /// <summary>
        /// Volume prefs become decibels: 0 gives −40, 1 gives 0, 0.5 gives −5.9 and the starting
        /// music pref −1.9, while mute drives the master to −40. A master override of 0.5 sets
        /// −5.9, and clearing it returns to 0 dB.
        /// </summary>
        [Fact]
        public void VolumePrefsReachTheMixerInDecibelsAndTheMuteAndTheMasterOverrideFollowThePref()
        {
            UnityEngine.Audio.AudioMixer mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("Audio/MainMixer");
            PlayerPrefsSystem prefs = Sys<PlayerPrefsSystem>();
            // Rounded to one decimal; NaN marks a parameter the mixer does not expose.
            Func<string, double> db = name => mixer.GetFloat(name, out float value) ? System.Math.Round(value, 1) : double.NaN;
            Assert.Equal(-1.9, db("MusicVolume"));

            prefs.SetFloat(Ref("pref-sfx-volume"), 0f);
            prefs.SetFloat(Ref("pref-ambient-volume"), 0.5f);
            prefs.SetFloat(Ref("pref-vo-volume"), 1f);
            prefs.SetBool(Ref("pref-mute"), true);
            Assert.Equal(new[] { -40.0, -5.9, 0.0, -40.0 }, new[] { db("SFXVolume"), db("AmbientVolume"), db("VOVolume"), db("MasterVolume") });

            prefs.SetBool(Ref("pref-mute"), false);
            Sys<AudioSystem>().SetMasterVolume(0.5f);
            Assert.Equal(-5.9, db("MasterVolume"));
            Sys<AudioSystem>().ClearMasterVolume();
            Assert.Equal(0.0, db("MasterVolume"));
        }

        /// <summary>
        /// Rain loops its clip at volume 0.5 and birds play a clipless one-shot after waits of 0.1
        /// to 0.15 s, so both show within 0.25 s. PlaySFXCommand with wait holds 'sfx done' back
        /// until the sound has finished, which the test expects within 0.3 s. With both ambients
        /// disabled and their fades past, only the SFX group clip and the UI select sound remain.
        /// </summary>
        [Fact]
        public void AmbientComponentsLoopAndScatterTheirSoundsWhileEnabledAndEffectsPlayFromThePool()
        {
            AmbientAudioComponent rain = Part<AmbientAudioComponent>("Rain", null, "{'id':'rain','ambientSound':{'$ref':'Audio/Sounds/StepWood'},'volume':0.5,'fadeInConfig':{'Duration':0.2},'fadeOutConfig':{'Duration':0.2}}");
            AmbientRandomComponent birds = Part<AmbientRandomComponent>("Birds", null, "{'id':'birds','ambientRandomSfx':{'Clips':[{'$ref':'Audio/Sounds/StepPavement'}]},'volume':1,'MinWaitTime':0.1,'MaxWaitTime':0.15," +
                "'fadeInConfig':{'Duration':0},'fadeOutConfig':{'Duration':0}}");
            Engine.RunFor(0.25f);
            Assert.Equal(new[] { "StepWood 0.5 loop", "one-shot 1" }, playing);

            Run(Cmd("Larry.PlaySFXCommand", "'sfxClip':{'$ref':'Audio/Sounds/StepPavement'},'wait':true") + "," + Log("sfx done"));
            Assert.Contains("StepPavement 1", playing);
            Assert.DoesNotContain("sfx done", logs);
            Engine.RunFor(0.3f);
            Assert.Contains("sfx done", logs);

            rain.gameObject.SetActive(false);
            birds.gameObject.SetActive(false);
            Run(Cmd("Larry.PlaySFXGroupCommand", "'sfxGroup':{'Clips':[{'$ref':'Audio/Sounds/StepWood'}]}"));
            // Sending a select event to the UIAudioComponent plays its select sound.
            ExecuteEvents.Execute(Part<UIAudioComponent>("Button", null, "{'selectSFX':{'$ref':'Audio/Sounds/StepPavement'}}").gameObject, new BaseEventData(null), ExecuteEvents.selectHandler);
            Engine.RunFor(0.25f);
            Assert.Equal(new[] { "StepPavement 1", "StepWood 1" }, playing);
        }
    }

    public class GameItemsOptionsTests : GameItemsTest
    {
        private static PlayerPrefsSystem prefs => Sys<PlayerPrefsSystem>();

        /// <summary>
        /// Invokes onClick and hands the button back so calls can be chained.
        /// </summary>
        private static Button click(Button button)
        {
            button.onClick.Invoke();
            return button;
        }

        /// <summary>
        /// The graphics test applies 1600×900 fullscreen, so every test of this class ends by
        /// restoring 1920×1080 windowed for the tests after it.
        /// </summary>
        public override void Dispose()
        {
            Screen.SetResolution(1920, 1080, false);
            base.Dispose();
        }

        /// <summary>
        /// The VO pref is set before activation so the sliders read 0.3 on enable; the others show
        /// their defaults. Mute fades the slider group to the inactive alpha and makes it
        /// non-interactable. Slider i set to i/4 writes 0, 0.25, 0.5 and 0.75 to the four prefs at
        /// once.
        /// </summary>
        [Fact]
        public void AudioOptionsStartAtThePrefsAndWriteTheMuteAndTheSlidersBackToThem()
        {
            GameObject root = Root("Audio");
            Toggle mute = Part<Toggle>("Mute", root);
            CanvasGroup group = Part<CanvasGroup>("Volumes", root);
            // The four sliders sit inside the group that mute dims.
            Slider[] sliders = new[] { "SFX", "Music", "Ambient", "VO" }.Select(n => Part<Slider>(n, group.gameObject)).ToArray();
            Add<AudioOptions>(root, "{'muteSettingsRef':" + R("pref-mute") + ",'sfxVolumeSettingRef':" + R("pref-sfx-volume") + ",'musicVolumeSettingRef':" + R("pref-music-volume") +
                ",'ambientVolumeSettingRef':" + R("pref-ambient-volume") + ",'voVolumeSettingRef':" + R("pref-vo-volume") + ",'volumeSliderGroupActiveAlpha':1,'volumeSliderGroupInactiveAlpha':0.5}",
                ("muteToggle", mute), ("volumeSliderGroup", group), ("sfxVolumeSlider", sliders[0]), ("musicVolumeSlider", sliders[1]), ("ambientVolumeSlider", sliders[2]), ("voVolumeSlider", sliders[3]));
            prefs.SetFloat(Ref("pref-vo-volume"), 0.3f);
            root.SetActive(true);
            Engine.RunFrame();
            Assert.Equal(new[] { 1f, 0.8f, 1f, 0.3f }, sliders.Select(v => v.value));
            Assert.True(group.interactable);

            mute.isOn = true;
            for (int i = 0; i < 4; i++)
            {
                sliders[i].value = i / 4f;
            }
            Assert.True(prefs.GetBool(Ref("pref-mute")));
            Assert.Equal(0.5f, group.alpha);
            Assert.False(group.interactable);
            Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, new[] { "sfx", "music", "ambient", "vo" }.Select(n => prefs.GetFloat(Ref("pref-" + n + "-volume"))));
        }

        /// <summary>
        /// With 1920×1080 at index 2 of three resolutions, Right wraps 2 to 0 and marks a pending
        /// change, and Left twice goes 0, 2, 1. The fullscreen toggle is not applied yet; Apply
        /// sets 1600×900 fullscreen and dims the buttons again. Right then Clear returns the
        /// dropdown to the applied index 1, while brightness takes effect at once.
        /// </summary>
        [Fact]
        public void GraphicOptionsListTheResolutionsWrapTheirArrowsApplyOnlyOnApplyAndSetTheBrightnessAtOnce()
        {
            Sys<SettingsSystem>().ApplyBrightness(0.5f);
            GameObject root = Root("Graphics");
            TMPro.TMP_Dropdown resolution = Part<TMPro.TMP_Dropdown>("Resolution", root);
            Button left = Part<Button>("Left", root), right = Part<Button>("Right", root), apply = Part<Button>("Apply", root), clear = Part<Button>("Clear", root);
            Toggle fullscreen = Part<Toggle>("Fullscreen", root);
            // The slider minimum of −1 allows the −0.25 brightness set at the end.
            Slider brightness = Part<Slider>("Brightness", root, "{'m_MinValue':-1}");
            CanvasGroup buttons = Part<CanvasGroup>("Buttons", root);
            // The buttons group's alpha marks pending changes: 1 while there are any, 0.5 when the
            // dropdown matches the applied state.
            Add<GraphicOptions>(root, "{'buttonGroupActiveAlpha':1,'buttonGroupInactiveAlpha':0.5}", ("backButton", Part<Button>("Back", root)), ("resolutionDropdown", resolution),
                ("resolutionButtonLeft", left), ("resolutionButtonRight", right), ("fullscreenToggle", fullscreen), ("brightnessSlider", brightness), ("buttonsGroup", buttons),
                ("applyButton", apply), ("clearButton", clear));
            root.SetActive(true);
            Engine.RunFrame();
            Assert.Equal(new[] { "1280 x 720", "1600 x 900", "1920 x 1080" }, resolution.options.Select(o => o.text));
            Assert.Equal(2, resolution.value);
            Assert.Equal(0.5f, brightness.value, 4);
            Assert.Equal(0.5f, buttons.alpha);

            click(right);
            Assert.Equal(0, resolution.value);
            Assert.Equal(1f, buttons.alpha);
            click(left);
            click(left);
            fullscreen.isOn = true;
            Assert.Equal(1920, Screen.width);
            click(apply);
            Assert.Equal(new[] { 1600, 900 }, new[] { Screen.width, Screen.height });
            Assert.True(Screen.fullScreen);
            Assert.Equal(0.5f, buttons.alpha);

            click(right);
            click(clear);
            Assert.Equal(1, resolution.value);
            brightness.value = -0.25f;
            Assert.Equal(-0.25f, Sys<SettingsSystem>().GetBrightness(), 4);
        }

        /// <summary>
        /// Text has three languages and VO two. TextRight moves from English to German, and
        /// VoiceLeft wraps from English to German. Both stay staged, with the text pref still
        /// lang-en, until Apply, while the subtitles toggle writes its pref at once; after Apply
        /// the title text is German too. Right then Clear goes back to the applied index 1.
        /// </summary>
        [Fact]
        public void LanguageOptionsStageTheLanguagesUntilApplyAndClearReturnsToTheAppliedOnes()
        {
            GameObject root = Root("Languages");
            TMPro.TMP_Dropdown text = Part<TMPro.TMP_Dropdown>("Text", root), voice = Part<TMPro.TMP_Dropdown>("Voice", root);
            Button textRight = Part<Button>("TextRight", root), voiceLeft = Part<Button>("VoiceLeft", root), apply = Part<Button>("Apply", root), clear = Part<Button>("Clear", root);
            Toggle subtitles = Part<Toggle>("Subtitles", root);
            Add<LanguageOptions>(root, "{'useCustomLanguagesSettingRef':" + R("pref-custom-languages") + ",'textLanguageSettingRef':" + R("pref-text-language") + ",'voLanguageSettingRef':" +
                R("pref-vo-language") + ",'showSubtitlesRef':" + R("pref-show-subtitles") + "}", ("backButton", Part<Button>("Back", root)), ("textLanguageDropdown", text),
                ("textLanguageButtonLeft", Part<Button>("TextLeft", root)), ("textLanguageButtonRight", textRight), ("voLanguageDropdown", voice), ("voLanguageButtonLeft", voiceLeft),
                ("voLanguageButtonRight", Part<Button>("VoiceRight", root)), ("buttonsGroup", Part<CanvasGroup>("Buttons", root)), ("applyButton", apply), ("clearButton", clear), ("subtitlesToggle", subtitles));
            root.SetActive(true);
            Engine.RunFrame();
            Assert.Equal(new[] { "English", "German", "French" }, text.options.Select(o => o.text));
            Assert.Equal(new[] { "English", "German" }, voice.options.Select(o => o.text));
            Assert.True(subtitles.isOn);

            click(textRight);
            click(voiceLeft);
            subtitles.isOn = false;
            Assert.Equal("lang-en", prefs.GetString(Ref("pref-text-language")));
            Assert.False(prefs.GetBool(Ref("pref-show-subtitles")));
            click(apply);
            Assert.Equal(new[] { "lang-de", "lang-de", "Das Abenteuer" }, new[] { prefs.GetString(Ref("pref-text-language")), prefs.GetString(Ref("pref-vo-language")),
                Sys<ZalveTec.Localisation.LocalisationSystem>().GetText(Ref("text-title")) });

            click(textRight);
            click(clear);
            Assert.Equal(1, text.value);
        }
    }

    public class GameItemsBossKeyTests : GameItemsTest
    {
        /// <summary>
        /// After a Left Control down event and B, the cover shows and the master volume drops to
        /// −40 dB; the next B hides the cover and restores 0 dB.
        /// </summary>
        [Fact]
        public void TheBossKeyMutesTheMasterVolumeBehindItsCoverAndTheNextPressRestoresBoth()
        {
            UnityEngine.Audio.AudioMixer mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("Audio/MainMixer");
            GameObject root = Root("BossKey");
            GameObject cover = Child(root, "Cover");
            Add<BossKeyView>(root, "{}", ("canvasObject", cover));
            root.SetActive(true);
            // Read raw in decibels; NaN if the parameter is not exposed.
            Func<float> master = () => mixer.GetFloat("MasterVolume", out float value) ? value : float.NaN;

            Input.QueueEvent("down LeftControl");
            Input.QueueEvent("B");
            Engine.RunFrames(2);
            Assert.True(cover.activeSelf);
            Assert.Equal(-40f, master(), 3);

            Input.QueueEvent("B");
            Engine.RunFrames(2);
            Assert.False(cover.activeSelf);
            Assert.Equal(0f, master(), 3);
        }
    }

    public class GameItemsDeveloperTests : GameItemsTest
    {
        /// <summary>Forgets the developer check, as a new run of the program does.</summary>
        private static void newRun()
        {
            foreach (string field in new[] { "_isDeveloper", "_isDeveloper_Initialized" })
            {
                // Both static flags are cleared, so the next developer check runs again instead of
                // using its stored result.
                typeof(DebugExtension).GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
            }
        }

        public override void Dispose()
        {
            // Clears the check so an unlocked developer state does not carry into later tests.
            newRun();
            base.Dispose();
        }

        private static void press(string key)
        {
            Input.QueueEvent(key);
            // Two frames give the queued key time to be read and handled.
            Engine.RunFrames(2);
        }

        /// <summary>
        /// The voice-over line is started so the overlay has an active line to show. With dev.ini
        /// holding the text followed by a newline, none of the keys changes the last GUI label and
        /// no pref is written. With the text alone, F9 shows a label ending with the active line,
        /// and F2 and F11 open the language and settings overlays. The overlays write back six
        /// prefs, with music at 0.8, SFX at 1 and mute off.
        /// </summary>
        [Fact]
        public void DevIniUnlocksTheOverlaysThatOpenOnTheirKeysAndShowAndKeepThePrefs()
        {
            GameObject overlays = Root("Developer");
            Add<DebugUIView>(overlays);
            Add<LocalisationSystemSettingsDebugView>(overlays, "{'useCustomLanguagesSettingRef':" + R("pref-custom-languages") + ",'textLanguageSettingRef':" + R("pref-text-language") + ",'voLanguageSettingRef':" + R("pref-vo-language") + "}");
            Add<AudioSystemSettingsDebugView>(overlays, "{'muteSettingsRef':" + R("pref-mute") + ",'sfxVolumeSettingRef':" + R("pref-sfx-volume") + ",'backgroundVolumeSettingRef':" + R("pref-music-volume") +
                ",'ambientVolumeSettingRef':" + R("pref-ambient-volume") + ",'voVolumeSettingRef':" + R("pref-vo-volume") + "}");
            Add<SubtitlesSystemSettingsDebugView>(overlays, "{'showSubtitlesRef':" + R("pref-show-subtitles") + "}");
            Add<SettingsSystemSettingsDebugView>(overlays);
            overlays.SetActive(true);
            // A set, so a pref written more than once counts once.
            HashSet<string> written = new HashSet<string>();
            Sys<PlayerPrefsSystem>().PlayerPrefsChangedEvent += pref => written.Add(pref.KeyId);
            Sys<VoiceOverSystem>().StartCharacterVoiceOver(Ref("char-larry"), Ref("vo-hello"), false);

            newRun();
            File.WriteAllText(Path.Combine(DataPath, "dev.ini"), "DEV_PASSWORD_PLACEHOLDER\n");
            string shown = GUI.lastLabel;
            press("F9");
            press("F2");
            press("F11");
            Assert.Equal(shown, GUI.lastLabel);
            Assert.Empty(written);

            newRun();
            File.WriteAllText(Path.Combine(DataPath, "dev.ini"), "DEV_PASSWORD_PLACEHOLDER");
            press("F9");
            Assert.EndsWith("VO: Hello [Larry: Hello there.]\r\n", GUI.lastLabel);
            press("F9");
            press("F2");
            Assert.Equal("VO Language", GUI.lastLabel);
            press("F11");
            Assert.Equal("Desktop Resolution: 1920x1080", GUI.lastLabel);
            // Sorted ordinally so the comparison does not depend on write order.
            Assert.Equal(new[] { "pref-ambient-volume", "pref-music-volume", "pref-mute", "pref-sfx-volume", "pref-show-subtitles", "pref-vo-volume" }, written.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal(new[] { 0.8f, 1f }, new[] { Sys<PlayerPrefsSystem>().GetFloat(Ref("pref-music-volume")), Sys<PlayerPrefsSystem>().GetFloat(Ref("pref-sfx-volume")) });
            Assert.False(Sys<PlayerPrefsSystem>().GetBool(Ref("pref-mute")));
        }
    }
}

/*
 * Forwards directional input from configurable controls to the target of the sibling input module
 * as axis events. Awake builds an InControl action set whose four directions are bound from the
 * serialized control lists and combined into one two-axis control. The handler adds itself to the
 * module on enable and removes itself on disable. On destroy it removes itself again and destroys
 * the action set. During each Process of the module, a nonzero axis value is sent up the hierarchy
 * from the target object.
 */
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

using ZalveTec.InputModule;

namespace ZalveTec {
  namespace InControl {

    /// <summary>
    /// Guarantees the module that Awake fetches from this same GameObject exists.
    /// </summary>
    [RequireComponent(typeof(CBInControlInputModule))]
    public class CBInControlScrollHandler : MonoBehaviour, ICBInputModuleEventHandler {

      [Header("Input")]

      [SerializeField]
      CBInputControls upControls;
      [SerializeField]
      CBInputControls downControls;
      [SerializeField]
      CBInputControls leftControls;
      [SerializeField]
      CBInputControls rightControls;

      ScrollActionSet scrollActionSet;

      CBInControlInputModule inputModule;
	
      class ScrollActionSet : PlayerActionSet {

        readonly PlayerAction leftAction;
        readonly PlayerAction rightAction;
        readonly PlayerAction upAction;
        readonly PlayerAction downAction;

        public readonly TwoAxisInputControl ScrollAction;

        /// <summary>
        /// Private, so sets come only from Create, which adds the bindings after the actions exist.
        /// </summary>
        ScrollActionSet() {
          this.leftAction = CreatePlayerAction("Scroll Left");
          this.rightAction = CreatePlayerAction("Scroll Right");
          this.upAction = CreatePlayerAction("Scroll Up");
          this.downAction = CreatePlayerAction("Scroll Down");
          // InControl's order is negative X, positive X, negative Y, positive Y, so up alone gives
          // a positive y value and left alone a negative x value.
          this.ScrollAction = CreateTwoAxisPlayerAction(this.leftAction, this.rightAction, this.downAction, this.upAction);
        }

        public static ScrollActionSet Create(CBInputControls leftControls, CBInputControls rightControls, CBInputControls upControls, CBInputControls downControls) {
          var set = new ScrollActionSet();
          set.leftAction.AddDefaultBindings(leftControls);
          set.rightAction.AddDefaultBindings(rightControls);
          set.upAction.AddDefaultBindings(upControls);
          set.downAction.AddDefaultBindings(downControls);
          return set;
        }
      }

      void Awake() {
        this.scrollActionSet = ScrollActionSet.Create(this.leftControls, this.rightControls, this.upControls, this.downControls);
        this.inputModule = this.gameObject.GetComponent<CBInControlInputModule>();
      }

      void OnEnable() {
        this.inputModule.AddInputEvent(this);
      }

      void OnDisable() {
        this.inputModule.RemoveInputEvent(this);
      }

      void OnDestroy() {
        this.inputModule.RemoveInputEvent(this);
        this.scrollActionSet.Destroy();
      }

      public bool Execute(EventSystem eventSystem, GameObject gameObject) {
        Vector2 action = this.scrollActionSet.ScrollAction.Value;
        // Any nonzero component passes. For example, (0, 0.5) has a squared magnitude of 0.25 and
        // is sent, while (0, 0) is not.
        if (action.sqrMagnitude > 0) {
          ExecuteEvents.ExecuteHierarchy(gameObject, new AxisInputEventData(EventSystem.current, action), CBEventHandler.axisInputHandler);
          return true;
        }
        return false;
      }

    } // class CBInControlScrollHandler

  } // namespace InControl

} // namespace ZalveTec

/*
 * Holds one direction's bindings as three inspector-edited reorderable lists: keyboard keys, mouse
 * controls and InControl device control types. Each getter hands back its list as an enumerable,
 * so callers see the serialized list object itself, in its edited order.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;

using ZalveTec.Utils;

namespace ZalveTec {
  namespace InControl {

    [System.Serializable]
    public class CBInputControls {

      /// <summary>
      /// Concrete subclasses let Unity serialize the generic list for each element type.
      /// </summary>
      [System.Serializable]
      class KeyControlList : ReorderableList<Key> {}

      [System.Serializable]
      class MouseControlList : ReorderableList<Mouse> {}

      [System.Serializable]
      class InputControlList : ReorderableList<InputControlType> {}

      [SerializeField]
      [ReorderableList(true)]
      KeyControlList keyControlList;

      [SerializeField]
      [ReorderableList(true)]
      MouseControlList mouseControlList;

      [SerializeField]
      [ReorderableList(true)]
      InputControlList deviceControlList;

      public IEnumerable<Key> GetKeyControls() {
        return this.keyControlList;
      }

      public IEnumerable<Mouse> GetMouseControls() {
        return this.mouseControlList;
      }

      public IEnumerable<InputControlType> GetDeviceControls() {
        return this.deviceControlList;
      }

    } // class CBInputControls

  } // namespace InControl

} // namespace ZalveTec

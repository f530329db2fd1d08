/*
 * Declares a two-value edit state, Continue or Finish; nothing else in the file uses its imports.
 */
using ZalveTec.Databases;
using ZalveTec.References;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZalveTec.DebugConsole
{
  #pragma warning disable 0067

  public enum ConsoleInputFieldEditStateEnum
  {
    Continue,
    Finish,
  }
}

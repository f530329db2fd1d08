/*
 * One inspector row pairing a name with an action; ScreenInfo keys its enter-action dictionary by
 * this name for GetEnterAction, and both name and action can be changed after construction.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoEnterActionListEntry
  {
    [SerializeField] private string actionName = default;
    [SerializeField] private CBBaseAction linkedAction = default;

    public string ActionName { get { return actionName; } set { actionName = value; } }
    public CBBaseAction LinkedAction { get { return linkedAction; } set { linkedAction = value; } }

    public ScreenInfoEnterActionListEntry (string name)
    {
      actionName = name;
    }
  }
}

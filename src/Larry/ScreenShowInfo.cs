/*
 * Serializable request to show a screen: a screen from the screen info database and the name of
 * the enter action to run, both read-only; the constructor sets only the screen, so the action
 * name starts out null.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Fade;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenShowInfo
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string actionName = default;

    public ScreenShowInfo(CBDatabaseRef screenRef)
    {
      this.screenRef = screenRef;
    }

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string ActionName { get { return actionName; } }
  }
}

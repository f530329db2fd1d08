/*
 * Serializable description of a screen change: a screen from the screen info database, the name of
 * a position on that screen and the name of an enter action, all exposed read-only.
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
  public class ScreenChangeInfo
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string positionName = default;
    [SerializeField] private string actionName = default;

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string PositionName { get { return positionName; } }
    public string ActionName { get { return actionName; } }
  }
}

/*
 * Serializable inspector field naming an enter action on one screen chosen from the screen info
 * database; both values are read-only.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenEnterActionRef
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string actionName = default;

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string ActionName { get { return actionName; } }
  }
}

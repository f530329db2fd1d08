/*
 * Serializable inspector field naming a position on one screen chosen from the screen info
 * database; both values are read-only.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenPositionRef
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string positionName = default;

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string PositionName { get { return positionName; } }
  }
}

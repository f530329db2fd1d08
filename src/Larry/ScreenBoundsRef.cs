/*
 * Serializable inspector field naming a bounds entry on one screen chosen from the screen info
 * database; both values are read-only.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenBoundsRef
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string boundsName = default;

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string BoundsName { get { return boundsName; } }
  }
}

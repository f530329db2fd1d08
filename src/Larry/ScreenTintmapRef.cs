/*
 * Serializable inspector field naming a tintmap on one screen chosen from the screen info
 * database; both values are read-only.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenTintmapRef
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string tintmapName = default;

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string TintmapName { get { return tintmapName; } }
  }
}

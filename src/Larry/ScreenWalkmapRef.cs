/*
 * Serializable inspector field naming a walkmap on one screen chosen from the screen info
 * database; both values are read-only.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenWalkmapRef
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screenRef = default;
    [SerializeField] private string walkmapName = default;

    public CBDatabaseRef ScreenRef { get { return screenRef; } }
    public string WalkmapName { get { return walkmapName; } }
  }
}

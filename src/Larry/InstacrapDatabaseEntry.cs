/*
 * A database record that links one Instacrap sequence to the scene to load for it, and carries a
 * serialized unlocked flag.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Databases;
using ZalveTec.References;

namespace ZalveTec.Larry 
{
  public class InstacrapDatabaseEntry : DatabaseEntry 
  {
    [SerializeField]
    private bool isUnlocked;

    [SerializeField]
    private SceneRef linkedScene;

    /// <summary>
    /// InstacrapSystem passes this name straight to ScreenSystem.LoadScene when the sequence is
    /// played.
    /// </summary>
    public string GetLinkedSceneName()
    {
      return linkedScene.SceneName;
    }

    public bool IsUnlocked
    {
      get
      {
        return isUnlocked;
      }
    }
  }
}

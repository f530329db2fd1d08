/*
 * Condition that holds when the referenced screen from the screen info database is the
 * ScreenSystem's current screen.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
  [CBConditionName("Larry/Screens/Screen is current screen")]
  public class ScreenIsCurrentScreenCondition : CBCondition, CBComponent<ScreenSystem>
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef screen = default;

    /// <summary>
    /// Static, so one lookup serves every instance: the first GetValue that finds it unset fetches
    /// it from SystemManager, and later instances reuse it.
    /// </summary>
    private static ScreenSystem screenSystem = null;

    public void RegisterSystem(ScreenSystem screenSystem)
    {
      ScreenIsCurrentScreenCondition.screenSystem = screenSystem;
    }

    public override bool GetValue()
    {
      if (screenSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      }
      // The reference is passed unchanged, so the comparison with the current screen is left to
      // the ScreenSystem.
      return screenSystem.IsCurrentScreen(screen);
    }
  }
}

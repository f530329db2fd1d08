/*
 * Condition that compares whether the ScreenSystem reports the referenced screen as visited
 * against the serialized isTrue flag.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
  [CBConditionName("Larry/Screens/Screen was visited")]
  public class ScreenWasVisitedCondition : CBCondition, CBComponent<ScreenSystem>
  {
    [SerializeField][CBDatabaseRefType(typeof(ScreenInfoDatabase))] private CBDatabaseRef Screen = default;
    [SerializeField] private bool isTrue = default;

    /// <summary>
    /// Static and shared by all instances; fetched from SystemManager by the first GetValue that
    /// finds it unset.
    /// </summary>
    private static ScreenSystem screenSystem = null;

    public void RegisterSystem(ScreenSystem screenSystem)
    {
      ScreenWasVisitedCondition.screenSystem = screenSystem;
    }

    public override bool GetValue()
    {
      if (screenSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      }
      // With isTrue false the result inverts: an unvisited screen gives true and a visited one
      // gives false.
      return screenSystem.GetScreenVisited(Screen) == isTrue;
    }
  }
}

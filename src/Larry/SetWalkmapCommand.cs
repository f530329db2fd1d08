/*
 * Command that passes the serialized walkmap reference to the ScreenSystem, which selects the
 * screen and named walkmap to use.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Screens/Set Walkmap")]
  public class SetWalkmapCommand : CBCommand, CBComponent<ScreenSystem>
  {
    [SerializeField] private ScreenWalkmapRef targetWalkmap = default;

    /// <summary>
    /// Static and shared by every instance; the first StartExecution that finds it unset fetches it
    /// from SystemManager.
    /// </summary>
    private static ScreenSystem screenSystem = null;

    public void RegisterSystem(ScreenSystem screenSystem)
    {
      SetWalkmapCommand.screenSystem = screenSystem;
    }

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      if (screenSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      }
      screenSystem.SetWalkmap(targetWalkmap);
    }

    public override void SkipExecution()
    {
      // Skipping does the same work as running, so a skipped command still changes the walkmap.
      StartExecution();
    }
  }
}

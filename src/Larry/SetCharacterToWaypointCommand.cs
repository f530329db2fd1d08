/*
 * Puts a character directly onto a scene waypoint without sending it there. Start and skip do
 * exactly the same thing, so the step never waits. ResolveReferences turns the exposed waypoint
 * into resolvedWaypoint and must run before either method.
 */
using ZalveTec.Actions;
using ZalveTec.AI;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Character to Waypoint")]
  public class SetCharacterToWaypointCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private ExposedReference<Waypoint> waypoint;
    private Waypoint resolvedWaypoint;
    /// <summary>
    /// Shared by all instances of this command and filled lazily from SystemManager on first use.
    /// </summary>
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => SetCharacterToWaypointCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver) => this.resolvedWaypoint = this.waypoint.Resolve(resolver);

    public override void StartExecution()
    {
      if ((Object) SetCharacterToWaypointCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SetCharacterToWaypointCommand.characterSystem.SetCharacterToWaypoint(this.character, this.resolvedWaypoint);
    }

    /// <summary>
    /// Same as StartExecution, including the lazy lookup, because placement is already instant.
    /// </summary>
    public override void SkipExecution()
    {
      if ((Object) SetCharacterToWaypointCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SetCharacterToWaypointCommand.characterSystem.SetCharacterToWaypoint(this.character, this.resolvedWaypoint);
    }
  }
}

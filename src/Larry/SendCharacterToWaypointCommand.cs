/*
 * Moves a character to a scene waypoint, optionally holding the sequence until the character stops
 * moving. Playing sends the character there, while skipping places it on the waypoint directly, so
 * a skipped step ends in the same position. ResolveReferences must run first to turn the exposed
 * waypoint into resolvedWaypoint.
 */
using ZalveTec.Actions;
using ZalveTec.AI;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Send Character to Waypoint")]
  public class SendCharacterToWaypointCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private ExposedReference<Waypoint> waypoint;
    private Waypoint resolvedWaypoint;
    [SerializeField]
    private bool wait;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => SendCharacterToWaypointCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver) => this.resolvedWaypoint = this.waypoint.Resolve(resolver);

    public override bool Wait() => this.wait;

    /// <summary>
    /// Reads the static system set in StartExecution. The step counts as done as soon as the
    /// character is not moving, whatever its position.
    /// </summary>
    public override bool IsDone() => !SendCharacterToWaypointCommand.characterSystem.IsCharacterMoving(this.character);

    public override void StartExecution()
    {
      if ((Object) SendCharacterToWaypointCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SendCharacterToWaypointCommand.characterSystem.SendCharacterToWaypoint(this.character, this.resolvedWaypoint);
    }

    public override void SkipExecution()
    {
      if ((Object) SendCharacterToWaypointCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SendCharacterToWaypointCommand.characterSystem.SetCharacterToWaypoint(this.character, this.resolvedWaypoint);
    }
  }
}

/*
 * Declares the shared vocabulary of the action system: area enter and leave, list modes, execution
 * modes and block parts, statement kinds, and typed parameter interfaces.
 */
namespace ZalveTec.Actions
{
  #region General

  public enum ActionAreaType
  {
    ENTER,
    LEAVE,
  }

  public enum CBActionListTypeEnum
  {
    Stop,
    Cycle,
    Shuffle
  }

  public enum CBActionExecutionModeEnum
  {
    Execute,
    Skip
  }

  public enum CBActionBlockPart
  {
    ThenPart,
    ElsePart
  }

  #endregion
  #region Statement

  /// <summary>
  /// Statement kinds include the If, Else and EndIf markers and the cutscene start and end markers.
  /// </summary>
  public enum CBStatementTypeEnum
  {
    Command,
    If,
    Else,
    EndIf,
    Comment,
    StartCutscene,
    EndCutscene
  }

  #endregion
  #region Parameter

  /// <summary>
  /// Each parameter interface returns its value as one fixed type, so a parameter can implement
  /// several of them.
  /// </summary>
  public interface CBIntActionParameter
  {
    int GetIntValue();
  }

  public interface CBFloatActionParameter
  {
    float GetFloatValue();
  }

  public interface CBBoolActionParameter
  {
    bool GetBoolValue();
  }

  public interface CBStringActionParameter
  {
    string GetStringValue();
  }

  #endregion
}

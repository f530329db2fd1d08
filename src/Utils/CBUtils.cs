/*
 * Declares a 2D shape query interface, small axis and state enums, list and log modes, and a
 * two-way cursor interface.
 */
using UnityEngine;

#pragma warning disable 0649

namespace ZalveTec.Utils
{
  public interface GeometricPrimitive2Interface
  {
    float GetSqrDistance(Vector2 p);
    float GetDistance(Vector2 p);
    bool OverlapPoint(Vector2 p);
    /// <summary>
    /// The tolerance overload widens the overlap test by the given amount.
    /// </summary>
    bool OverlapPoint(Vector2 p, float tolerance);
    bool PointInBoundingBox(Vector2 p, float tolerance);
  }

  public enum AxisNameEnum
  {
    X,
    Y,
    Z,
  }

  public enum UpDownEnum
  {
    Up,
    Down
  }

  public enum InOutEnum
  {
    In,
    Out
  }

  public enum EnableStateEnum
  {
    Enable,
    Disable
  }

  /// <summary>
  /// Has the same members as CBActionListTypeEnum.
  /// </summary>
  public enum IntListTypeEnum
  {
    Stop,
    Cycle,
    Shuffle
  }

  public enum LogLevelEnum
  {
    Message,
    Warning,
    Error,
  }

  public interface ICirculator<T>
  {
    T Current { get; }
    T Next { get; }
    T Previous { get; }
    void Reset();
    /// <summary>
    /// MoveNext reports whether the move happened, while MovePrevious returns nothing.
    /// </summary>
    bool MoveNext();
    void MovePrevious();
  }
}

/*
 * Declares enums for an agent's target kind and its eight alignments, which carry DisplayAs
 * labels, and a generic search-problem interface that supplies a start state, successors, a goal
 * test, step costs and a heuristic estimate.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.InputModule;

namespace ZalveTec.AI
{
  public enum AgentTargetTypeEnum
  {
    Position,
    Direction,
  }

  public enum AgentAlignmentEnum
  {
    [DisplayAs("Front")]
    Front,
    [DisplayAs("Back")]
    Back,
    [DisplayAs("Left")]
    Left,
    [DisplayAs("Right")]
    Right,
    [DisplayAs("Diagonal Front Right")]
    DiagonalFrontRight,
    [DisplayAs("Diagonal Front Left")]
    DiagonalFrontLeft,
    [DisplayAs("Diagonal Back Right")]
    DiagonalBackRight,
    [DisplayAs("Diagonal Back Left")]
    DiagonalBackLeft,
  }

  /// <summary>
  /// A search over TState starts from GetStartState and expands through GetSuccessorStates until
  /// IsGoalState holds, with GetCost and GetHeuristic giving the ordering values.
  /// </summary>
  public interface StateSearchProblemInterface<TState>
  {
    TState GetStartState();
    List<TState> GetSuccessorStates(TState state);
    bool IsGoalState(TState state);
    float GetCost(TState from, TState to);
    float GetHeuristic(TState from);
  }
}

/*
 * Declares the increment, arithmetic and comparison operators, each shown by its symbol through
 * DisplayAs.
 */
namespace ZalveTec.Utils
{
  public enum IncrementOperatorsEnum
  {
    [DisplayAs("+=")]
    Increment,
    [DisplayAs("-=")]
    Decrement,
  }

  public enum ArithmeticOperatorsEnum
  {
    [DisplayAs("+")]
    Add,
    [DisplayAs("-")]
    Substract,
    [DisplayAs("×")]
    Multiply,
    [DisplayAs("÷")]
    Divide,
  }

  public enum ComparisonOperatorsEnum
  {
    [DisplayAs("=")]
    Equal,
    [DisplayAs("≠")]
    NotEqual,
    [DisplayAs(">")]
    Greater,
    [DisplayAs("<")]
    Less,
    [DisplayAs("≥")]
    GreaterEqual,
    [DisplayAs("≤")]
    LessEqual,
  }

  /// <summary>
  /// Only equality and inequality are offered, because bools have no ordering.
  /// </summary>
  public enum ComparisonOperatorsBoolEnum
  {
    [DisplayAs("=")]
    Equal,
    [DisplayAs("≠")]
    NotEqual,
  }
}

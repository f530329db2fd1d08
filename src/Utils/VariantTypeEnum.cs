/*
 * Lists the value types a variant can hold, with Any first.
 */
using ZalveTec.Utils;

namespace ZalveTec.Utils
{
  public enum VariantTypeEnum
  {
    Any,
    Bool,
    Float,
    Int,
    String,
  }
}

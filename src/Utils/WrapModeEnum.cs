/*
 * Declares the two wrap modes: clamp at the end or repeat.
 */
namespace ZalveTec.Utils
{
    public enum WrapModeEnum
    {
        Clamp,
        Repeat,
    }
}

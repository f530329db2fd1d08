/*
 * An InControl action set that declares no actions of its own.
 */
using InControl;

namespace ZalveTec.Larry
{
    public class BaseInputActions : PlayerActionSet
    {
    }
}

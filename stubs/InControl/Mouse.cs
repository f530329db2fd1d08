// Stand-in for InControl's Mouse enum: the mouse buttons, the wheel and the movement directions.
namespace InControl
{
    public enum Mouse
    {
        None,
        LeftButton,
        RightButton,
        MiddleButton,
        NegativeX,
        PositiveX,
        NegativeY,
        PositiveY,
        PositiveScrollWheel,
        NegativeScrollWheel,
        Button4,
        Button5,
        Button6,
        Button7
    }
}

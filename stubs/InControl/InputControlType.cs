// Stand-in for InControl's InputControlType: the controls of a device.
namespace InControl
{
    public enum InputControlType
    {
        None = 0,

        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, LeftBumper, RightBumper,
        Action1, Action2, Action3, Action4,

        Back, Start, Select, System, Options, Pause, Menu, Share, View, Home, Power,
        TouchPadButton, Minus, Plus, Capture, Create,

        // Axes and the menu command: made by the device from the controls above.
        LeftStickX, LeftStickY, RightStickX, RightStickY, DPadX, DPadY,
        Command
    }
}

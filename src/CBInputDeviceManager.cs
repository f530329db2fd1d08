using InControl;

namespace ZalveTec  {
	namespace InControl  {

		/// <summary>
		/// The device the player used last: keyboard and mouse, or a controller. Never null.
		/// </summary>
		public static class CBInputDeviceManager {

			public static InputDevice ActiveInputDevice {
				get { return InputManager.ActiveDevice; }
			}
		}
	}
}

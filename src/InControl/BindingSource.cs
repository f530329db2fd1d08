/*
 * Declares the listener contract for capturing new bindings, the reasons a binding can be
 * rejected, and the kinds of binding source.
 */
namespace InControl
{
	public interface BindingSourceListener
	{
		void Reset();
		BindingSource Listen( BindingListenOptions listenOptions, InputDevice device );
	}

	public enum BindingSourceRejectionType
	{
		/// <summary>
		/// None is pinned to zero, so a default-initialised value means no rejection.
		/// </summary>
		None = 0,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet,
	}

	public enum BindingSourceType
	{
		None,
		DeviceBindingSource,
		KeyBindingSource,
		MouseBindingSource,
		UnknownDeviceBindingSource,
	}			
}

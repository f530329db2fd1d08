/*
 * Declares the axes a drag may use and the axis a movement may be locked to.
 */
namespace InControl
{
	public enum DragAxis
	{
		/// <summary>
		/// Both is 0, not the union of the two flags: Horizontal | Vertical gives 3, which has no
		/// named member.
		/// </summary>
		Both       = 0,
		Horizontal = 1 << 0,
		Vertical   = 1 << 1
	}

	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}

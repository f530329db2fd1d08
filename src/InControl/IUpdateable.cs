/*
 * Declares a single per-frame update call that receives a running tick count and the elapsed time.
 */
namespace InControl
{
	public interface IUpdateable
	{
		void Update( ulong updateTick, float deltaTime );
	}
}

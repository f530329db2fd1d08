/*
 * Base for systems; RequireComponent makes Unity keep a SystemManager on the same GameObject.
 */
namespace ZalveTec.Systems
{
	using UnityEngine;

	[RequireComponent(typeof(SystemManager))]
	public abstract class CBSystem : MonoBehaviour
	{

	}
}

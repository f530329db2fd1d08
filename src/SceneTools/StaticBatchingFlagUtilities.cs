/*
 * Declares a MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace ZalveTec.SceneTools
{
	public class StaticBatchingFlagUtilities : MonoBehaviour 
	{
	}
}

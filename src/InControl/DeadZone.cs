/*
 * Declares the delegate shape for dead-zone functions: two axis values and lower and upper limits
 * go in, and a filtered 2D vector comes out.
 */
using UnityEngine;


namespace InControl
{
	public delegate Vector2 DeadZoneFunc( float x, float y, float lowerDeadZone, float upperDeadZone );
}

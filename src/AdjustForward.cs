/*
 * Turns this object from the context menu so its forward axis points away from centerTransform.
 */
using UnityEngine;

public class AdjustForward : MonoBehaviour
{

    public Transform centerTransform;

    [ContextMenu("Adjust")]
	void adjust()
    {
        if(centerTransform != null)
        {
            transform.forward = transform.position - centerTransform.position;
        }
	}
}

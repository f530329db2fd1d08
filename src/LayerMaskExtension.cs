/*
 * Tests whether a layer's bit is set in a LayerMask: OR-ing the bit in leaves the mask unchanged
 * only if the bit was already set.
 */
using UnityEngine;

public static class LayerMaskExtension {
    public static bool Contains(this LayerMask layerMask, int layer) {
        // With a mask of 5 (binary 101), layer 2 gives 5|4=5, so true. Layer 1 gives 5|2=7, which
        // differs from 5, so false.
        return layerMask.value == (layerMask.value | (1 << layer));
    }
}

/*
 * Tints a position with the texture pixel under it, found by a raycast along +Z and faded toward
 * white by intensity. Returns white without a texture or a hit.
 */
using System;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class TintmapData : ScriptableObject
    {
        [SerializeField] private Texture2D texture;
        [SerializeField] [Range(0, 1)] private float intensity;

        public Color GetColor(Vector3 position, int layerMask)
        {
            if (texture != null)
            {
                RaycastHit rch;
                Vector3 startPos = new Vector3(position.x, position.y, position.z - 1);
                if (Physics.Raycast(startPos, Vector3.forward, out rch, 100, layerMask))
                {
                    Color col = texture.GetPixelBilinear(rch.textureCoord.x, rch.textureCoord.y);
                    // E.g. intensity 0.5 and a red pixel give (1, 0.5, 0.5, 1).
                    return intensity * col + (1 - intensity) * Color.white;
                }
            }

            return Color.white;
        }
    }
}

/*
 * Draws a texture in the bottom-left corner of the screen, in edit mode as well as play mode.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
  [ExecuteInEditMode]
  public class Watermark : MonoBehaviour
  {
#pragma warning disable 0649
    [SerializeField] private Texture2D watermarkTexture;
#pragma warning restore 0649

    private void OnGUI()
    {
      // GUI y runs downward, so on a 1080-pixel screen with a 64-pixel texture the top edge is
      // 1080-64-20 = 996.
      GUI.DrawTexture(new Rect(20f, Screen.height - (watermarkTexture.height) - 20f, watermarkTexture.width, watermarkTexture.height), watermarkTexture);
    }
  }
}

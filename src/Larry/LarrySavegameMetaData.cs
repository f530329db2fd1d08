/*
 * Builds the JSON metadata stored with a savegame and turns stored metadata back into display
 * data. Each time the input system raises its toggle-menu event, a thumbnail is captured: the
 * clear camera and then the first main camera render into one temporary render texture, which is
 * encoded as JPEG. CreateMetaData packs the latest bytes with a timestamp, the current screen name
 * key and the profile score. The static helpers turn stored metadata into a localised date string
 * and a sprite, falling back to the inspector sprite that Awake copies into a static field.
 */
using System;

using UnityEngine;

using ZalveTec.Cameras;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Savegame;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Serialized with JsonUtility; CreateMetaData always sets thumbnail to an empty string and
    /// puts the image in thumbnailData.
    /// </summary>
    [Serializable]
    public class LarrySavegameMetaData
    {
        public string thumbnail;
        public byte[] thumbnailData;
        public string timestamp;
        public string location;
        public int score;
    }

    public class LarrySavegameMetaDataCreator : AMetaDataCreator
    {
        /// <summary>
        /// Static copy so the static LoadSpriteFromMetaData can reach the inspector value. It is
        /// null until an instance has run Awake, and the last instance to do so sets it.
        /// </summary>
        private static Sprite FallbackThumbnail;

        [Header("Referemces")]
        [SerializeField]
        private Sprite fallbackThumbnail;

        [SerializeField]
        [CBDatabaseRefType(typeof(TimberProfilesDatabase))]
        private CBDatabaseRef timberProfileRef;

        [Header("System dependencies")]
        [SerializeField]
        private InputSystem inputSystem;
        [SerializeField]
        private CameraSystem cameraSystem;
        [SerializeField]
        private TimberSystem timberSystem;
        [SerializeField]
        private ScreenSystem screenSystem;

        [Header("Config")]
        [SerializeField]
        private int thumbnailWidth = 512;
        [SerializeField]
        private int thumbnailHeight = 512;

        private byte[] thumbnailData;

        private void Awake()
        {
            FallbackThumbnail = fallbackThumbnail;
        }

        private void Start()
        {
            // Starts empty, so metadata created before any menu toggle has no thumbnail and
            // LoadSpriteFromMetaData returns the fallback.
            thumbnailData = new byte[0];
        }

        private void OnEnable()
        {
            inputSystem.ToggleMenuEvent += onToggleMenu;
        }

        private void OnDisable()
        {
            inputSystem.ToggleMenuEvent -= onToggleMenu;
        }

        private void OnDestroy()
        {
            inputSystem.ToggleMenuEvent -= onToggleMenu;
        }

        private void onToggleMenu()
        {
            // With no main camera registered nothing is captured, and the previous thumbnail bytes
            // are kept.
            if (cameraSystem.MainCameras.Count > 0)
            {
                Camera clearCamera = cameraSystem.ClearCamera.Camera;
                Camera firstMainCamera = cameraSystem.MainCameras[0].Camera;

                // Uses a 24-bit depth buffer; the texture is handed back with ReleaseTemporary at
                // the end.
                RenderTexture previewRenderTexture = RenderTexture.GetTemporary(thumbnailWidth, thumbnailHeight, 24);

                // The clear camera renders first, then the main camera draws over the same target.
                // targetTexture is reset after each render so the cameras go back to rendering to
                // the screen.
                clearCamera.targetTexture = previewRenderTexture;
                clearCamera.Render();
                clearCamera.targetTexture = null;

                firstMainCamera.targetTexture = previewRenderTexture;
                firstMainCamera.Render();
                firstMainCamera.targetTexture = null;

                Texture2D previewTex = new Texture2D(previewRenderTexture.width, previewRenderTexture.height, TextureFormat.RGB24, false);

                // cannot use copy texture on directx9 it seems
                if (SystemInfo.copyTextureSupport == UnityEngine.Rendering.CopyTextureSupport.RTToTexture)
                {
                    Graphics.CopyTexture(previewRenderTexture, previewTex);
                }
                else
                {
                    // ReadPixels reads from the active render texture, so the preview target is
                    // made active briefly and the previous one is restored.
                    RenderTexture current = RenderTexture.active;
                    RenderTexture.active = previewRenderTexture;
                    previewTex.ReadPixels(new Rect(0, 0, previewTex.width, previewTex.height), 0, 0);
                    RenderTexture.active = current;
                }

                // 100 is the highest JPEG quality; the CPU-side texture is destroyed right after
                // encoding since only the bytes are kept.
                thumbnailData = previewTex.EncodeToJPG(100);
                UnityEngine.Object.Destroy(previewTex);

                RenderTexture.ReleaseTemporary(previewRenderTexture);
            }
        }

        public override string CreateMetaData()
        {
            LarrySavegameMetaData data = new LarrySavegameMetaData
            {
                thumbnail = string.Empty,
                thumbnailData = thumbnailData,
                timestamp = DateTime.Now.ToBinary().ToString(),
                location = screenSystem.GetScreenName(screenSystem.GetCurrentScreen()).KeyId,
                score = timberSystem.GetProfileScore(timberProfileRef)
            };
            return JsonUtility.ToJson(data);
        }

        public static string GetLocalisedDateTimeString(LarrySavegameMetaData data)
        {
            long binaryDateTime;
            // A timestamp that does not parse as a long yields an empty string instead of
            // throwing.
            if(long.TryParse(data.timestamp, out binaryDateTime))
            {
                DateTime date = DateTime.FromBinary(Convert.ToInt64(data.timestamp));
                // Short date then short time in the current culture, separated by a space.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:d} {1:t}", date, date);
            }
            return string.Empty;
        }

        public static Sprite LoadSpriteFromMetaData(LarrySavegameMetaData data)
        {
            // A 0x0 size is enough because LoadImage resizes the texture to the decoded image.
            Texture2D tex = new Texture2D(0, 0);

            if (data.thumbnailData != null && data.thumbnailData.Length > 0)
            {
                // Passing true makes the texture non-readable after upload. If decoding fails, the
                // fallback sprite is returned.
                if (tex.LoadImage(data.thumbnailData, true))
                {
                    // The rect covers the whole decoded image, with the pivot at the centre.
                    return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }
            return FallbackThumbnail;
        }
    }
}

/*
 * Works out a camera's viewport aspect from its normalised rect and the screen size. It converts
 * between orthographicSize and a world width and height. It also sets the viewport rect to
 * letterbox or pillarbox a target aspect.
 */
using UnityEngine;

namespace ZalveTec.Extensions
{
    public static class CameraExtensions
    {
        static float GetScreenAspect()
        {
            return (float)Screen.width / (float)Screen.height;
        }

        static float GetAspect(this Camera camera)
        {
            float width = Screen.width * camera.rect.width;
            float height = Screen.height * camera.rect.height;

            return width / height;
        }

        public static Vector2 GetOrthographicSize(this Camera camera)
        {
            // orthographicSize is half the visible height, so it is doubled; the width follows
            // from the viewport aspect.
            float ortHeight = camera.orthographicSize * 2;
            return new Vector2(ortHeight * camera.GetAspect(), ortHeight);
        }

        public static void SetOrthographicSize(this Camera camera, Vector2 size)
        {
            // The height needed to fit the requested width is capped at the requested height. For
            // example, size (20, 9) at aspect 16/9 needs 11.25, which is capped to 9, giving
            // orthographicSize 4.5.
            float width = size.x / camera.GetAspect();

            if (width > size.y)
                width = size.y;

            camera.orthographicSize = width * 0.5f;
        }

        public static void SetAspectRatio(this Camera camera, float targetAspect)
        {
            float windowAspect = GetScreenAspect();
            // On a 4:3 screen with a 16:9 target, scaleHeight is 0.75, so the rect becomes y
            // 0.125, height 0.75.
            float scaleHeight = windowAspect / targetAspect;
            float scaleWidth = 1 / scaleHeight;

            Vector2 position = Vector2.zero;
            Vector2 size = Vector2.zero;

            // if scaled height is less than current height, add letterbox
            if (scaleHeight < 1.0f)
            {
                position.Set(0, (1 - scaleHeight) / 2.0f);
                size.Set(1, scaleHeight);
            }
            else // add pillarbox
            {
                position.Set((1 - scaleWidth) / 2.0f, 0);
                size.Set(scaleWidth, 1);
            }

            camera.rect = new Rect(position, size);
        }
    }
}

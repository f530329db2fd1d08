/*
 * Sets a single component of a transform's world position, local position or world rotation given
 * as Euler angles. Each one-axis setter reads the current vector, keeps the other two components
 * and writes a whole new vector through the three-value setter. Transform returns these vectors as
 * struct copies, so changing a component of the copy alone would not move the transform.
 */
using UnityEngine;

namespace ZalveTec.Extensions
{
    public static class TransformExtension
    {
        public static void SetPosition(this Transform transform, float x, float y, float z)
        {
            transform.position = new Vector3(x, y, z);
        }

        public static void SetPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.position;
            transform.SetPosition(x, position.y, position.z);
        }

        public static void SetPositionY(this Transform transform, float y)
        {
            Vector3 position = transform.position;
            transform.SetPosition(position.x, y, position.z);
        }

        public static void SetPositionZ(this Transform transform, float z)
        {
            Vector3 position = transform.position;
            transform.SetPosition(position.x, position.y, z);
        }


        public static void SetLocalPosition(this Transform transform, float x, float y, float z)
        {
            // Local position is relative to the parent; with no parent it matches the world
            // position.
            transform.localPosition = new Vector3(x, y, z);
        }

        public static void SetLocalPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            transform.SetLocalPosition(x, position.y, position.z);
        }

        public static void SetLocalPositionY(this Transform transform, float y)
        {
            Vector3 position = transform.localPosition;
            transform.SetLocalPosition(position.x, y, position.z);
        }

        public static void SetLocalPositionZ(this Transform transform, float z)
        {
            Vector3 position = transform.localPosition;
            transform.SetLocalPosition(position.x, position.y, z);
        }



        public static void SetEuler(this Transform transform, float x, float y, float z)
        {
            // The rotation is set in world space, not relative to the parent.
            transform.rotation = Quaternion.Euler(new Vector3(x, y, z));
        }

        public static void SetEulerX(this Transform transform, float x)
        {
            // eulerAngles is recomputed from the stored quaternion, so the kept angles come back
            // in 0–360 and may be a different but equivalent triple than the one set earlier.
            Vector3 euler = transform.eulerAngles;
            transform.SetEuler(x, euler.y, euler.z);
        }

        public static void SetEulerY(this Transform transform, float y)
        {
            Vector3 euler = transform.eulerAngles;
            transform.SetEuler(euler.x, y, euler.z);
        }

        public static void SetEulerZ(this Transform transform, float z)
        {
            Vector3 euler = transform.eulerAngles;
            transform.SetEuler(euler.x, euler.y, z);
        }
    }
}

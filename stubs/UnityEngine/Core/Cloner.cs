// Stand-in for the engine's Instantiate: a copy of the object with its children and the serialized
// data of its components, references inside the copied hierarchy pointing at the copies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = ScriptableObject.Construct(so.GetType());
                SerializedData.CopyFields(so, copy, null);
                copy.name = so.name + "(Clone)";
                ScriptableObject.Awaken(copy);
                return copy;
            }
            GameObject sourceGo = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
            if (sourceGo == null)
            {
                Object plain = (Object)SerializedData.create(original.GetType());
                SerializedData.CopyFields(original, plain, null);
                plain.name = original.name + "(Clone)";
                return plain;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject rootCopy;
            Engine.constructing++;
            try
            {
                rootCopy = copyTree(sourceGo, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        SerializedData.CopyFields(pair.Key, pair.Value, map);
                    }
                }
                rootCopy.name = sourceGo.name + "(Clone)";
                Transform t = rootCopy.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null && worldSpace)
                {
                    t.position = sourceGo.transform.position;
                    t.rotation = sourceGo.transform.rotation;
                }
            }
            finally
            {
                Engine.constructing--;
            }
            if (rootCopy.activeInHierarchy)
            {
                Engine.ActivateHierarchy(rootCopy);
            }
            if (original is GameObject)
            {
                return rootCopy;
            }
            Object result;
            return map.TryGetValue(original, out result) ? result : null;
        }

        private static GameObject copyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (!Object.IsAlive(c))
                {
                    continue;
                }
                Component cc;
                if (c is Transform)
                {
                    cc = copy.transform;
                    if (c.GetType() != copy.transform.GetType())
                    {
                        Transform replacement = (Transform)Activator.CreateInstance(c.GetType(), true);
                        replacement.gameObjectValue = copy;
                        copy.components[0] = replacement;
                        copy.ReplaceTransform(replacement);
                        cc = replacement;
                    }
                    SerializedData.CopyFields(c, cc, null);
                    Transform src = (Transform)c;
                    Transform dst = (Transform)cc;
                    dst.localPosition = src.localPosition;
                    dst.localRotation = src.localRotation;
                    dst.localScale = src.localScale;
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.gameObjectValue = copy;
                    copy.components.Add(cc);
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        ((Behaviour)cc).enabledDirect(b.enabled);
                    }
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = copyTree(child.gameObject, map);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }
    }
}

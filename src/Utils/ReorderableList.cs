/*
 * Wraps a serialized List<T> behind IList<T> and forwards every member to it. The two closed
 * subclasses give string and GameObject versions that carry the Serializable attribute.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalveTec.Utils
{
    [System.Serializable]
    public class ReorderableStringList : ReorderableList<string> { }

    [System.Serializable]
    public class ReorderableGameObjectList : ReorderableList<GameObject> { }

    public class ReorderableList<T> : IList<T>
    {
        [SerializeField]
        private List<T> list = new List<T>();

        private Vector2 vec;

        public ReorderableList() { }

        /// <summary>
        /// Returns the wrapped list itself, so changes made through it show up in this wrapper and
        /// the reverse.
        /// </summary>
        public List<T> InternalList
        {
            get
            {
                return this.list;
            }
        }

        public T this[int index]
        {
            get { return this.list[index]; }
            set { this.list[index] = value; }
        }

        public int Count
        {
            get { return this.list.Count; }
        }

        public bool IsReadOnly
        {
            // Always writable; every mutator changes the wrapped list directly.
            get { return false; }
        }

        public void Add(T item)
        {
            this.list.Add(item);
        }

        public void Clear()
        {
            this.list.Clear();
        }

        public bool Contains(T item)
        {
            return this.list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Replaces the contents with the array. Since the list is empty after Clear, arrayIndex
        /// must be 0; any other value makes InsertRange throw ArgumentOutOfRangeException.
        /// </summary>
        public void CopyFrom(T[] array, int arrayIndex)
        {
            this.list.Clear();
            this.list.InsertRange(arrayIndex, array);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return this.list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            this.list.Insert(index, item);
        }

        public bool Remove(T item)
        {
            return this.list.Remove(item);
        }

        public void RemoveAt(int index)
        {
            this.list.RemoveAt(index);
        }

        /// <summary>
        /// Sorts in place; List.Sort is not stable, so equal items may change order.
        /// </summary>
        public void Sort(System.Comparison<T> comparison)
        {
            this.list.Sort(comparison);
        }

        public T[] ToArray()
        {
            return this.list.ToArray();
        }
    }
}

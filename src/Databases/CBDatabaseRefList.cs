/*
 * A serializable list of CBDatabaseRef values that implements IList by passing each call straight
 * to one private List. Because it is marked System.Serializable and the list has SerializeField,
 * Unity can store and show it like a plain list field. ToArray and CopyFrom add whole-array
 * copying on top of the interface.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Databases {
    [System.Serializable]
    public class CBDatabaseRefList : IList<CBDatabaseRef> {
        /// <summary>
        /// SerializeField lets Unity serialize this private field; the constructor starts it as an
        /// empty list.
        /// </summary>
        [SerializeField]
        private List<CBDatabaseRef> list;

        public CBDatabaseRefList() {
            list = new List<CBDatabaseRef>();
        }

        public CBDatabaseRef this[int index] {
            get { return list[index]; }
            set { list[index] = value; }
        }

        public int Count => list.Count;

        public bool IsReadOnly => false;

        public void Add(CBDatabaseRef item) {
            list.Add(item);
        }

        public void Clear() {
            list.Clear();
        }

        public bool Contains(CBDatabaseRef item) {
            return list.Contains(item);
        }

        public void CopyTo(CBDatabaseRef[] array, int arrayIndex) {
            list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Empties the list before inserting, so arrayIndex is only in range when it is 0.
        /// </summary>
        public void CopyFrom(CBDatabaseRef[] array, int arrayIndex) {
            list.Clear();
            list.InsertRange(arrayIndex, array);
        }

        public IEnumerator<CBDatabaseRef> GetEnumerator() {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return list.GetEnumerator();
        }

        public int IndexOf(CBDatabaseRef item) {
            return list.IndexOf(item);
        }

        public void Insert(int index, CBDatabaseRef item) {
            list.Insert(index, item);
        }

        public bool Remove(CBDatabaseRef item) {
            return list.Remove(item);
        }

        public void RemoveAt(int index) {
            list.RemoveAt(index);
        }

        public CBDatabaseRef[] ToArray() {
            return list.ToArray();
        }
    }
}

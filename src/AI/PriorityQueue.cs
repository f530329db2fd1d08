/*
 * Keeps the heap as a flat list where item i has its children at 2i+1 and 2i+2, and no parent
 * compares greater than its children. Add restores that order by moving the new last item up;
 * Remove does it by moving the former last item down from the root.
 */
using System;
using System.Collections.Generic;

namespace ZalveTec.AI{

	/// <summary>
	/// A binary min-heap: Remove takes the smallest item by its IComparable order.
	/// </summary>
	public class PriorityQueue<T> where T : IComparable<T>{
		private readonly List<T> heap = new List<T>();

		public int Count {
			get { return heap.Count; }
		}

		public void Add(T item){
			heap.Add(item);
			int child = heap.Count - 1;
			while (child > 0) {
				int parent = (child - 1) / 2;
				if (heap[child].CompareTo(heap[parent]) >= 0) {
					break;
				}
				swap(child, parent);
				child = parent;
			}
		}

		/// <summary>
		/// Throws when the queue is empty.
		/// </summary>
		public T Remove(){
			if (heap.Count == 0) {
				throw new InvalidOperationException("The priority queue is empty.");
			}
			T smallest = heap[0];
			int last = heap.Count - 1;
			// With one item this copies it onto itself and then empties the list, so the loop
			// below ends at once.
			heap[0] = heap[last];
			heap.RemoveAt(last);
			int parent = 0;
			while (true) {
				int child = parent * 2 + 1;
				if (child >= heap.Count) {
					break;
				}
				if (child + 1 < heap.Count && heap[child + 1].CompareTo(heap[child]) < 0) {
					child++;
				}
				if (heap[parent].CompareTo(heap[child]) <= 0) {
					break;
				}
				swap(parent, child);
				parent = child;
			}
			return smallest;
		}

		private void swap(int a, int b){
			T tmp = heap[a];
			heap[a] = heap[b];
			heap[b] = tmp;
		}
	}
}

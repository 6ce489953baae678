/*
 * Holds values in a linked list whose enumeration hands out Item handles; passing the current
 * handle to Remove unlinks that node in constant time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Item<T> {
	public abstract T Valeur {get;}	
}

public class Tas<T> : IEnumerable {
	private class TasItem<TItem> : Item<TItem> {
		public LinkedList<TItem> list;
		public LinkedListNode<TItem> node;

		public TasItem() {
			
		}

		public override TItem Valeur {get {return node.Value;}}
	}

	private class TasEnumerator : IEnumerator {
		TasItem<T> item;
		// Read before the handle is handed out, so removing the current node keeps the walk going.
		LinkedListNode<T> next;

		public TasEnumerator(LinkedList<T> ll) {
			item = new TasItem<T>();
			item.list = ll;
			item.node = null;
		}

		/// <summary>
		/// The same TasItem object is returned on every step and moved to the next node, so a
		/// handle kept past MoveNext refers to the later node.
		/// </summary>
		public object Current {
			get {
				return item;
			}
		}

		public bool MoveNext() {
			if (item.node == null) {
				if (item.list.Count == 0) {
					return false;
				} else {
					item.node = item.list.First;
					next = item.node.Next;
					return true;
				}
			} else {
				if (next == null) {
					return false;
				} else {
					item.node = next;
					next = item.node.Next;
					return true;
				}
			}
		}

		/// <summary>
		/// Clearing node makes the next MoveNext restart from the list's first node.
		/// </summary>
		public void Reset() {
			item.node = null;
		}
	}

	private LinkedList<T> ll;

	public Tas() {
		ll = new LinkedList<T>();
	}

	public IEnumerator GetEnumerator() {
		return new TasEnumerator(ll);
	}

	public void Add(T val) {
		ll.AddLast(val);
	}

	public void Remove(Item<T> item) {
		TasItem<T> it = item as TasItem<T>;
		ll.Remove(it.node);
	}
}

// Replacement for Wintellect.PowerCollections.OrderedMultiDictionary (library not shipped): sorted keys, each with a sorted list of values.
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections {

	public class OrderedMultiDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>> {

		private readonly bool allowDuplicateValues;
		private readonly IComparer<TValue> valueComparer;
		private readonly SortedDictionary<TKey, List<TValue>> items;

		public OrderedMultiDictionary (bool allowDuplicateValues, IComparer<TKey> keyComparer, IComparer<TValue> valueComparer) {
			this.allowDuplicateValues = allowDuplicateValues;
			this.valueComparer = valueComparer;
			items = new SortedDictionary<TKey, List<TValue>> (keyComparer);
		}

		// Values of a key stay sorted; without duplicates an equal value replaces the old one.
		public void Add (TKey key, TValue value) {
			if (!items.TryGetValue (key, out List<TValue> values)) {
				items.Add (key, values = new List<TValue> ());
			}
			int i = 0;
			while (i < values.Count && valueComparer.Compare (values[i], value) <= 0) {
				i++;
			}
			if (!allowDuplicateValues && i > 0 && valueComparer.Compare (values[i - 1], value) == 0) {
				values[i - 1] = value;
			} else {
				values.Insert (i, value);
			}
		}

		// Removes one equal value; a key left without values goes too.
		public bool Remove (TKey key, TValue value) {
			if (!items.TryGetValue (key, out List<TValue> values)) {
				return false;
			}
			int i = values.FindIndex (v => valueComparer.Compare (v, value) == 0);
			if (i < 0) {
				return false;
			}
			values.RemoveAt (i);
			if (values.Count == 0) {
				items.Remove (key);
			}
			return true;
		}

		public void Clear () {
			items.Clear ();
		}

		public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator () {
			foreach (KeyValuePair<TKey, List<TValue>> pair in items) {
				yield return new KeyValuePair<TKey, ICollection<TValue>> (pair.Key, pair.Value.AsReadOnly ());
			}
		}

		IEnumerator IEnumerable.GetEnumerator () {
			return GetEnumerator ();
		}
	}
}
